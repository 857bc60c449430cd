/*
 * Main UI contract made of boolean toggles for panels, menus and input, create and destroy pairs
 * for the exit button, event icons and PvP panel, event registration, setting, map and channel
 * updates, guide focus, and menu visibility masks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    /// <summary>
    /// Grid selector that RegistEventIcon takes, with explicit values Sale 0 and Room 1.
    /// </summary>
    public enum EventIconGridType
    {
        Sale = 0,
        Room = 1,
    }

    public interface IMainUI
    {
        bool active { get; set; }
        bool visible { get; set; }
        bool pvpPanelActive { get; set; }
        bool menuActive { get; set; }
        bool mainMenuActive { get; set; }
        bool chatActive { get; set; }
        bool skillActive { get; set; }
        bool stickActive { get; set; }
        bool touchScreenActive { get; set; }
        bool controlPadEnable { get; set; }
        bool portraitEnable { get; set; }

        bool exitButtonExist { get; }

        void CreateExitButton(string label, UnityAction clickAction);
        void DestroyExitButton();

        void RegistEventIcon(EventIconGridType gridType, GameObject icon);
        void DestroyEventIcon();

        void RegistPvpPanel(GameObject panel);
        void DestroyPvpPanel();


        /// <summary>
        /// The return type is nullable, so callers must handle a null result for an icon kind.
        /// </summary>
        Vector2? GetMenuIconScreenPosition(MenuIconDatas.IconKind type);

        void CheckMenuButtonEnable();


        void RegistEvent();

        void UnregistEvent();

        void UpdateSetting(MainUISetting setting);

        void UpdateMap(GameObject mapObject);

        /// <summary>
        /// The channel is nullable, so null is an accepted argument here.
        /// </summary>
        void UpdateChannel(int? channel);

        void SetGuideFocus(object parameter);
        void DestroyGuideFocus();

        /// <summary>
        /// The main menu mask is a byte and can carry only 8 flag bits, while the sub menu and shop
        /// masks are int and carry up to 32.
        /// </summary>
        void SetMainMenuVisible(byte mask);
        void SetSubMenuVisible(int pageIndex, int mask);
        void SetShopMenuVisible(int mask);

        GameObject GetFirstFocusObject();
    }
}
