/*
 * Holds a UI Text assigned in the inspector and exposes it read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI.DungeonController
{
    public class CountPanel : MonoBehaviour
    {
        public Text countLabel
        {
            get
            {
                return _countLabel;
            }
        }

        /// <summary>
        /// Serialized privately, so only the inspector sets it.
        /// </summary>
        [SerializeField] private Text _countLabel;
    }
}
