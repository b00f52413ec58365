/*
 * Steps through tutorial scenes kept as children of _scenes, showing one at a time with an n/total
 * counter. Each Open restarts at the first scene, and Next on the last scene returns to the parent
 * page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class TutorialPage : PageController
    {
        private int _index;
        public Text _mainText;
        public Text _progressText;
        public Button _nextButton;
        public Text _nextText;
        public Transform _scenes;
        private GameObject _currentScene;

        public override void Open(PageContent content)
        {
            base.Open(content);
            ShowScene(0);
        }

        private void ShowScene(int index)
        {
            _index = index;

            // Only the previously shown scene is hidden, so the other scenes must start inactive.
            if (_currentScene)
            {
                _currentScene.gameObject.SetActive(false);
            }

            _currentScene = _scenes.GetChild(index).gameObject;
            _currentScene.gameObject.SetActive(true);
            // With five scenes the third shows "3/5", and the last scene relabels the next button.
            _progressText.text = (_index + 1).ToString() + "/" + _scenes.childCount.ToString();
            bool isLastScene = _index == _scenes.childCount - 1;
            _nextText.text = isLastScene ? "Finish tutorial" : "继续";
        }

        public void OnClickNext()
        {
            if (_index + 1 == _scenes.childCount)
            {
                _menu.ChangePage(_parentPage);
                return;
            }

            ShowScene(_index + 1);
        }
    }
}
