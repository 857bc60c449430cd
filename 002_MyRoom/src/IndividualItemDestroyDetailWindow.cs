/*
 * Shows one inventory bag entry and lets the player discard some of it. Create instantiates the
 * prefab and keeps the bag window that will carry out the discard. Awake fills the fixed labels.
 * SetInfo must then be called with a bag: it starts an asynchronous description load behind a
 * connect dialog, resets the panel position and sets the count range. The destroy button opens a
 * yes/no confirmation, and only a yes passes the bag and the chosen count back to the bag window's
 * DestroySelect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class IndividualItemDestroyDetailWindow : UiPanelControl {

	//ラベル設定
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_DestroyButtonLabel;
	[SerializeField]
	private UILabel m_CountTextLabel;
	[SerializeField]
	private UILabel m_MassegeTextLabel;
	[SerializeField]
	private UILabel m_ItemNameLabel;
	[SerializeField]
	private UISprite m_ItemTexture;
	[SerializeField]
	private UISprite m_FrameTexture;
	[SerializeField]
	private UILabel m_ItemDetailLabel;
	[SerializeField]
	private UILabel m_ItemEffectLabel;
	[SerializeField]
	private UISprite m_ElementIcon;
	[SerializeField]
	private UIGrid m_RankRoot;
	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private CountInput m_CountInput;

	//親
	[SerializeField]
	private UIPanel	m_ParentPanel;

	/** 表示場所はここで決めてるけどwindowが緩い */
	readonly Vector3 DEFAULT_PANEL_POS 		= new Vector3(-15f, 15f, 0f);
	readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 280f);

	[SerializeField]
	private GameObject m_BarWindow;

	private InventoryListResponsePacket.Bag m_Bag;


	private IndividualItemDestroyBagWindow m_IndividualBagWindow;


	protected ItemBarCommonParts CommonParts = new ItemBarCommonParts();

	public static IndividualItemDestroyDetailWindow Create( IndividualItemDestroyBagWindow bag )
	{
		IndividualItemDestroyDetailWindow IndividualItemDestroyDetailWindow = CommonApiBase.CreateUi( "Prefabs/GameOperation/IndividualItemDestroyDetailWindow", "UIPanel" ).GetComponent<IndividualItemDestroyDetailWindow>();
		IndividualItemDestroyDetailWindow.m_IndividualBagWindow = bag;
		return IndividualItemDestroyDetailWindow;
	}

	protected override void Awake(){
		base.Awake();

		//ラベルのセット
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_001 );




		// The message shows the weight of the item whose number is the first value of the
		// REVIVAL_ITEM_NO constant. If that constant is missing, the label keeps its prefab text;
		// if the item is missing, the label is cleared.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.REVIVAL_ITEM_NO );
		if( constElement != null )
		{
			int itemNo			 = int.Parse( constElement.value[0] );
			ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find( itemNo );

			if( itemData != null )
			{
				m_MassegeTextLabel.text	= string.Format( StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_002 ), itemData.weight );
			}
			else
			{
				m_MassegeTextLabel.text	= string.Empty;
			}
		}

		m_CountTextLabel.text	 = StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_005 );
		m_DestroyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_003 );


		// The icon stays hidden until a loaded description supplies an attribute icon name.
		m_ElementIcon.enabled = false;

		CommonParts.GetRankIcon( m_RankRoot, m_SlashLabel );
	}

	public void SetInfo( InventoryListResponsePacket.Bag in_Bag )
	{
		CommonUtilBase.CreateConnectDialog();

		m_Bag = in_Bag;
		// This callback runs once the description coroutine finishes, and it is the only place
		// that closes the connect dialog opened above.
		StartCoroutine( ItemDescription.SetDescription( m_Bag ,0 , delegate(ItemDescription.ItemDescInfo dec) {
			
			m_ItemDetailLabel.text = dec.desc;
			
			if( dec.attIconName != string.Empty )
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			
			m_ItemNameLabel.text = dec.name;
			m_ItemEffectLabel.text = dec.param;
			
			AtlasResources.inst.SetItemSpriteAtlas( m_ItemTexture, dec.iconPath );
			
			m_FrameTexture.spriteName = dec.iconwakuName;
			// The frame reuses whatever atlas SetItemSpriteAtlas just assigned to the item sprite,
			// so this line must follow that call.
			m_FrameTexture.atlas = m_ItemTexture.atlas;
			
			
			CommonParts.SetDescription( dec );
			
			Vector2 scale = m_ItemDetailLabel.relativeSize;
			Vector3 bunkatu = m_ItemDetailLabel.transform.localScale;
			// The rendered text height is relativeSize.y times scale.y. If the bar is 200 tall and
			// the text is 195, then 195 > 190 and the collider is enabled; text 180 leaves it
			// disabled.
			if( scale.y * bunkatu.y > m_BarWindow.transform.localScale.y - 10 )
			{
				m_BarWindow.GetComponent<Collider>().enabled = true;
			}
			else
			{
				m_BarWindow.GetComponent<Collider>().enabled = false;
			}
			
			
			CommonUtilBase.DeleteConnectDialog();
		},false,false,false ));


		//位置戻す
		m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

		// The range is 1 to itemCount and starts at the full count. m_Bag is assigned
		// synchronously above, so it is valid here even before the callback runs.
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
	}

	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component) );
	}

	IEnumerator OnClickTask( GameObject component )
	{

		// Only an object named DestroyButton acts; any other click ends the coroutine at once.
		if( component.name == "DestroyButton" )
		{
			// The first line's argument is the item name, "×" and the current count, for example
			// "Potion×3"; a second string follows after a newline.
			string messageStr1 = string.Format( StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_004 ), m_ItemNameLabel.text + "×" + m_CountInput.NowCnt ) + "\n" + StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_007 );

			YesNoExec ShopConfirmWindow = YesNoExec.Create(
					delegate(bool res)
					{
						if( res )
						{
							m_IndividualBagWindow.DestroySelect( m_Bag ,m_CountInput.NowCnt );
						}
					}
					,StringTable.GetStringTable( StringTable.TableData.INDIVIDUALITEMDESTROYDETAILWINDOW_006 )
					,messageStr1
			);

			Vector3 pos		 = ShopConfirmWindow.transform.localPosition;
			// Keeps x and y but sets the confirmation window's z to -650.
			ShopConfirmWindow.transform.localPosition = new Vector3( pos.x , pos.y , -650 );
		}

		yield break;
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	public List<GameObject> GetFocusObjList(){
		
		List<GameObject> list = new List<GameObject>();
		//ターゲット設定(下から
		list.Add(this.transform.Find("InputCountPanel/NumInput").gameObject);
		list.Add(m_CountInput.transform.Find("10Down").gameObject);
		list.Add(m_CountInput.transform.Find("1Down").gameObject);
		list.Add(m_CountInput.transform.Find("1Up").gameObject);
		list.Add(m_DestroyButtonLabel.transform.parent.gameObject);
		
		return list;
	}
}
