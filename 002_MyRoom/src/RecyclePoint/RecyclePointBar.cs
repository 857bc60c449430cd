/*
 * A single row in the recycle point shop list. SetProductInfo fills the row from one shop element:
 * it stores the element, shows the point cost, turns on the sale mark, shows a countdown for
 * limited-time items, and shows the item's name and icon, which it looks up by item ID. The
 * display-mode overrides build on the base bar's modes and only change the colours and visibility
 * of this row's own labels. UpdateLimitedLabel and the accessors read the stored element, so
 * SetProductInfo must run first.
 */
using System;

using UnityEngine;

namespace RecyclePoint {
	/// <summary>
	/// リサイクルポイントショップリスト用のバークラス
	/// </summary>
	public class RecyclePointBar : ItemBarBase {
		//リサイクルポイントの現在数
		[SerializeField]
		UILabel recyclePointLabel;
		//セール中かどうかを表すスプライト
		[SerializeField]
		GameObject saleSprite;
		//限定かどうかを表すスプライト
		[SerializeField]
		UILabel limitedTimeLabel;
		// ドレス交換不可だった時の表示ラベル
		[SerializeField]
		UILabel disableSelectLabel;
		//リサイクルショップのデータ
		private RecycleShopElement shopElement = null;
		//ItemIDから取得したパッケージ、レアリティの情報
		private ItemElement itemElement;

		//必要なリサイクルポイントの数を返す
		public int needPoint {
			get {
				// Returns 0 while no shop element has been stored yet.
				return shopElement != null ? shopElement.needPoint : 0;
			}
		}
		
		//スクロール非表示の数値がもらっているため、ここで取得している
		public int itemID {
			get {
				return shopElement != null ? shopElement.itemID : 0;
			}
		}
		
		public RecycleShopElement ShopElement {
			get {
				return shopElement != null ? shopElement : null;
			}
		}
		
		// リサイクルで使用できないアイテムの場合行われている詳細IFからアクセスされる
		// そしてそこからキットアイコンPressのリスナーに利用されている
		public ItemElement item {
			get {
				return (itemElement != null) ? itemElement : null;
			}
		}
		
		//リサイクルポイントを更新
		#region 公開処理
		public void SetRecyclePoint(int recyclePoint) {
			//リサイクルポイントラベル
			recyclePointLabel.text = String.Format(Module.gxn<string>(276408026u), recyclePoint) + Module.gxn<string>(1508547296u) + StringTable.GetStringTable(StringTable.TableData.CMSTR5506);
		}

		/// <summary>
		/// Cyan marks a rejection reason. ChangeNormal hides the label again, but only when it has
		/// text.
		/// </summary>
		public void SetDisableSelectReason(string reason) {
			disableSelectLabel.text = reason;
			disableSelectLabel.color = Color.cyan;
			disableSelectLabel.enabled = true;
		}
		#endregion
		
		#region オーバーライド
		//表示切替時の非表示モードにするメソッド
		public override void ChangeDark() {
			base.ChangeDark();
			recyclePointLabel.color = Color.gray;
			limitedTimeLabel.color = Color.gray;
		}
		
		//表示切替時の表示モードにするメソッド
		public override void ChangeNormal() {
			base.ChangeNormal();
			if (!string.IsNullOrEmpty(disableSelectLabel.text))
			{
				disableSelectLabel.enabled = false;
			}
			recyclePointLabel.color = Color.white;
			limitedTimeLabel.color = Color.white;
		}
		
		//アイテムがある場合の表示モード
		public override void NormalMode() {
			base.NormalMode();
			recyclePointLabel.enabled = true;
			m_NameLabel.enabled = true;
			itemIcon.SetIconEnable(true);
			// NormalMode can only switch the limited label on, never off. If there is no element
			// or the item is not limited, the label keeps its earlier state.
			if (shopElement == null) {
				return;
			}//リサイクルショップ用
			if (!shopElement.isLimitedTime) {
				return;
			}//限定品
			limitedTimeLabel.enabled = true;
		}
		
		//アイテムがない場合の表示モード
		public override void NoItemMode() {
			base.NoItemMode();
			m_NameLabel.enabled = false;	// 引き継いでいた設定を戻しておく
			// A reason already set by SetDisableSelectReason is kept, and the CMSTR344 text is
			// used only when none was set. The white colour below replaces the cyan in either
			// case.
			if (string.IsNullOrEmpty(disableSelectLabel.text)){
				disableSelectLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR344);
			}
			disableSelectLabel.color = Color.white;
			disableSelectLabel.enabled = true;
			
			itemIcon.SetIconEnable(false);
			recyclePointLabel.enabled = false;
			limitedTimeLabel.enabled = false;
			SetEnableSaleLabel(false);  // 個数制限時にセールマークが消えていないケースへの対応
		}
		
		//アイテムの個数差し込み用のメソッド
		public void SetItemCount(int itemCount) {
			// Updates both the stored item info and the visible count, so the two stay in step.
			m_ItemInfo.itemCount = itemCount;
			ItemCountLabel.text = itemCount.ToString();
		}
		
		//セールかどうか
		public void SetEnableSaleLabel(bool isSale) {
			// Turns the whole sale sprite object tree on or off.
			CommonUtilBase.SetActiveRecursively(saleSprite, isSale);
		}
		
		//バーの情報を差込
		public void SetProductInfo(ref RecycleShopElement element, int possessionPoint, ref DateTime nowTime) {
			// Reset runs before any field is written, so it cannot undo the values set below.
			Reset();
			shopElement = element;
			SetRecyclePoint(element.needPoint);
			
			// The cost turns red only when the player has fewer points than needed. Example:
			// needPoint 500 with possessionPoint 300 gives red, and 300 with 300 gives white.
			recyclePointLabel.color = element.needPoint > possessionPoint ? Color.red : Color.white;
			SetEnableSaleLabel(element.isSale);
			if (element.isLimitedTime) {
				//限定なので、カウントダウン日付を表示する
				SetLimitedTimeLabel(ref nowTime, ref element.endDateTime);
			} else {
				limitedTimeLabel.enabled = false;
			}
			// The looked-up item supplies the name, the icon, the common parts info and the slot
			// icon below.
			ItemElement _item = GlobalResources.GLOBAL_RESOURCES.itemData.find(element.itemID);
			itemElement = _item;
			
			m_NameLabel.text = _item.jpName;
			m_ParamLabel.enabled = false;
			itemIcon.SetItemInfo(_item);
			CommonParts.SetInfo(_item, false);
			if (_item.isEquipUniqueInfo) {
				// The count is hidden for items flagged isEquipUniqueInfo.
				m_ItemCount.enabled = false;
			}

			CommonParts.SetSlotIcon(_item.slot_cap, 0);
			itemIcon.SetIconEnable(true);
		}
		//カウントダウンのセット
		private void SetLimitedTimeLabel(ref DateTime nowTime, ref DateTime limitedTime) {
			limitedTimeLabel.enabled = true;
			// Days, Hours and Minutes are the parts of the span, not totals, so only the largest
			// non-zero unit is shown. Example: 1 day 5 h shows 1 day, 0 d 3 h 20 m shows 3 hours,
			// and 0 h 45 m shows 45 minutes. Under a minute, or a time already past (every part ≤
			// 0), shows the CMSTR5532 text.
			TimeSpan difference = limitedTime - nowTime;
			//日数が0以下ならば詳細な時間を表示する
			if (difference.Days <= 0) {
				//時間が0以下ならば分までの情報を表示する
				if (difference.Hours <= 0) {
					if (difference.Minutes <= 0) {
						//分もゼロならば間もなく終了情報を表示する
						limitedTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR5532);
						return;
					}
					limitedTimeLabel.text = String.Format(StringTable.GetStringTable(StringTable.TableData.CMSTR5531), difference.Minutes);
					return;
				}
				limitedTimeLabel.text = String.Format(StringTable.GetStringTable(StringTable.TableData.CMSTR5530), difference.Hours);
				return;
			}
			limitedTimeLabel.text = String.Format(StringTable.GetStringTable(StringTable.TableData.CMSTR5529), difference.Days);
		}

		public void UpdateLimitedLabel(DateTime nowTime) {
			// Reads the stored element's end time, so SetProductInfo must have run. It always
			// turns the label on, whatever isLimitedTime is.
			SetLimitedTimeLabel (ref nowTime, ref shopElement.endDateTime);
		}
		
		#endregion
	};	// class RecyclePointBar
} //namespace RecyclePoint
