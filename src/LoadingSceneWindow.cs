/*
 * Loads the "arena" scene in the background while driving a progress bar shader and changing
 * status text, then activates the scene. Create stores the scene's root XML node. Open gives that
 * node to GameConfiguration, waits half a second, then runs the loading coroutine. Displayed
 * progress is the smaller of real load progress and elapsed time divided by the interval, so the
 * bar cannot fill faster than the interval allows.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//--------------------------------------------------------------------------------
public class LoadingSceneWindow : ModalWindow
{
   //--------------------------------------------------------------------------------
   public Image _progressBar;

   private float        _startTime;
   /// <summary>
   /// With 2.0 the loop lasts at least 1.8 seconds, because progress must reach 0.9 and time
   /// divided by interval caps it.
   /// </summary>
   private float        _interval = 2.0f;
   private XmlNode      _sceneRootNode;
   private AsyncOperation   _async;


   //--------------------------------------------------------------------------------
   public static LoadingSceneWindow Create(XmlNode sceneRootNode)
   {
      LoadingSceneWindow window = UnityHelper.CreatePrefab("gui/modals/loadingSceneWindowPrefab", null).GetComponent<LoadingSceneWindow>();
      window._mainText.text = "Loading game.";
      window._sceneRootNode = sceneRootNode;

      return window;
   }

   //--------------------------------------------------------------------------------
   public override void Open()
   {
      base.Open();

      GameConfiguration._mapNode = _sceneRootNode;
      _progressBar.material.SetFloat("_progress", 0.0f);

      StartCoroutine(LoadSceneAsync(0.5f));
   }

   //--------------------------------------------------------------------------------
   private IEnumerator LoadSceneAsync(float delay)
   {
      if (delay > 0.0f)
      {
         yield return new WaitForSeconds(delay);
      }

      _async = SceneManager.LoadSceneAsync("arena", LoadSceneMode.Single);
      // With activation held, Unity stops the async progress at 0.9, which is why the loop ends at
      // 0.9 and not 1.0.
      _async.allowSceneActivation = false;

      _startTime = Time.time;

      float progress = 0.0f;
      while (progress < 0.9f)
      {
         float actTime = Time.time - _startTime;
         float ratio   = actTime / _interval;
         progress      = Mathf.Min(ratio, _async.progress);

         // Scales the 0.9 end point to about full: 0.9 × 1.11 = 0.999.
         _progressBar.material.SetFloat("_progress", progress * 1.11f);

         if (progress < 0.3f)
         {
            _mainText.text = "生成景观";
         }
         else if (progress < 0.6f)
         {
            _mainText.text = "生成树木";
         }
         else if (progress < 0.89f)
         {
            _mainText.text = "建造城市";
         }
         else if (progress < 1.0f)
         {
            _mainText.text = "分发资源";
         }

         yield return null;
      }

      // Goto battle scene
      _async.allowSceneActivation = true;
   }
}
