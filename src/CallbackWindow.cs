using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modal window that calls back whoever waits for it once it closes.
/// </summary>
public class CallbackWindow : ModalWindow
{
   public delegate void Callback();

   // Null entries are allowed, callers add whatever callback they were given.
   protected List<Callback> _callback = new List<Callback>();

   //--------------------------------------------------------------------------------
   /// <summary>
   /// Adds to the callbacks given at creation rather than replacing them, so a queued event keeps
   /// its own outcome.
   /// </summary>
   public void SetCallback(Callback callback)
   {
      _callback.Add(callback);
   }

   //--------------------------------------------------------------------------------
   /// <summary>
   /// Callbacks run on every close, also for a window that is closed and opened again.
   /// </summary>
   public override void Close()
   {
      base.Close();

      foreach (Callback callback in _callback.ToArray())
      {
         if (callback != null)
         {
            callback();
         }
      }
   }
}
