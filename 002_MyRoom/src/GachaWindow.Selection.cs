/*
 * Handles a gacha bar being picked in the gacha window, using coroutines that switch the window
 * mode and then fill the detail panel. In lineup mode a pick only moves the highlight and
 * refreshes the item detail. Otherwise the gacha's category picks the target mode, and
 * WindowChange runs before anything else; picking the gacha that is already selected stops there.
 * A new pick moves the highlight, clears the selected item, scrolls once to the initial gacha if
 * needed, and then DetailUpdate fetches the detail info and sets the labels, icon and draw-count
 * buttons. The connect dialog that DetailUpdate creates is deleted on both of its exit paths.
 */
using System.Collections;
using UnityEngine;

public partial class GachaWindow : UiPanelControl
{
    // ガチャバー選択処理
    private IEnumerator SelectGachaBarCoroutine( GachaItemBar bar, bool isSetScroll )
    {
        // ラインナップ画面ではアイテム詳細のみ更新
        if( m_NowWindowMode == GachaWindow.WindowMode.LineUp )
        {
            ItemElement element = bar.Element;
            // A bar whose item is not in the item data has no detail to show and is not selected.
            if( element == null )
            {
                yield break;
            }
            // The detail is refreshed when nothing is selected yet, when the item number differs,
            // or when the same item comes from another product's bar; tapping the same bar again
            // with the same item does nothing.
            if( m_SelectElement == null
                || m_SelectElement.itemNo != element.itemNo
                || ( m_SelectGachaBar != null && bar.ProductID != m_SelectGachaBar.ProductID ) )
            {
                m_SelectElement = element;
                LineUpDetailUpdate( m_SelectElement, bar.PrizeData );
                // The old bar's highlight is cleared before the new bar takes it.
                if( m_SelectGachaBar != null )
                {
                    m_SelectGachaBar.ChangeColor( false );
                }
                m_SelectGachaBar = bar;
                bar.ChangeColor( true );
            }
            yield break;
        }

        GachaInfo info = bar._GachaInfo;
        // category_no is cast straight to the manager's category enum, so the numbers must match
        // that enum's values.
        m_SelectGachaCategory = (GachaWindowManager.GachaCategory)info.category_no;

        GachaWindow.WindowMode mode;
        // Avatar gachas stay in Preview if it is already open and otherwise go to AvatarTop; every
        // other category goes to GachaTop.
        if( m_SelectGachaCategory == GachaWindowManager.GachaCategory.Avatar )
        {
            if( m_NowWindowMode == GachaWindow.WindowMode.Preview )
            {
                mode = GachaWindow.WindowMode.Preview;
            }
            else
            {
                mode = GachaWindow.WindowMode.AvatarTop;
            }
        }
        else
        {
            mode = GachaWindow.WindowMode.GachaTop;
        }
        // The mode change finishes before the same-gacha check, so picking the current gacha again
        // from another mode still switches the window.
        yield return WindowChange( mode );

        // 同じガチャを選択した場合は何もしない
        if( m_SelectGachaInfo != null && info.gacha_id == m_SelectGachaInfo.gacha_id )
        {
            yield break;
        }

        if( m_SelectGachaBar != null )
        {
            m_SelectGachaBar.ChangeColor( false );
        }
        // Clearing the selected element means the next lineup pick always counts as a new item.
        m_SelectElement = null;
        m_SelectGachaInfo = info;
        m_SelectGachaBar = bar;
        bar.ChangeColor( true );

        // 初期選択ガチャの位置までスクロール
        if( isSetScroll && m_InitSelectGachaID.HasValue )
        {
            // The scroll happens at most once, because the initial ID is cleared after use; later
            // picks keep the user's scroll position.
            SetScrollPosition();
            m_InitSelectGachaID = null;
        }

        yield return DetailUpdate( m_SelectGachaInfo );
    }

    // ガチャ詳細更新処理
    private IEnumerator DetailUpdate( GachaInfo info )
    {
        CommonUtilBase.CreateConnectDialog();
        DescPanelInit();

        m_GachaDetailInfo = GachaWindowManager.inst._GachaDatas.GetGachaDetailInfo( info.gacha_id );
        // A missing detail closes the window: the dialog is removed and an OK message is shown.
        // When that message closes, None is reported and the window's GameObject is destroyed.
        if( m_GachaDetailInfo == null )
        {
            CommonUtilBase.DeleteConnectDialog();
            OkWindowExec.Create( ( bool res ) =>
            {
                m_Result.Invoke( GameConstants.WindowResult.None );
                Destroy( gameObject );
            }, StringTable.SystemUI38, StringTable.SystemUI1, true, false );
            yield break;
        }

        m_LineUpItemNameLabel.text = m_GachaDetailInfo.name;
        m_LineUpItemDetailLabel.text = m_GachaDetailInfo.explain1;

        // アイコン
        string iconName = string.Empty;
        if( m_GachaDetailInfo.category_no == 2 || m_GachaDetailInfo.category_no == 7 )
        {
            iconName = "";
        }
        else
        {
            iconName = "";
        }
        AtlasResources.inst.SetItemSpriteAtlas( m_LineUpItemIconTexture, iconName );
        // The frame reuses the atlas that was just set on the icon texture, so this line must run
        // after SetItemSpriteAtlas.
        m_LineUpItemFrameTexture.atlas = m_LineUpItemIconTexture.atlas;
        m_LineUpItemFrameTexture.spriteName = "";

        // 詳細ラベルが表示範囲に収まるかでスクロールの有無を切り替え
        if( m_NowWindowMode == GachaWindow.WindowMode.GachaTop )
        {
            // The rendered height is the label's relative size times its local y scale. If it fits
            // within the clip height minus a 10-unit margin, scrolling is turned off and the label
            // widens by SCROLL_BAR_SIZE to take the scrollbar's space.
            float labelHeight = m_LineUpItemDetailLabel.relativeSize.y * m_LineUpItemDetailLabel.transform.localScale.y;
            if( labelHeight <= DEFAULT_DETAIL_PANEL_CLIPRANGE.w - 10f )
            {
                m_LineUpDetailFrameSprite.GetComponent<Collider>().enabled = false;
                m_LineUpItemDetailScrollBarObj.SetActive( false );
                m_LineUpItemDetailLabel.lineWidth = DETAIL_LINE_WIDTH + SCROLL_BAR_SIZE;
            }
            else
            {
                m_LineUpDetailFrameSprite.GetComponent<Collider>().enabled = true;
                m_LineUpItemDetailScrollBarObj.SetActive( true );
                m_LineUpItemDetailLabel.lineWidth = DETAIL_LINE_WIDTH;
            }
        }

        // ガチャ回数ボタン
        for( int i = 0; i < m_GachaTarnButtonLabels.Length; i++ )
        {
            // Button i is shown only when gacha_set has an entry at i; for example, with two sets,
            // buttons 0 and 1 appear and any others are hidden.
            if( m_GachaDetailInfo.gacha_set.Length > i )
            {
                if( !m_GachaTarnButtonObjs[i].activeInHierarchy )
                {
                    m_GachaTarnButtonObjs[i].SetActive( true );
                }
                m_GachaTarnButtonLabels[i].text = string.Format( StringTable.GetStringTable( StringTable.TableData.GachaTurnButton ), m_GachaDetailInfo.gacha_set[i].stack, m_GachaDetailInfo.gacha_set[i].price );
                if( m_GachaDetailInfo.gacha_set[i].is_purchase_available )
                {
                    m_GachaTarnButtonObjs[i].GetComponent<Collider>().enabled = true;
                    m_GachaTarnButtonBacks[i].color = Color.white;
                    if( i == 0 )
                    {
                        // Only the first available button uses the gradation color. An unavailable
                        // button dims both its back and its label and turns off its collider.
                        m_GachaTarnButtonLabels[i].color = GRADATION_COLOR;
                    }
                    else
                    {
                        m_GachaTarnButtonLabels[i].color = Color.white;
                    }
                }
                else
                {
                    m_GachaTarnButtonObjs[i].GetComponent<Collider>().enabled = false;
                    m_GachaTarnButtonBacks[i].color = OFF_BUTTON_COLOR;
                    m_GachaTarnButtonLabels[i].color = OFF_BUTTON_COLOR;
                }

                // チケットで引くボタン
                if( i == 1 )
                {
                    // The second set also drives the ticket button, which copies the second
                    // button's collider state and colors, so it must come after them. The second
                    // button's label text is replaced with the ticket format.
                    m_UseTicketButtonObj.SetActive( true );
                    m_GachaTarnButtonLabels[i].text = string.Format( StringTable.GetStringTable( StringTable.TableData.GachaTicketTurnButton ), m_GachaDetailInfo.gacha_set[i].stack, m_GachaDetailInfo.gacha_set[i].price );
                    m_UseTicketButtonLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.GachaUseTicketButton ), m_GachaDetailInfo.gacha_set[i].stack, m_GachaDetailInfo.gacha_set[i].price );
                    m_UseTicketButtonObj.GetComponent<Collider>().enabled = m_GachaTarnButtonObjs[i].GetComponent<Collider>().enabled;
                    m_UseTicketButtonBack.color = m_GachaTarnButtonBacks[i].color;
                    m_UseTicketButtonLabel.color = m_GachaTarnButtonLabels[i].color;
                }
            }
            else
            {
                m_GachaTarnButtonObjs[i].SetActive( false );
                m_UseTicketButtonObj.SetActive( false );
            }
        }

        if( m_NowWindowMode == GachaWindow.WindowMode.GachaTop )
        {
            // GachaTop downloads the image for gacha_icon_id2 and Preview refreshes the preview.
            // Other modes load nothing more before the dialog is removed.
            yield return ResetGachaImgDownload( m_GachaDetailInfo.gacha_icon_id2 );
        }
        else if( m_NowWindowMode == GachaWindow.WindowMode.Preview )
        {
            yield return PreviewWindowUpdate();
        }

        CommonUtilBase.DeleteConnectDialog();
    }
}
