/*
 * Runs a slide-out main menu as a drawer with two pages, chat and menu, and a set of category
 * sub-drawers that open inside them. Opening or closing the outer drawer drives the last shown
 * page's drawer and waits on that page's finish event before finishing itself. Category clicks
 * toggle one category at a time, and page switches close any open category first. Tutorial focus
 * state is parsed from an int parameter, and the pointer is rebuilt after most open, close,
 * category and page changes to point at the next control the user should press.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using Torrelix.AutoGuide;

namespace UGUI
{
    public class MainMenuCategory : DrawerControl, IAutoGuideFocusable
    {
        /// <summary>
        /// Bit mask read by SetMenuVisible: the three low bits show or hide the Menu1, Menu2 and
        /// Menu3 category buttons, and ChangeToChat shows or hides the menu page's change button;
        /// All sets every bit.
        /// </summary>
        [Flags]
        public enum MenuType : byte
        {
            None = 0x0,
            Character = 0x1,
            Comunity = 0x2,
            Option = 0x4,
            ChangeToChat = 0x8,
            All = 0xFF,
        }

        [Serializable]
        public struct Categoty
        {
            /// <summary>
            /// Order matters: SetAutoGuideFocus maps its tens digit onto these values by adding 2,
            /// and CreateFinger treats Menu1 and above as living on the menu page and the rest on
            /// the chat page.
            /// </summary>
            public enum Type
            {
                None,
                ChatRemarkType,
                FixedChat,
                Menu1,
                Menu2,
                Menu3,
            };

            public Type type;
            public DrawerControl drawerControl;
            public MainMenuButton mainMenuButton;
            public GameObject contentPanel;
        }

        [Serializable]
        public struct Page
        {
            public DrawerControl drawerControl;
            public MainMenuChangeButton mainMenuButton;
        }

        /// <summary>
        /// Each page pairs its drawer with the button that switches away from it; pages are told
        /// apart by comparing their drawerControl references.
        /// </summary>
        [SerializeField]
        Page _chatPage;
        [SerializeField]
        Page _menuPage;

        public Page chatPage { get { return _chatPage; } }
        public Page menuPage { get { return _menuPage; } }

        [SerializeField]
        Categoty[] _menuCategories;

        public Categoty[] menuCategories { get { return _menuCategories; } }

        /// <summary>
        /// Set only through SetCancelPanel, whose taps close the open category.
        /// </summary>
        public TouchScreen cancelPanel { get; private set; }

        [SerializeField]
        Image _openButtonImage;
        Image openButtonImage { get { return _openButtonImage; } }

        /// <summary>
        /// The pointer object currently shown, destroyed and rebuilt by UpdateFinger; both targets
        /// below stay null while no tutorial focus is set.
        /// </summary>
        UIAutoGuideFocus_UGUI savedFocusObject;
        Categoty.Type? tutorialTargetCategoryType;
        int? tutorialTargetMenuButtonIndex;

        /// <summary>
        /// Starts as the default struct, whose type is None, so isOpenCategory and
        /// currentCategoryAnimationing read false until a category is first opened.
        /// </summary>
        Categoty currentCategory { get; set; }


        bool currentCategoryAnimationing { get { return currentCategory.type != Categoty.Type.None ? currentCategory.drawerControl.animationing : false; } }
        Page lastOpenPage { get; set; }

        public bool isOpenCategory { get { return currentCategory.type != Categoty.Type.None ? currentCategory.drawerControl.isOpen : false; } }

        /// <summary>
        /// Every category drawer starts closed, every category button toggles its category, and
        /// each page's change button switches to the other page; the chat page is shown first.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < menuCategories.Length; i++)
            {
                menuCategories[i].drawerControl.CloseImmediate();
                menuCategories[i].mainMenuButton.onClick.AddListener(OnClickCategoryButton);
            }

            var categoryButton = chatPage;
            categoryButton.mainMenuButton.onClick.AddListener(OnClickChangeToMenu);

            categoryButton = menuPage;
            categoryButton.mainMenuButton.onClick.AddListener(OnClickChangeToChat);

            lastOpenPage = chatPage;
        }

        #region mono

        void OnEnable()
        {
            UpdateFinger();
        }

        /// <summary>
        /// An open, idle drawer snaps its category closed so it is not left open while the object
        /// is inactive.
        /// </summary>
        void OnDisable()
        {
            if (isOpen)
            {
                if (!animationing)
                    CloseCurrentCategory(true);
            }
        }

        #endregion

        #region DrawerControl

        /// <summary>
        /// The outer drawer does not finish on its own: OnOpenFinish is hooked to the shown page's
        /// drawer, so the whole menu counts as opened only when that page has finished opening.
        /// </summary>
        protected override void OnOpenStart()
        {
            isOpen = true;

            lastOpenPage.drawerControl.onOpenFinished.AddListener(OnOpenFinish);
            lastOpenPage.drawerControl.OpenStart();

            UpdateFinger();
        }

        protected override void OnOpenFinish()
        {
            isOpen = true;

            // The open button's image is flipped vertically while open and set back to 1 in
            // OnCloseFinish.
            openButtonImage.transform.SetLocalScaleY(-1f);

            // Clears the finish hook from both pages, since either may have been the one opened;
            // this drops every listener on those events, not only OnOpenFinish.
            var page = chatPage;
            page.drawerControl.onOpenFinished.RemoveAllListeners();

            page = menuPage;
            page.drawerControl.onOpenFinished.RemoveAllListeners();
        }

        /// <summary>
        /// Closes any open category, then closes the shown page and lets that page's finish event
        /// call OnCloseFinish.
        /// </summary>
        protected override void OnCloseStart()
        {
            isOpen = false;

            CloseCurrentCategory(false);

            lastOpenPage.drawerControl.onCloseFinished.AddListener(OnCloseFinish);
            lastOpenPage.drawerControl.CloseStart();

            UpdateFinger();
        }

        protected override void OnCloseFinish()
        {
            isOpen = false;

            chatPage.drawerControl.onCloseFinished.RemoveAllListeners();
            menuPage.drawerControl.onCloseFinished.RemoveAllListeners();

            // All category drawers are snapped shut after the close, so a category still animating
            // is not left open.
            for (var i = 0; i < menuCategories.Length; i++)
            {
                menuCategories[i].drawerControl.CloseImmediate();
            }

            openButtonImage.transform.SetLocalScaleY(1f);
        }

        #endregion

        #region click_events

        /// <summary>
        /// Clicks are ignored while the outer drawer or the current category is mid-animation.
        /// </summary>
        void OnClickCategoryButton(MainMenuButton button)
        {
            if (animationing)
                return;

            if (currentCategoryAnimationing)
                return;

            OpenCategory(button, false);
        }

        void OnClickChangeToMenu(MainMenuChangeButton button)
        {
            ChangeToMemu(false);
        }

        void OnClickChangeToChat(MainMenuChangeButton button)
        {
            ChangeToChat(false);
        }

        /// <summary>
        /// Tap handler for the cancel panel; it only closes an open category, never the outer
        /// drawer, and does nothing while closed or animating.
        /// </summary>
        public void OnClickCancelPanel(Vector2 position)
        {
            if (!isOpen)
                return;

            if (currentCategoryAnimationing)
                return;

            if (animationing)
                return;

            CloseCurrentCategory(false);
        }

        #endregion

        #region public


        /// <summary>
        /// Does nothing when no category is open; otherwise closes it, clears its button's selected
        /// state and gives UI focus back to that category button.
        /// </summary>
        public void CloseCurrentCategory(bool immediate)
        {
            if (isOpenCategory)
            {
                if (immediate)
                    currentCategory.drawerControl.CloseImmediate();
                else
                    currentCategory.drawerControl.CloseStart();

                var button = currentCategory;
                button.mainMenuButton.buttonSelected = false;

                currentCategory.mainMenuButton.button.Select();
            }
        }

        /// <summary>
        /// Clicking the open category's button again closes it; any other button closes the current
        /// category and opens the one whose mainMenuButton matches.
        /// </summary>
        void OpenCategory(MainMenuButton button, bool immediate)
        {
            if (currentCategory.mainMenuButton == button && isOpenCategory)
            {
                CloseCurrentCategory(immediate);
            }
            else
            {
                CloseCurrentCategory(immediate);

                for (int i = 0; i < menuCategories.Length; i++)
                {
                    if (button == menuCategories[i].mainMenuButton)
                    {
                        // currentCategory changes only on a match; if no entry matches, the
                        // previous, now closed, category stays current.
                        currentCategory = menuCategories[i];
                        if (immediate)
                            currentCategory.drawerControl.OpenImmediate();
                        else
                            currentCategory.drawerControl.OpenStart();

                        currentCategory.mainMenuButton.buttonSelected = true;

                        // Moves UI focus to the first Selectable found under the content panel.
                        var buttonTopics = currentCategory.contentPanel.GetComponentInChildren<UnityEngine.UI.Selectable>();
                        buttonTopics.Select();
                        break;
                    }
                }
            }

            UpdateFinger();
        }

        /// <summary>
        /// Returns early when the menu page is already the last shown or a category is animating.
        /// The page switch is recorded even while the outer drawer is closed, so the next
        /// OnOpenStart opens the menu page.
        /// </summary>
        public void ChangeToMemu(bool immediate)
        {
            var type = lastOpenPage;
            // Pages are compared by drawer reference.
            if (type.drawerControl == menuPage.drawerControl)
                return;

            if (currentCategoryAnimationing)
                return;

            CloseCurrentCategory(immediate);

            if (immediate)
            {
                chatPage.drawerControl.CloseImmediate();
                if (isOpen)
                    menuPage.drawerControl.OpenImmediate();
            }
            else
            {
                chatPage.drawerControl.CloseStart();
                if (isOpen)
                    menuPage.drawerControl.OpenStart();
            }

            lastOpenPage = menuPage;

            UpdateFinger();

            // Focus goes to the shown page's change button.
            menuPage.mainMenuButton.button.Select();
        }

        /// <summary>
        /// Mirror of ChangeToMemu with the two pages swapped.
        /// </summary>
        public void ChangeToChat(bool immediate)
        {
            var type = lastOpenPage;
            if (type.drawerControl == chatPage.drawerControl)
                return;

            if (currentCategoryAnimationing)
                return;

            CloseCurrentCategory(immediate);

            if (immediate)
            {
                menuPage.drawerControl.CloseImmediate();
                if (isOpen)
                    chatPage.drawerControl.OpenImmediate();
            }
            else
            {
                menuPage.drawerControl.CloseStart();
                if (isOpen)
                    chatPage.drawerControl.OpenStart();
            }

            lastOpenPage = chatPage;

            UpdateFinger();

            chatPage.mainMenuButton.button.Select();
        }

        /// <summary>
        /// Clears any earlier target, then decodes an int whose tens digit picks the category and
        /// whose units digit, if not 0, picks a content button, counted from 1.
        /// </summary>
        public void SetAutoGuideFocus(object parameter)
        {
            DestroyTutorialGuideFocus();

            // The parameter is unboxed, so it must be a boxed int.
            int guideIndex = (int)parameter;
            int type = guideIndex / 10;
            int index = guideIndex % 10;
            if (guideIndex >= 0)
            {
                // Example: 21 gives type 2 and index 1, so the target is (2 + 3 - 1) = 4, Menu2,
                // and button index 0; 10 gives Menu1 with no button. A negative parameter leaves
                // both targets null.
                tutorialTargetCategoryType = (Categoty.Type)(type + 3 - 1);
                if (index > 0)
                    tutorialTargetMenuButtonIndex = index - 1;
            }

            // A pointer is still created with null targets: at the open button while closed, or at
            // the change button while the menu page is shown.
            this.savedFocusObject = this.CreateFinger(this.tutorialTargetCategoryType, this.tutorialTargetMenuButtonIndex);
        }

        /// <summary>
        /// Rebuilds the pointer for the current state, but only while a tutorial category is set.
        /// </summary>
        void UpdateFinger()
        {
            if (tutorialTargetCategoryType == null)
                return;

            if (this.savedFocusObject)
                UnityEngine.Object.Destroy(this.savedFocusObject.gameObject);

            savedFocusObject = CreateFinger(this.tutorialTargetCategoryType, this.tutorialTargetMenuButtonIndex);
        }

        /// <summary>
        /// The button index and the category are always reset, so SetAutoGuideFocus never keeps
        /// an earlier index when the new parameter's units digit is 0.
        /// </summary>
        public void DestroyTutorialGuideFocus()
        {
            if (this.savedFocusObject)
            {
                UnityEngine.Object.Destroy(this.savedFocusObject.gameObject);
            }
            tutorialTargetMenuButtonIndex = null;
            tutorialTargetCategoryType = null;
        }

        /// <summary>
        /// Picks a single target from the current state. A closed drawer points at its own open
        /// button; a page that does not hold the target category points at its own change button.
        /// Otherwise it points at the target category's button until that category is open, and
        /// then at the chosen content button.
        /// </summary>
        UIAutoGuideFocus_UGUI CreateFinger(Categoty.Type? category, int? buttonIndex) 
        {
            if (this.isOpen == false)
            {
                UIAutoGuideFocus_UGUI focus = UIAutoGuideFocus_UGUI.Create(button.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
                focus.DestroyWhenHidden = false;
                focus.Duration = -1;
                return focus;
            }

            var type = lastOpenPage;
            bool onMenuPage = type.drawerControl == menuPage.drawerControl;
            // With a null category the lifted comparison is false, so on the menu page the pointer
            // goes to the change button, and on the chat page the null check below returns null.
            if (onMenuPage != (category >= Categoty.Type.Menu1))
            {
                UIAutoGuideFocus_UGUI pageFocus = UIAutoGuideFocus_UGUI.Create(type.mainMenuButton.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
                pageFocus.DestroyWhenHidden = false;
                pageFocus.Duration = -1;
                return pageFocus;
            }

            if ( category == null )
                return null;

            // When no entry has this type, Array.Find returns the default struct, whose null
            // drawer is caught on the next line.
            var targetCategory = Array.Find(menuCategories, cate => cate.type == category.Value);
            if ( targetCategory.drawerControl == null)
                return null;

            if (category != currentCategory.type || !isOpenCategory)
            {
                UIAutoGuideFocus_UGUI categoryFocus = UIAutoGuideFocus_UGUI.Create(targetCategory.mainMenuButton.RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
                categoryFocus.DestroyWhenHidden = false;
                categoryFocus.Duration = -1;
                return categoryFocus;
            }

            if (buttonIndex == null)
                return null;

            // Inactive children are included, so the index counts hidden buttons too; an index
            // past the end gives no pointer.
            MainMenuButton[] buttons = targetCategory.contentPanel.GetComponentsInChildren<MainMenuButton>(true);
            if (buttonIndex.Value >= buttons.Length)
                return null;

            UIAutoGuideFocus_UGUI buttonFocus = UIAutoGuideFocus_UGUI.Create(buttons[buttonIndex.Value].RectTransform(), UIAutoGuideFocus_UGUI.DockType.Center);
            buttonFocus.DestroyWhenHidden = false;
            buttonFocus.Duration = -1;

            return buttonFocus;
        }

        /// <summary>
        /// Example: mask 0x5 shows the Menu1 and Menu3 buttons, hides Menu2 and hides the change
        /// button. Categories of other types are left as they are.
        /// </summary>
        public void SetMenuVisible(MenuType mask)
        {
            menuPage.mainMenuButton.gameObject.SetActive((mask & MenuType.ChangeToChat) != 0);

            bool characterChecked = (mask & MenuType.Character) != 0;
            bool comunityChecked = (mask & MenuType.Comunity) != 0;
            bool optionChecked = (mask & MenuType.Option) != 0;

            for ( int i =0; i < menuCategories.Length; ++i )
            {
                var currentButtonType = menuCategories[i].type;
                if (currentButtonType == Categoty.Type.Menu1)
                    menuCategories[i].mainMenuButton.gameObject.SetActive(characterChecked);
                else if (currentButtonType == Categoty.Type.Menu2)
                    menuCategories[i].mainMenuButton.gameObject.SetActive(comunityChecked);
                else if (currentButtonType == Categoty.Type.Menu3)
                    menuCategories[i].mainMenuButton.gameObject.SetActive(optionChecked);
            }
        }

        /// <summary>
        /// Subscribes this menu to the given panel's taps; an earlier panel is not unsubscribed.
        /// </summary>
        public void SetCancelPanel(TouchScreen touchScreen)
        {
            this.cancelPanel = touchScreen;
            this.cancelPanel.onTap.AddListener(OnClickCancelPanel);
        }

        #endregion
    }
}
