/*
 * A page of links where entry i of _pages is opened through the menu when button i is clicked, and
 * also supplies that button's label.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MainMenu
{
    public class CrossroadsPage : PageController
    {
        public List<PageController> _pages;

        public void OnClick(int index)
        {
            // A null entry makes its button do nothing.
            if (_pages[index] != null)
            {                
                _menu.ChangePage(_pages[index]);
            }
        }

        public string GetPageName(int index)
        {
            if (_pages[index] != null)
            {
                PageController page = _pages[index];
                // An empty _name falls back to the page GameObject's name.
                return page._name == string.Empty ? page.gameObject.name : page._name;
            }
            return string.Empty;
        }
    }
}
