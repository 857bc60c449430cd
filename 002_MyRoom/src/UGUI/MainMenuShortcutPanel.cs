/*
 * Holds an inspector-assigned button array that is reachable only through a private property.
 */
using UnityEngine;

namespace UGUI
{
    public class MainMenuShortcutPanel : MonoBehaviour
    {
        [SerializeField]
        private MainMenuButton[] _menuButtons;
        private MainMenuButton[] menuButtons => _menuButtons;
    }
}
