/*
 * A furniture list window for furniture that can be made, built from the pulldown equip-list UI
 * prefab. Awake swaps the back button's window change for a plain action and sets the title and
 * back texts. SetBackButtonAction supplies that action's callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GuildRoom
{
	/// <summary>　作成可能な家具のリスト　</summary>
	public class MadePossibleFurnitureListWindow : FurnitureListWindow
	{
		public MadePossibleFurnitureListWindow() : base()
		{
		}

		public static MadePossibleFurnitureListWindow Create()
		{
			// GetComponent returns null if the created prefab lacks this component.
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "list_pulldown_window_equip", false).GetComponent<MadePossibleFurnitureListWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			DestroyImmediate(back_button.GetComponent<ChangeWindowComponent>());
			back_button.AddComponent<ActionCommandComponent>();

			left_title_label_text = StringTable.GetStringTable(StringTable.TableData.equip_list_label_normal);
			back_button_label_text = StringTable.GetStringTable(StringTable.TableData.soldout_layout_back);
		}

		protected override void Start()
		{
			base.Start();

			// Pulldownメニューが持つ問題のため後から表示位置を少し下方へ下げる.
			pull_down.ExecuteCallBack();
			// Runs after the base Start and the pulldown callback and sets the window's local Z to
			// -20.
			transform.SetLocalPosZ(-20f);
		}

		public void SetBackButtonAction(System.Action act)
		{
			// Must be called after Awake, which adds the ActionCommandComponent fetched here.
			back_button.GetComponent<ActionCommandComponent>().action = act;
		}
	}
}
