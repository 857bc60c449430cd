/*
 * Extends the count panel with red and blue result name labels, which are also set in the
 * Inspector and exposed read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI.DungeonController
{
	public class PvpCountPanel_Event201502 : PvpCountPanel
	{
		[SerializeField] private Text _redResultNameLabel;
		[SerializeField] private Text _blueResultNameLabel;

		public Text redResultNameLabel { get { return _redResultNameLabel; } }
		public Text blueResultNameLabel { get { return _blueResultNameLabel; } }
	}

}
