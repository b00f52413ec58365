/*
 * Base menu page whose Open and Close only show and hide the GameObject; subclasses override them
 * to fill or clear their content.
 */
using UnityEngine;

namespace MainMenu
{
    public class PageController : MonoBehaviour, IResolutionHandler
    {
        public MenuController _menu;
        public PageController _parentPage;
        public string _name;
        public int _level;

        public virtual void OnClickBack()
        {
            // A page without a parent is top level, so Back there asks through a yes/no window and
            // quits the application on yes.
            if (_parentPage)
            {
                _menu.ChangePage(_parentPage);
            }
            else
            {
                Modals.Open(YesNoWindow.Create("你真的想退出游戏吗?", 
                    delegate() {Application.Quit();},
                    null,"退出"));
            }
        }

        public virtual void Open(PageContent content)
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
            return;
        }

        public virtual void OnChangeResolution(Vector2 resolution)
        {
            this.GetComponent<RectTransform>().sizeDelta = resolution;
        }
    }
}
