/*
 * Loads the gacha window's starting state. Init resets the scroll list, starts the balance fetch
 * without waiting, loads the player's characters (or a default avatar when logged out), removes
 * the sex and character buttons when the setting is off, and fits the preview camera to the detail
 * frame. GetCoinTask fills the coin and ticket labels and closes the window on failure.
 * GetGachaDetailInfo fetches prizes if none are held, builds one bar per prize, then waits for
 * every bar to report before sizing the scroll bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public partial class GachaWindow : UiPanelControl {

	public IEnumerator Init() {
		m_ScrollBarPanel.ScrollReset();

		// Started without waiting, so the balances load alongside the rest of the setup; the
		// line-up list loads when that view is opened.
		StartCoroutine( GetCoinTask() );

		// Character data is loaded only when none is held yet.
		if( (m_PlayerInfo==null) || (m_PlayerInfo.Length==0) ) {
			if( NetManager.inst.isLogin ) {
				yield return StartCoroutine( SetPlayerData() );
				// The first character is shown, which needs SetPlayerData to have left at least
				// one entry.
				m_PlayerInfoNo = 0;
				m_PreviewControl.BaseAvatar = GetAvatarDisplayFromCharacterInfo( m_PlayerInfo[m_PlayerInfoNo].info );
				m_CharaChangeButtonLabel.text = m_PlayerInfo[m_PlayerInfoNo].info.CharaName;
			}
			else {
				m_AvaDisplay = CreateDefaultAvatar( (int)m_SelectSex );
			}
		}

		yield return null;


		if( !TorrelixSetting.Instance.MentenansExist ) {
			DestroyImmediate( m_SexChangeButtonObj );
			DestroyImmediate( m_CharaChangeButtonObj );
		}

		CommonUtilBase.SetActiveRecursively( m_PreviewModeObj, false );


		InfoUpdate();

		 {
			// Converts centre-origin UI units to 0–1 viewport fractions with a 5-unit inset on
			// each side; e.g. root width 960, frame x 100, scale 200: x=300,
			// left=(300-100+5+480)/960≈0.714, width=190/960≈0.198.
			float x = m_DetailFrameSprite.transform.localPosition.x + m_DetailFrameSprite.transform.localScale.x;

			float left = (x-m_DetailFrameSprite.transform.localScale.x/2f+5f+GameSystemBase.UIRootWidth/2f)/GameSystemBase.UIRootWidth;
			float width = (m_DetailFrameSprite.transform.localScale.x-10f)/GameSystemBase.UIRootWidth;

			// 'height' is the frame's upper edge as a viewport fraction and 'top' its lower edge,
			// so the rect starts at 'top' and spans their difference.
			float  height   = (m_DetailFrameSprite.transform.localPosition.y+m_DetailFrameSprite.transform.localScale.y*0.5f)/GameSystemBase.UIRootHeight+0.5f;
			float  top      = height - m_DetailFrameSprite.transform.localScale.y/GameSystemBase.UIRootHeight;

			m_PreviewCam.rect = new Rect( left, top, width, height - top );
		}

		m_PreviewControl.transform.parent = m_PreviewModeObj.transform;
		m_PreviewControl.ResetPreviewCamera();
		m_PreviewControl.ResetModelTransform();

		if ( TorrelixSetting.Instance.MentenansExist ) {
			m_PreviewControl.BaseAvatar           = m_AvaDisplay;
			m_PreviewControl.LightsActive         = true;
		}

		yield return null;
	}

	IEnumerator GetCoinTask() {
		bool res = false;
		CommonUtilBase.CreateConnectDialog();

		// 'res' keeps false unless the callback reports success.
		yield return GachaWindowManager.GetCoinInfo( new System.Action<int, int, bool>(delegate( int coin, int point, bool result ) {
					m_NowCoinNum        = coin;
					m_NowGachaPoint     = point;

					m_CoinLabel.text            = string.Format( StringTable.GetStringTable( StringTable.TableData.YourCoin2 ), m_NowCoinNum );
					m_TicketLabel.text          = string.Format( StringTable.GetStringTable( StringTable.TableData.YourTicket2 ), m_NowGachaPoint );

					res = result;
		}), this );

		CommonUtilBase.DeleteConnectDialog();

		// On failure, closing the dialog reports OK to the caller and destroys the window.
		if( res==false ) {
			OkWindowExec.Create( delegate( bool res2 ) {
					m_Result.Invoke( GameConstants.WindowResult.OK );
					Destroy( gameObject );
			}, StringTable.SystemUI38, StringTable.SystemUI1, true, false );
		}
	}


	IEnumerator GetGachaDetailInfo() {
		CommonUtilBase.CreateConnectDialog();

		DeleteBar();

		m_ScrollBarPanel.ScrollReset();

		// Counts prizes whose bar failed to create or whose detail callback has run; e.g. 3 prizes
		// with one failed bar gives one count at once and two from callbacks.
		var end_count = 0;

		if( (m_GachaDetailInfo.gacha_prize==null)||(m_GachaDetailInfo.gacha_prize.Count<=0) ) {
			bool isResult = true;

			yield return GachaGetPrize( new System.Action<bool>(delegate( bool res ) {
						isResult = res;
			}) );

			if( !isResult ) {
				OkWindowExec.Create( delegate( bool res2 ) {
						m_Result.Invoke( GameConstants.WindowResult.OK );
						Destroy( gameObject );
				}, StringTable.SystemUI38, StringTable.SystemUI1, true, false );
				// Removed here because the yield break skips the removal at the end.
				CommonUtilBase.DeleteConnectDialog();
				yield break;
			}

			GachaWindowManager.inst.SaveGachaData();
		}

		foreach( var prize in m_GachaDetailInfo.gacha_prize ) {
			GameObject   obj    = CommonApiBase.CreateUi( m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab.gameObject, true );
			if( obj==null ) {
				end_count   = end_count + 1;
				continue;
			}

			UIDragPanelContents drag_child = obj.AddComponent<UIDragPanelContents>();
			drag_child.draggablePanel = m_ScrollBarPanel.draggablePanel;

			m_ScrollBarPanel.AddBar( obj );

			GachaItemBar bar        = obj.GetComponent<GachaItemBar>();
			bar.ProductID           = prize.product_id; 
			bar.PrizeData           = prize;

			m_BarList.Add( bar );

			// The first bar is selected when nothing is selected; otherwise only the list's first
			// bar is selected again.
			if( m_SelectElement==null ) {
				SelectExec( bar );
			}
			else {
				if( bar==m_BarList[0] ) {
					SelectExec( bar );
				}
			}

			obj.transform.SetLocalPosZ( 0.0f );

			ItemElement     iElement    = GlobalResources.GLOBAL_RESOURCES.itemData.find( prize.game_id );
			if( iElement!=null )
				bar.Element = iElement;

			bar.Name    = prize.product_name;

			GetShopItemDetailInfo( new System.Action<ShopItemDetail>(delegate( ShopItemDetail detail ) {
					end_count   = end_count + 1;
			}), bar, prize.product_id ) ;
		}

		m_ScrollBarPanel.BarRoot.Reposition();

		// Polls once per frame until the count reaches the prize count, so one missing callback
		// keeps this loop and the connect dialog waiting.
		while ( true ) {
			if( end_count>= m_GachaDetailInfo.gacha_prize.Count ) {
				SetScrollBar( m_GachaDetailInfo.gacha_prize.Count );
				break;
			}

			yield return null;
		}

		CommonUtilBase.DeleteConnectDialog();
	}

}
