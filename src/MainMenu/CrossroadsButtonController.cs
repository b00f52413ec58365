/*
 * Labels a menu button and routes its clicks to a CrossroadsPage, using the button's sibling index
 * as the entry index, so button order in the hierarchy must match the order of _pages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class CrossroadsButtonController : MonoBehaviour
    {
        public CrossroadsPage _page;
       
        private UnityEngine.Events.UnityAction _listener;

        protected void Awake()
        {
            Text text = transform.Find ("Text").GetComponent<Text>();
            text.text = _page.GetPageName(transform.GetSiblingIndex());
            _listener = new UnityEngine.Events.UnityAction(this.OnClick);
            Button button = GetComponent<Button>();
            button.onClick.AddListener(_listener);
        }

        public void OnClick()
        {            
            _page.OnClick(transform.GetSiblingIndex());           
        }

    }
}
