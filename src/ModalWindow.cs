/*
 * Base class for modal windows. It plays optional Open and Close animator triggers and destroys
 * itself when the animator reaches an End state. Close first removes any blur effect, then either
 * triggers the close animation or, with no Animator, destroys the window at once. Destroy detaches
 * the object and has Modals recompute the input blocker. CreateModal instantiates a prefab from
 * gui/modals with local position and scale reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalWindow : MonoBehaviour
{
   public Text _mainText;
   /// <summary>
   /// When true, Break closes the window. Modals calls Break on the topmost child. When false,
   /// Break does nothing.
   /// </summary>
   public bool _breakable;
   protected PostFX.Effect _blurEffect = null;

   // Animators control the opening and closing
   private Animator _animator;

   //--------------------------------------------------------------------------------
   public virtual bool IsBlocking()
   {
      // Subclasses return false to keep Modals from raising the input blocker for them.
      return true;
   }

   //--------------------------------------------------------------------------------
   public virtual void Awake()
   {
      // Without an Animator, the window skips all animation and Close destroys it immediately.
      _animator = GetComponent<Animator>();
   }


   //--------------------------------------------------------------------------------
   public virtual void ResetTransform()
   {
      // Give us some safety here
      transform.localPosition = Vector3.zero;
      transform.localScale    = Vector3.one;
   }

   //--------------------------------------------------------------------------------
   public virtual void Open()
   {
      // Start animation if we can animate the window
      if (_animator)
      {
         _animator.SetTrigger("Open");
      }
   }

   //--------------------------------------------------------------------------------
   public void Break()
   {
      if (_breakable)
      {
         Close();
      }
   }

   //--------------------------------------------------------------------------------
   public virtual void Close()
   {
      if (_blurEffect)
         _blurEffect.Destroy();

      // Start animation if we can animate the window
      if (_animator)
      {
         _animator.SetTrigger("Close");
      }
      else
      {
         Destroy();
      }
   }

   //--------------------------------------------------------------------------------
   protected virtual void Update()
   {
      if (!_animator)
      {
         return;
      }

      // This can happen while the modal is transitioning from Open to Shut
      // so we only Destroy on End
      if (_animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
      {
         Destroy();
      }
   }

   //--------------------------------------------------------------------------------
   protected virtual void Destroy()
   {
      GameObject.Destroy(this.gameObject);

      // GameObject.Destroy is deferred to the end of the frame. Unparenting keeps the dying window
      // from still being counted as a child by UpdateChanges.
      gameObject.transform.SetParent(null);
      Modals.UpdateChanges();
   }

   //--------------------------------------------------------------------------------
   protected static T CreateModal<T>(string name) where T : ModalWindow
   {
      // The prefab is created without a parent until Modals.Open reparents it.
      T window = UnityHelper.CreatePrefab("gui/modals/" + name, null).GetComponent<T>();

      window.transform.localPosition = Vector3.zero;
      window.transform.localScale    = Vector3.one;
      return window;
   }
}
