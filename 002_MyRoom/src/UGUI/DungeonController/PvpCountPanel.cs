/*
 * Exposes three Text labels assigned in the Inspector (a count and red and blue result counts)
 * through read-only getters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI.DungeonController
{
	public class PvpCountPanel : MonoBehaviour
	{
		/// <summary>
		/// Stays null unless it is assigned in the Inspector.
		/// </summary>
		[SerializeField] private Text _countLabel;
		[SerializeField] private Text _redResultCountLabel;
		[SerializeField] private Text _blueResultCountLabel;

		public Text countLabel { get { return _countLabel; } }
		public Text redResultCountLabel { get { return _redResultCountLabel; } }
		public Text blueResultCountLabel { get { return _blueResultCountLabel; } }
	}


}
