/*
 * Holds serialized references to an item bar and an item description panel and exposes them
 * through read-write properties for other code.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using GachaDirection;

public class GachaDetailMode : MonoBehaviour {
	[SerializeField] private DispItemBarBase dispItemBarBase;
	[SerializeField] private ItemDescPanel itemDescPanel;


	#region GetterSetter

	public DispItemBarBase DispItemBarBase
	{
		get { return dispItemBarBase; }
		set { dispItemBarBase = value; }
	}

	public ItemDescPanel ItemDescPanel
	{
		get { return itemDescPanel; }
		set { itemDescPanel = value; }
	}

	#endregion
}
