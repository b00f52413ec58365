/*
 * Keeps one static Modals instance whose children are the open modal windows plus an input-blocker
 * object. Open reparents a window under it, resets its transform and opens it. UpdateChanges then
 * shows the blocker when any active child window reports IsBlocking, and moves the blocker just
 * under the last child. BreakModals asks only the last child to break, and ClearModals destroys
 * every child except the blocker. Open, the IsThere checks and ClearModals use the instance
 * without a null check, so they need Awake to have run.
 */
using UnityEngine;

public class Modals : MonoBehaviour, IResolutionHandler
{
   /// <summary>
   /// Set in Awake. A later Modals overwrites it.
   /// </summary>
   private static Modals _instance;
   public GameObject _inputBlocker;

   private static Modals GetInstance()
   {
      return _instance;
   }

   private static void SetInstance(Modals instance)
   {
      _instance = instance;
   }

   //--------------------------------------------------------------------------------
   private void Awake()
   {
      SetInstance(this);
      UpdateChanges();
   }

   //--------------------------------------------------------------------------------
   public static Canvas GetCanvas()
   {
      Modals instance = GetInstance();
      return instance ? instance.GetComponentInParent<Canvas>() : null;
   }

   //--------------------------------------------------------------------------------
   public static void Open(ModalWindow window)
   {
      // Get the reference to the singleton
      Modals instance = GetInstance();

      // Set parent and postion
      window.transform.SetParent(instance.transform);
      window.ResetTransform();

      // Invoke to perform a opening action
      window.Open();

      // Update the new active modal without showing the window
      UpdateChanges();
   }

   //--------------------------------------------------------------------------------
   public static void UpdateChanges()
   {
      Modals instance = GetInstance();

      // Returning early lets windows be destroyed while no Modals instance or blocker exists.
      if (instance == null || instance._inputBlocker == null)
      {
         return;
      }

      // Ask if the input and raycasting may be blocked
      bool blocked = IsThereBlockingModal();
      instance._inputBlocker.SetActive(blocked);

      // Set relative position to the topmost modal
      instance._inputBlocker.transform.SetSiblingIndex(Mathf.Max(0, instance.transform.childCount - 2));
   }

   //--------------------------------------------------------------------------------
   public static bool IsThereBlockingModal()
   {
      Modals instance = GetInstance();
      // Inactive children and children without a ModalWindow component are skipped.
      foreach (Transform t in instance.transform)
      {
         ModalWindow window = t.GetComponent<ModalWindow>();
         if (t.gameObject.activeSelf && window != null && window.IsBlocking())
         {
            return true;
         }
      }

      return false;
   }

   public static bool IsThereAnyModal()
   {
      Modals instance = GetInstance();
      foreach (Transform t in instance.transform)
      {
         ModalWindow window = t.GetComponent<ModalWindow>();
         if (t.gameObject.activeSelf && window != null)
         {
            return true;
         }
      }

      return false;
   }

   //--------------------------------------------------------------------------------
   private void BreakModals()
   {
      if (transform.childCount == 0)
      {
         return;
      }

      // Only the last child is checked. If it has no ModalWindow, nothing breaks even when windows
      // lie below it.
      Transform modal = transform.GetChild(transform.childCount - 1);
      ModalWindow window = modal.GetComponent<ModalWindow>();
      if (window != null)
      {
         window.Break();
      }
   }

   public void OnBreakModals()
   {
      BreakModals();
   }

   //--------------------------------------------------------------------------------
   public static void ClearModals()
   {
      Modals instance = GetInstance();

      // Walk in reverse and destroy every child that can be found.
      // The inputblocker stands below the topmost modal. Leave her alone!
      for (int indx = instance.transform.childCount - 1; indx >= 0; indx--)
      {
         Transform modal = instance.transform.GetChild(indx);
         if (modal.gameObject == instance._inputBlocker)
         {
            continue;
         }
         // Unparenting before the deferred Destroy lets the UpdateChanges call below see no
         // windows left.
         modal.SetParent(null);
         GameObject.Destroy(modal.gameObject);
      }

      // No modal is left to block input.
      UpdateChanges();
   }

   /// <summary>
   /// Both rects take the new resolution, so the blocker keeps the same size as this object.
   /// </summary>
   public virtual void OnChangeResolution(Vector2 resolution)
   {
      GetComponent<RectTransform>().sizeDelta = resolution;
      _inputBlocker.GetComponent<RectTransform>().sizeDelta = resolution;
   }
}
