/*
 * Owns the current menu page. Awake hides every child of _pages and shows only the starting page,
 * and ChangePage closes the current page before opening the next one with optional content.
 */
using UnityEngine;
using System.Xml;

namespace MainMenu
{
    public class MenuController : MonoBehaviour
    {
        public PageController _actualPage;
        public Transform _pages;

        public void Awake()
        {
            foreach (Transform page in _pages)
            {
                page.gameObject.SetActive(false);
            }

            _actualPage.gameObject.SetActive(true);
            AudioManager.Play(AudioManager.Track.MenuTheme, null);
        }

        /// <summary>
        /// Unity calls this after a scene loads, which restarts the menu theme.
        /// </summary>
        public void OnLevelWasLoaded()
        {
            AudioManager.Play(AudioManager.Track.MenuTheme, null);
        }

        public void ChangePage(PageController page, PageContent content = null)
        {
            if (_actualPage != null)
            {
                _actualPage.Close();
            }

            _actualPage = page;
            _actualPage.Open(content);
        }

        /// <summary>
        /// Loading is handed to a modal window built from the scenario or save XML root.
        /// </summary>
        public static void LoadScene(XmlNode node)
        {
            LoadingSceneWindow window = LoadingSceneWindow.Create(node);
            Modals.Open(window);
        }
    }
}
