/*
 * A confirmation dialog for converting items into recycle points. Create builds the dialog from
 * its prefab and stores the result callback. It then fills a text list of the items from three
 * sources (bag, warehouse, avatar garage) and shows their total point value. OK, Cancel and the
 * back key each call the callback once, with true for OK and false otherwise, and then destroy the
 * dialog. The isClickTask flag makes sure only the first of these inputs is acted on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RecyclePoint {
	public class RecyclePointConfirmConvertItemMenu : UiPanelControl {
		[SerializeField]
		private UILabel titleLabel;
		[SerializeField]
		private UILabel convertRecyclePointTextLabel;
		[SerializeField]
		private UILabel convertRecyclePointUnitTextLabel;
		[SerializeField]
		private UILabel convertRecyclePointNumLLabel;
		[SerializeField]
		private UILabel okButtonLabel;
		[SerializeField]
		private UILabel cancelButtonLabel;
		[SerializeField]
		private UILabel comfirmTextLabel;
		[SerializeField]
		private GameObject okButton;
		[SerializeField]
		private GameObject cancelButton;
		[SerializeField]
		private ItemDescPanel convertItemPanel;
		/// <summary>
		/// Set by the first click or back key and never cleared. Any later input is ignored until
		/// the dialog is destroyed.
		/// </summary>
		private bool isClickTask;
		private Action<bool> result;
		private UIFocusableComponent focus;

		public static GameObject Create(Action<bool> res
			, List<InventoryListResponsePacket.Bag> convertBagList
			, List<InventoryListResponsePacket.Bag> convertWarehouseList
			, List<InventoryListResponsePacket.Bag> convertAvatarGarageList
			) {
			GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PointSystem/PSPointRecycle");

			var script = obj.GetComponent<RecyclePointConfirmConvertItemMenu>();
			// A null callback is replaced with an empty delegate, so ClickOK and ClickCancel can
			// call result without a null check.
			script.result = res ?? delegate (bool response) {};
			script.SetConfirmItem(convertBagList, convertWarehouseList, convertAvatarGarageList);
			return obj;
		}

		/// <summary>
		/// 確認用アイテムの設定
		/// </summary>
		public void SetConfirmItem(List<InventoryListResponsePacket.Bag> confirmBagList, List<InventoryListResponsePacket.Bag> confirmWarehouseList, List<InventoryListResponsePacket.Bag> confirmAvatarGarageList) {
			string itemInfoText = string.Empty;
			// The total is recyclePoint × itemCount added up over all three lists. Example: an
			// item worth 20 with count 3 gives 60, and adding one worth 10 with count 2 makes 80.
			int needItemSum = 0;
			for (int i=0; i<confirmBagList.Count; ++i){
				ItemElement item = confirmBagList[i].itemElement;
				// Each entry adds a line made from the item name and count. Each list uses its own
				// format string from Module.
				itemInfoText += String.Format(Module.gxl<string>(687847200u), item.jpName, confirmBagList[i].itemCount);
				needItemSum += item.recyclePoint * confirmBagList[i].itemCount;
			}
			for(int i=0; i<confirmWarehouseList.Count; ++i) {
				InventoryListResponsePacket.Bag bag = confirmWarehouseList[i];
				ItemElement item = bag.itemElement;
				itemInfoText += String.Format(Module.gxp<string>(1474595470u), item.jpName, confirmWarehouseList[i].itemCount);
				needItemSum += item.recyclePoint * confirmWarehouseList[i].itemCount;
			}
			for(int i=0; i < confirmAvatarGarageList.Count; ++i) {
				InventoryListResponsePacket.Bag bag = confirmAvatarGarageList[i];
				ItemElement item = bag.itemElement;
				itemInfoText += String.Format(Module.gxm<string>(4006968111u), item.jpName, confirmAvatarGarageList[i].itemCount);
				needItemSum += item.recyclePoint * confirmAvatarGarageList[i].itemCount;
			}
			convertRecyclePointNumLLabel.text = String.Format(Module.gxm<string>(3494539408u), needItemSum);
			convertItemPanel.DescText = itemInfoText;
			// The scroll is reset after the text is replaced, so the new list is shown from its
			// start.
			convertItemPanel.ScrollReset();
		}

		// Use this for initialization
		protected override void Awake () {
			base.Awake();
			SetText();
			SetFocus();
		}

		private void SetText() {
			titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR5508);
			convertRecyclePointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR5504);
			convertRecyclePointUnitTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR5506);
			okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR10);
			cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR2);
			comfirmTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CMSTR5535);
		}
		
		/// <summary>
		/// システムからの通知とかできるように入れているだけ
		/// </summary>
		public override void OnChildClick(GameObject component) {
			if(isClickTask) {
				return;
			}

			isClickTask = true;
			ClickTask(component);
		}
		
		/// <summary>
		/// ボタンのタスク
		/// </summary>
		private void ClickTask(GameObject button) {
			// Buttons are told apart by GameObject name, so these strings must match the names in
			// the prefab.
			string task = button.name;
			if (task != null) {
				if (task == "Btn_ok") {
					ClickOK();
				} else if (task == "Btn_cancel") {
					ClickCancel();
				}
			}
		}
		
		/// <summary>
		/// バックボタンのタスク
		/// </summary>
		public override void OnBackKey() {
			if(isClickTask) {
				return;
			}
			isClickTask = true;
			
			//バックキーを押した時はキャンセルボタンを押したことにする
			ClickCancel();
		}
		
		/// <summary>
		/// 確定ボタン
		/// </summary>
		private void ClickOK() {
			// The caller's callback runs before the dialog is destroyed, so it still sees the
			// dialog's object.
			result(true);
			Destroy(gameObject);
		}
		
		/// <summary>
		/// キャンセルボタン
		/// </summary>
		private void ClickCancel() {
			result(false);
			Destroy(gameObject);
		}
		
		
		/// <summary>
		/// フォーカスの設定
		/// </summary>
		private void SetFocus() {
			// Focus covers only the OK and Cancel buttons, in that order.
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		}
		
		// フォーカスのリストを作成して返す
		private List<GameObject> GetFocusObjList() {
			List<GameObject> list = new List<GameObject>();
			list.Add(okButton);
			list.Add(cancelButton);
			return list;
		}
	}; // class RecyclePointConfirmConvertItemMenu
}  // namespace RecyclePoint
