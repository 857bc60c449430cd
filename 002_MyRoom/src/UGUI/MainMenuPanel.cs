/*
 * Hosts the main menu's buttons, grouped into inspector-assigned pages, and forwards their clicks
 * as one event carrying each button's menu kind. Awake subscribes to every button, and clicks on
 * buttons whose buttonEnable is false are dropped. Assigning menuEnableCheckFunc copies the same
 * delegate to every button. CheckMenuButtonEnable and SetMenuVisible then update buttons across
 * all pages or within a single page.
 */
using System;
using static MainMenuExec;
using UnityEngine;

namespace UGUI
{
    public class MainMenuPanel : MonoBehaviour
    {
        [SerializeField]
        private MainMenuCategory _categoryMenu;
        
        [Serializable]
        public struct Page
        {
            [SerializeField]
            private MainMenuButton[] _menuButtons;

            public MainMenuButton[] menuButtons => _menuButtons;
        }

        [SerializeField]
        private Page[] _pages;

        public MainMenuCategory categoryMenu => _categoryMenu;
        public Page[] pages => _pages;

        public class MenuSelectEvent : UnityEngine.Events.UnityEvent<UIManagerKind> {}

        /// <summary>
        /// Created at field initialization, so listeners can subscribe before Awake runs.
        /// </summary>
        private MenuSelectEvent _onMenuSelect = new MenuSelectEvent();
        public virtual MenuSelectEvent onMenuSelect => _onMenuSelect;

        private Func<UIManagerKind,Boolean> _menuEnableCheckFunc;

        public Func<UIManagerKind,Boolean> menuEnableCheckFunc
        {
            get => _menuEnableCheckFunc;
            // Only the buttons present in pages at assignment time receive the delegate.
            set
            {
                _menuEnableCheckFunc = value;
                for (int i = 0; i < pages.Length; i++)
                {
                    var menuButtons = pages[i].menuButtons;
                    for (int j = 0; j < menuButtons.Length; j++)
                    {
                        menuButtons[j].menuEnableCheckFunc = value;
                    }
                }
            }
        }

        private void Awake()
        {
            // Each button is subscribed exactly once here, so calling this again would double
            // every selection event.
            foreach( var p in pages )
                foreach( var m in p.menuButtons )
                    m.onClick.AddListener( OnClickMenuButton );
        }

        private void OnClickMenuButton(MainMenuButton icon)
        {
            // A click on a button with buttonEnable false is swallowed and raises no event.
            if( !icon.buttonEnable ) return;

            onMenuSelect.Invoke(icon.menuType);
        }

        public void CheckMenuButtonEnable()
        {
            for (int i = 0; i < pages.Length; i++)
            {
                var menuButtons = pages[i].menuButtons;
                for (int j = 0; j < menuButtons.Length; j++)
                {
                    menuButtons[j].CheckEnable();
                }
            }
        }

        public void SetMenuVisible(int pageIndex, int mask)
        {
            // A page index outside the array is ignored without error.
            if( pageIndex < 0 ) return;

            if( pages.Length <= pageIndex ) return;

            var menuButtons = pages[pageIndex].menuButtons;
            for (int i = 0; i < menuButtons.Length; i++)
            {
                // Button i reads bit 7-i, so the first button uses the highest bit: mask 0xA0
                // enables buttons 0 and 2 and disables the rest.
                menuButtons[i].tutorialMenuEnable = ( mask & ( 1 << ( ( 7 - i ) ) ) ) != 0;
            }
        }
    }
}
