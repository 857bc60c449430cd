/*
 * Builds an avatar preview for a shop gacha from its prize list and shows one outfit set at a time
 * on a base avatar. Setting GachaDetailInfo (done by Init) feeds each prize item into
 * AvatarItemListAdd, which keeps only item sets whose every slot appeared among the prizes, then
 * sorts them by set index. The base avatar is the first account character, or a default avatar
 * whose sex can be toggled when there is no character list. Button clicks, serialised by the
 * shared AcShopManager IsClick flag, cycle the set or the character and rerun AvatarSetChange,
 * which resolves slot item numbers and waits for the model to load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AcShopPreviewWindow : UiPanelControl
{
	[SerializeField] UILabel m_AvatarChangeButtonLabel;
	[SerializeField] UILabel m_CharaChangeButtonLabel;
	[SerializeField] UISprite m_Frame;
	[SerializeField] AvatarPreview m_PreviewCtrl;
	[SerializeField] Camera m_PreviewCam;

	/// <summary>
	/// Tracks, per item set, which of its slots have been seen among the prizes; itemNo mirrors the
	/// set's slot layout and a slot stays 0 until a prize with that item number arrives.
	/// </summary>
	class AvatarItemSetCheckData
	{
		public ItemAvatarSetsElement setData = null;
		public int[] itemNo = new int[ItemAvatarSetsElement.ITEM_NO_MAX];
	}

	/// <summary>
	/// Sets ready to preview, each complete against the prizes; index order follows the sort in the
	/// GachaDetailInfo setter.
	/// </summary>
	List<AvatarItemSet> m_AvatarItemSetList = null;

	struct AvatarItemSet
	{
		public ItemAvatarSetsElement setData;
		public string setName;
		public ItemElement head;
		public ItemElement tops;
		public ItemElement bottoms;
		public ItemElement handR;
		public ItemElement handL;
		public ItemElement acce1;
		public ItemElement acce2;
		public ItemElement acce3;
		public ItemElement acce4;
	}

	/// <summary>
	/// Index into m_AvatarItemSetList of the set shown; AvatarSetChange may move it forward past
	/// sets that do not fit the avatar's sex.
	/// </summary>
	int m_AvatarItemSetSelectNo = 0;
	List<AvatarItemSetCheckData> m_AvatarItemSetCheckDataList;
	AvatarDisplay m_AvaDisplay = new AvatarDisplay();
	PlayerInfo[] m_PlayerInfos;

	public int SelectSex
	{
		get { return (int)m_SelectSex; }
	}

	public int SelectPlayerInfoIdx
	{
		get { return m_SelectPlayerInfoIdx; }
	}

	public bool ModelDisp
	{
		set { m_PreviewCtrl.ModelDisp = value; }
	}

	enum SexType
	{
		Man,
		Woman,
	}

	/// <summary>
	/// True only when Init found no account character list; it switches the character button from
	/// cycling characters to toggling sex.
	/// </summary>
	bool m_IsDefaultAva;
	AcShopGachaWindow m_GachaWindow;
	SexType m_SelectSex;
	int m_SelectPlayerInfoIdx;

	protected override void
	Awake ()
	{
		base.Awake ();

		m_AvatarItemSetList = new List<AvatarItemSet> ();
		m_AvatarItemSetCheckDataList = new List<AvatarItemSetCheckData> ();
	}

	GachaDetailInfo m_GachaDetailInfo;

	public GachaDetailInfo GachaDetailInfo
	{
		get { return m_GachaDetailInfo;}
		set 
		{
			m_GachaDetailInfo = value;
			// Lists are not cleared here, so assigning again adds to the existing sets; the isSame
			// checks in AvatarItemListAdd keep a set from being added twice.
			foreach( var prize in m_GachaDetailInfo.gacha_prize )
			{
				ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find (prize.game_id);
				AvatarItemListAdd (ele);
			}

			// Entries without set data sort as index 0, ahead of sets with positive indexes.
			m_AvatarItemSetList.Sort((item1, item2) =>
				{
					int test1 = item1.setData != null ? item1.setData.index : 0;
					int test2 = item2.setData != null ? item2.setData.index : 0;
					return test1 - test2;
				});
		}
	}

	public void
	Init (GachaDetailInfo info, AcShopGachaWindow gacha_win)
	{
		this.m_GachaWindow = gacha_win;
		this.GachaDetailInfo = info;

		m_PlayerInfos = AcShopManager.Inst.AccountPlayerInfos;
		m_PreviewCtrl.transform.parent = this.transform;
		m_PreviewCtrl.ResetModelTransform();

		m_PreviewCtrl.ResetPreviewCamera();

		//1プレビュー
		float omote = 75; //1プレビューのサイズ
		float blankX = 5;
		Vector3 scale = m_Frame.transform.localScale;
		// Camera viewport values are fractions of the UI root; for example, with a root width of
		// 1280 and a frame width of 300, l = ((75 - 150) + 5 + 640) / 1280 ≈ 0.445.
		float l = ((omote - scale.x / 2) + blankX + GameSystemBase.UIRootWidth/2) / GameSystemBase.UIRootWidth; //left

		//x
		float r = (scale.x - 10) / GameSystemBase.UIRootWidth; //right

		//y
		float blankY = 15;//1プレビュー下の余白
		Vector3 pos = m_Frame.transform.localPosition;
		float b = ((blankY + pos.y) - scale.y * 0.5f + GameSystemBase.UIRootHeight/2) / GameSystemBase.UIRootHeight; //bottom
		//y
		float t = scale.y / GameSystemBase.UIRootHeight; //top

		// Rect takes x, y, width and height, so r and t serve as the viewport's width and height
		// fractions.
		m_PreviewCam.rect = new Rect( l, b, r, t );

		m_PreviewCtrl.LightsActive = true;

		// When logged in the character button is hidden and no base avatar is assigned here.
		if( NetManager.inst.isLogin )
		{
			m_CharaChangeButtonLabel.transform.parent.gameObject.SetActive( false );
		}
		else if( m_PlayerInfos != null )
		{
			if( m_PlayerInfos.Length > 0 )
			{
				m_SelectPlayerInfoIdx = 0;
				m_PreviewCtrl.BaseAvatar = new AvatarDisplay( m_PlayerInfos[m_SelectPlayerInfoIdx] );
				m_CharaChangeButtonLabel.text = m_PlayerInfos[m_SelectPlayerInfoIdx].CharaName;
			}
			else
			{
				m_CharaChangeButtonLabel.transform.parent.gameObject.SetActive( false );
			}
		}
		else
		{
			// Default avatar path: the only branch that sets m_IsDefaultAva, which enables
			// SexChange.
			m_AvaDisplay = AvatarUtil.CreateDefaultAvatar( (int)m_SelectSex );
			m_PreviewCtrl.BaseAvatar = m_AvaDisplay;

			m_IsDefaultAva = true;
			m_SelectSex = SexType.Man;

			m_CharaChangeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2608);
		}
	}

	public IEnumerator
	InfoUpdate ()
	{
		// Clicks stay disabled until the prize data and the selected set's model are both loaded.
		AcShopManager.Inst.SetClickOnOff( false );

		CommonUtilBase.CreateConnectDialog();
		if( !m_GachaWindow.IsPrizeLoaded )
		{
			yield return m_GachaWindow.GetGachaPrize(( bool arg1,GachaDetailInfo arg2 )=>{},true);
		}

		yield return AvatarSetChange(m_AvatarItemSetSelectNo);
		CommonUtilBase.DeleteConnectDialog();

		AcShopManager.Inst.SetClickOnOff( true );
	}

	IEnumerator
	AvatarSetChange( int selectNo )
	{
		// An out-of-range index or an empty set list leaves the preview unchanged.
		if( selectNo < 0 || m_AvatarItemSetList.Count <= selectNo )
			yield break;

		AvatarItemSet itemSet = m_AvatarItemSetList[selectNo];

		// The slot values are cleared at the start of each pass, so a set that fails the gender test
		// leaves no slots filled for the next candidate set.
		int handR = 0, handL = 0, headNo = 0, shirtNo = 0, skirtNo = 0, acce1 = 0, acce2 = 0, acce3 = 0, acce4 = 0;

		int startNo = selectNo;
		bool isLooped = false;

		while( true )
		{
			bool isMatch;

			handR = handL = headNo = shirtNo = skirtNo = acce1 = acce2 = acce3 = acce4 = 0;

			if( itemSet.setData != null )
			{
				isMatch = true;

				for( int num = 0; num < itemSet.setData.itemNo.Length; ++num )
				{
					int itemNo = itemSet.setData.itemNo[num];

					if( itemNo == 0 )
						continue;

					ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

					if( element == null )
						continue;

					//性別が合わないセットは一周するまで飛ばす
					if( !isLooped && element.gender != 0 && element.gender - 1 != (byte)m_PreviewCtrl.BaseAvatar.sex_no )
					{
						// Item gender 0 fits either sex; otherwise gender 1 matches sex_no 0 and
						// gender 2 matches sex_no 1.
						isMatch = false;
						break;
					}

					// Hand items fill handR first and then handL; a later subkind 52 item
					// overwrites handL, and a fifth accessory is dropped.
					if( element.itemKind == 2 || element.itemKind == 6 )
					{
						if( handR != 0 )
						{
							handL = itemNo;
						}
						else
						{
							handR = itemNo;
						}
					}
					else if( element.itemsubKind == 1 )
					{
						headNo = itemNo;
					}
					else if( element.itemsubKind == 2 )
					{
						shirtNo = itemNo;
					}
					else if( element.itemsubKind == 3 )
					{
						skirtNo = itemNo;
					}
					else if( element.itemKind == 7 && element.itemsubKind == 4 )
					{
						if( acce1 == 0 )
						{
							acce1 = itemNo;
						}
						else if( acce2 == 0 )
						{
							acce2 = itemNo;
						}
						else if( acce3 == 0 )
						{
							acce3 = itemNo;
						}
						else if( acce4 == 0 )
						{
							acce4 = itemNo;
						}
					}
					else if( element.itemsubKind == 52 )
					{
						handL = itemNo;
					}
					else if( element.isCompositeArmor )
					{
						shirtNo = itemNo;
					}
				}
			}
			else
			{
				handR = itemSet.handR != null ? itemSet.handR.itemNo : 0;
				handL = itemSet.handL != null ? itemSet.handL.itemNo : 0;
				headNo = itemSet.head != null ? itemSet.head.itemNo : 0;
				shirtNo = itemSet.tops != null ? itemSet.tops.itemNo : 0;
				skirtNo = itemSet.bottoms != null ? itemSet.bottoms.itemNo : 0;
				acce1 = itemSet.acce1 != null ? itemSet.acce1.itemNo : 0;
				acce2 = itemSet.acce2 != null ? itemSet.acce2.itemNo : 0;
				acce3 = itemSet.acce3 != null ? itemSet.acce3.itemNo : 0;
				acce4 = itemSet.acce4 != null ? itemSet.acce4.itemNo : 0;

				isMatch = true;
			}

			if( isMatch )
				break;

			// Advance cyclically; for example, with three sets and a start of 2, the sets are
			// tried in the order 2, 0, 1, then 2 again.
			selectNo = (selectNo + 1) % m_AvatarItemSetList.Count;
			itemSet = m_AvatarItemSetList[selectNo];

			//プレビュー外（左上）ボタンで表示変更を行った時用の保存
			m_AvatarItemSetSelectNo = selectNo;

			// Back at the start, isLooped turns off the gender test, so the starting set is
			// accepted and the loop ends even when no set fits.
			if( startNo == m_AvatarItemSetSelectNo )
			{
				isLooped = true;
			}
		}

		m_AvatarChangeButtonLabel.text = itemSet.setName;

		m_PreviewCtrl.ModelDisp = false;
		CommonUtilBase.CreateConnectDialog();

		// The model is hidden while loading and shown again once ModelLoadEnd turns true, checked
		// once per frame.
		m_PreviewCtrl.PreviewStart( handR, handL, headNo, shirtNo, skirtNo, acce1, acce2, acce3, acce4);

		do
		{
			yield return null;
		}
		while( !m_PreviewCtrl.ModelLoadEnd );

		CommonUtilBase.DeleteConnectDialog();
		m_PreviewCtrl.ModelDisp = true;
	}

	public void
	AvatarItemListAdd(ItemElement ele)
	{
		// Null items and items whose isPrev is false add no sets.
		if( ele == null )
			return;

		if( !ele.isPrev )
			return;

		ItemAvatarSetsElement[] setElement = GlobalResources.GLOBAL_RESOURCES.itemAvatarSetsData.FindFromItemNoArray (ele.itemNo);
		if( setElement == null || setElement.Length==0 )
		{
			return;
		}

		int num = 0;
		while( num < setElement.Length)
		{
			ItemAvatarSetsElement element = setElement [num];

			// Registers each set containing this item once, however many prizes point to it.
			bool isSame = false;
			foreach( var checkData in m_AvatarItemSetCheckDataList )
			{
				if( element != checkData.setData)
					continue;

				isSame = true;
			}
			if( !isSame )
			{
				AvatarItemSetCheckData data = new AvatarItemSetCheckData ();
				data.setData = element;
				m_AvatarItemSetCheckDataList.Add (data);
			}

			// Marks every slot of the set that holds this item, so an item appearing twice in a
			// set fills both slots.
			foreach( var checkData in m_AvatarItemSetCheckDataList )
			{
				if( element != checkData.setData)
					continue;

				for( int j = 0; j < element.itemNo.Length; ++j )
				{
					if( element.itemNo[j] != ele.itemNo )
						continue;

					checkData.itemNo[j] = ele.itemNo;
				}
			}

			++num;
		}

		// Promotes sets not yet listed once every slot matches, so a set is previewed only when
		// all its items are among the prizes; empty slots match because both sides stay 0.
		foreach( var element in m_AvatarItemSetCheckDataList )
		{
			bool isSame = false;
			foreach( var element2 in m_AvatarItemSetList )
			{
				if( element2.setData == element.setData)
					isSame = true;
			}
			if( isSame )
				continue;

			bool isInclude = true;

			var av = new AvatarItemSet ();
			av.setData = element.setData;
			av.setName = element.setData.setName;

			for( int i=0; i<element.setData.itemNo.Length; ++i)
			{
				if( element.setData.itemNo[i] != element.itemNo[i])
				{
					isInclude = false;
				}
			}

			if( !isInclude )
				continue;

			m_AvatarItemSetList.Add (av);
		}
	}

	public void
	AvatarItemList_Clear ()
	{
		// Resets the selection too, so the next preview starts from the first set.
		m_AvatarItemSetList.Clear ();
		m_AvatarItemSetSelectNo = 0;
		m_AvatarItemSetCheckDataList.Clear ();
	}

	IEnumerator
	CharacterChange( int selectNo )
	{
		// Only valid in character mode with a loaded character list.
		if( m_PlayerInfos == null || m_IsDefaultAva )
			yield break;

		if( selectNo < 0 || m_PlayerInfos.Length <= selectNo )
			yield break;

		m_PreviewCtrl.BaseAvatar = new AvatarDisplay( m_PlayerInfos[selectNo] );
		m_CharaChangeButtonLabel.text = m_PlayerInfos[selectNo].CharaName;

		// Started as a separate coroutine instead of awaited, so OnClickTask releases IsClick
		// before the new model finishes loading.
		StartCoroutine( AvatarSetChange( m_AvatarItemSetSelectNo ) );
	}

	IEnumerator
	SexChange()
	{
		if( !m_IsDefaultAva )
			yield break;

		// Each call flips between the two sexes, updates the label from the string table, and
		// rebuilds the default avatar before reloading the current set.
		if( m_SelectSex == SexType.Man )
		{
			m_SelectSex = SexType.Woman;
			m_CharaChangeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2609);
		}
		else
		{
			m_SelectSex = SexType.Man;
			m_CharaChangeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2608);
		}

		m_AvaDisplay = AvatarUtil.CreateDefaultAvatar( (int)m_SelectSex );
		m_PreviewCtrl.BaseAvatar = m_AvaDisplay;

		yield return AvatarSetChange( m_AvatarItemSetSelectNo );
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// IsClick is shared through AcShopManager, so a click arriving while another task runs is
		// ignored.
		if( AcShopManager.Inst.IsClick )
			yield break;

		AcShopManager.Inst.IsClick = true;

		string btnName = component.name;

		// Buttons are told apart by GameObject name; the index wraps to 0 after the last set or
		// character.
		if(btnName == "2AvatarChange")
		{
			if( m_AvatarItemSetList.Count > 0 )
			{
				m_AvatarItemSetSelectNo ++;
				m_AvatarItemSetSelectNo %= m_AvatarItemSetList.Count;

				yield return AvatarSetChange (m_AvatarItemSetSelectNo);
			}
		}
		else
		if (btnName == "2CharaChange")
		{
			if( m_IsDefaultAva )
			{
				yield return SexChange();
			}
			else if( m_PlayerInfos != null && m_PlayerInfos.Length > 0 )
			{
				m_SelectPlayerInfoIdx ++;
				m_SelectPlayerInfoIdx %= m_PlayerInfos.Length;

				yield return CharacterChange(m_SelectPlayerInfoIdx);
			}
		}

		// Reached on every path that passes the guard, including names that match no button.
		AcShopManager.Inst.IsClick = false;
	}

	void
	OnDestroy ()
	{
		// Ends the preview controller's work when this panel is destroyed.
		m_PreviewCtrl.PreviewEnd ();
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> goList = new List<GameObject> ();

		// Returns the parent objects of the two button labels, in set-button then character-button
		// order.
		goList.Add (m_AvatarChangeButtonLabel.transform.parent.gameObject);
		goList.Add (m_CharaChangeButtonLabel.transform.parent.gameObject);
		return goList;
	}
}
