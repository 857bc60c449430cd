/*
 * Runs the guild room mining UI as a numbered step machine: CreateWindow takes a step number,
 * builds a window or dialog from the managers on the assigned UIClient, and gives it a callback
 * that calls CreateWindow again with the next step. The results report runs 1 → 2 → 3 → 4, or 1 →
 * 5, and steps 6 to 12 cover choosing, buying and using a shortening item and handling the server
 * result. The client setter has to be called before any step that reads it. Two bar components
 * fill NGUI labels for a log entry and for a guild applicant row, and the applicant bar forwards
 * clicks to a receiver given in SetInfo.
 */
using UnityEngine;

namespace GuildRoomMining
{
	public class WindowFactory : MonoBehaviour, IWindowFactory
	{
		/// <summary>
		/// ウィンドウタイプ (CreateWindow の番号).
		/// </summary>
		public enum WindowType
		{
			/// <summary>採掘一覧ウィンドウ.</summary>
			root = 0,
			/// <summary>回収アイテム選択ウィンドウ.</summary>
			seed_select = 1,
		}

		/// <summary>
		/// Read by steps 0 to 10, so the client setter must run before CreateWindow is first
		/// called.
		/// </summary>
		private UIClient m_client;
		/// <summary>
		/// Prefab path for the material list dialogs in steps 2 and 3, resolved once when the type
		/// is initialised.
		/// </summary>
		private static readonly string kItemListResourcePath	= Module.gxn<string>(4093178212u);

		public UIClient client { set { m_client = value ; } }

		/// <summary>
		/// Steps 2 to 12 are internal continuations reached only through callbacks, and any number
		/// outside 0 to 12 matches no case and does nothing.
		/// </summary>
		public void CreateWindow(int window_type)
		{
			switch (window_type)
			{
				case 0:
				{
					var window = ObjectGet(ObjectGet(this), GameConstants.UI_ROOT_PATH, MiningWindow.kResourcePath, false).GetComponent<MiningWindow>();
					window.SetWindowFactory(this);
					window.SetSelectFrameManager(m_client.select_frame_manager);
					window.SetMiningManager(m_client.mining_manager);
					// The status kind is cast to the farm kind enum so the window can pick its
					// help book entry.
					window.SetHelpBookElement((GuildRoomFarmKind)m_client.status_manager.kind);
					window.SetSituations(m_client.text_manager.action_name, m_client.frame_manager.situations);
					window.title_text = m_client.text_manager.mightiness_info;
					break;
				}

				case 1:
				{
					var harvest_manager = m_client.mining_manager;
					// Any accepted item, success or failure opens the report chain at step 2; with
					// all three empty, step 5 asks to clear everything instead.
					if (harvest_manager.accept_items.Length > 0 || harvest_manager.success_guild_room_materials.Length > 0 || harvest_manager.failure_guild_room_materials.Length > 0)
					{
						CreateWindow(2);
					}
					else
					{
						CreateWindow(5);
					}
					break;
				}

				case 2:
				{
					// With no successful materials the success dialog is skipped and the chain
					// goes straight to the failure report.
					if (m_client.mining_manager.success_guild_room_materials.Length <= 0)
					{
						CreateWindow(3);
						break;
					}
					var message = string.Empty;
					var success_materials = m_client.mining_manager.success_guild_room_materials;
					// Each entry appends its formatted list line plus the separator string to
					// message; materials whose id is not found in the item data are skipped
					// without a line.
					for (int i = 0; i < success_materials.Length; ++i)
					{
						var success_material = success_materials[i];
						var item_element = ApiGet(GlobalResources.GLOBAL_RESOURCES.itemData, success_material.item_id);
						if (item_element != null)
						{
							message = ParameterTxtGet(message, ParameterTxtGet(GetParameter(StringTable.TableData.GUILD_ROOM_ALLOCATED_MATERIAL_LIST), ((ItemElementBase)item_element).jpName, success_material.amount), Module.gxl<string>(636078490u));
						}
					}
					// Closing this dialog always continues to step 3, so failures are reported
					// after successes.
					OKWindowWithMultiMessage.Create(() => { CreateWindow(3); }, kItemListResourcePath, ClientObjectGet(m_client), m_client.text_manager.action_name, new string[]{
						m_client.text_manager.guild_room_material_get_message,
						message
					}, GetParameter(StringTable.TableData.OK));
					break;
				}

				case 3:
				{
					if (m_client.mining_manager.failure_guild_room_materials.Length > 0)
					{
						var failure_materials = m_client.mining_manager.failure_guild_room_materials;
						var message = string.Empty;
						for (int j = 0; j < failure_materials.Length; ++j)
						{
							var failure_material = failure_materials[j];
							var item_element = ApiGet(GlobalResources.GLOBAL_RESOURCES.itemData, failure_material.item_id);
							if (item_element != null)
							{
								message = ParameterTxtGet(message, ParameterTxtGet(GetParameter(StringTable.TableData.GUILD_ROOM_ALLOCATED_MATERIAL_LIST), ((ItemElementBase)item_element).jpName, failure_material.amount), Module.gxl<string>(636078490u));
							}
						}
						// The OK callback moves on to step 4 whether or not the player agrees, so
						// item selection follows the failure report.
						OKWindowWithMultiMessage.Create(() => { CreateWindow(4); }, kItemListResourcePath, ClientObjectGet(m_client), GetParameter(StringTable.TableData.DAILY_AVOID_GUILD_ROOM_MATERIAL_SHORTAGE), new string[]{ GetParameter(StringTable.TableData.DO_YOU_WANT_TO_USE_DAILY_GUILD_ROOM_MATERIAL_SHORTAGE), message },
						GetParameter(StringTable.TableData.OK));
					}
					else
					{
						CreateWindow(4);
					}
					break;
				}

				case 4:
				{
					// Nothing left to collect: all mining data is destroyed and the overview
					// reopens only once that finishes.
					if (m_client.mining_manager.accept_items.Length <= 0)
					{
						m_client.mining_manager.AllDestroy(() => {
							CreateWindow(0);
						});
						break;
					}
					// The bag window and the item select window are created as a pair and linked
					// to each other, and both share the mining manager as their harvest manager.
					var harvest_item_select_bag_window = ObjectGet(ClientObjectGet(m_client), GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectBagWindow.kResourcePath, false).GetComponent<GuildRoomField.HarvestItemSelectBagWindow>();
					harvest_item_select_bag_window.factory = this;
					harvest_item_select_bag_window.mightiness_name = m_client.text_manager.action_name;
					harvest_item_select_bag_window.close_message = GetParameter(StringTable.TableData.HARVEST_CLOSE_MESSAGE);
					var harvest_window = ObjectGet(ClientObjectGet(m_client), GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectWindow.kResourcePath, false).GetComponent<GuildRoomField.HarvestItemSelectWindow>();
					harvest_item_select_bag_window.harvest_item_select_window = harvest_window;
					harvest_item_select_bag_window.harvest_manager = m_client.mining_manager;
					harvest_window.harvest_item_select_bag_window = harvest_item_select_bag_window;
					harvest_window.harvest_manager = m_client.mining_manager;
					// Focus goes to the bag window, which is the one that drives this pair.
					harvest_item_select_bag_window.SetFocus();
					break;
				}

				case 5:
				{
					OKWindowWithMultiMessage.Create(() =>
					{
						// Step 0 is reopened only inside the AllDestroy completion callback, so
						// the overview sees the cleared state.
						m_client.mining_manager.AllDestroy(() => {
							CreateWindow(0);
						});
					}, m_client.text_manager.action_name, GetParameter(StringTable.TableData.DO_YOU_WANT_DELETE_ALL_NEWS));
					break;
				}

				case 6:
				{
					var window = ObjectGet(ObjectGet(this), GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemWindow.kResourcePath, false).GetComponent<GuildRoomField.ShorteningItemWindow>();
					window.bar_name_text = GetParameter(StringTable.TableData.REMODELING_BAR_CLOSED);
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					// The item data arrives asynchronously; if the window was closed before the
					// reply, Unity's destroyed-object equality makes it null and the reply is
					// ignored.
					m_client.shortening_item_manager.Update(() => {
						if (window == null)
						{
							return;
						}
						var shortening_item = m_client.shortening_item_manager.item;
						// The selection is copied into the shared select manager because steps 7
						// to 10 read the item id and amounts from there, not from this window.
						m_client.select_shortening_item_manager.item_id = shortening_item.item_id;
						m_client.select_shortening_item_manager.uid_bag =  shortening_item.uid_bag;
						m_client.select_shortening_item_manager.uid_garage =  shortening_item.uid_garage;
						m_client.select_shortening_item_manager.amount_bag =  shortening_item.amount_bag;
						m_client.select_shortening_item_manager.amount_garage =  shortening_item.amount_garage;
						window.SetShorteningItem(shortening_item.item_id);
						window.SetPossessionAmount(shortening_item.amount);
						window.callback = (result) =>
						{
							if (result)
							{
								m_client.select_shortening_item_manager.use_amount = window.use_amount;
								// For example, owning 2 items and choosing to use 3 goes to the
								// shop (9); owning 3 goes straight to shortening (10). Cancelling
								// returns to the overview.
								if (shortening_item.amount >= window.use_amount)
								{
									CreateWindow(10);
								}
								else
									CreateWindow(9);
							}
							else
								CreateWindow(0);
						};
					});
					break;
				}

				case 7:
				{
					// Confirmation for using an owned item: confirming runs the shortening request
					// (10), and backing out returns to item choice (6).
					var window = ObjectGet(ObjectGet(this), GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemUseWindow.kResourcePath, false).GetComponent<GuildRoomField.ShorteningItemUseWindow>();
					window.bar_name_text = GetParameter(StringTable.TableData.REMODELING_BAR_CLOSED);
					window.SetShorteningItem(m_client.select_shortening_item_manager.item_id);
					window.use_button_text = GetParameter(StringTable.TableData.REMODELING_BUTTON);
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					window.callback = (result) =>
					{
						if (result)
						{
							CreateWindow(10);
						}
						else
						{
							CreateWindow(6);
						}
					};
					break;
				}

				case 8:
				{
					// Same window as step 7 but with a purchase button, so confirming opens the
					// shop (9) instead of using the item.
					var window = ObjectGet(ObjectGet(this), GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemUseWindow.kResourcePath, false).GetComponent<GuildRoomField.ShorteningItemUseWindow>();
					window.bar_name_text = GetParameter(StringTable.TableData.REMODELING_BAR_CLOSED);
					window.SetShorteningItem(m_client.select_shortening_item_manager.item_id);
					window.use_button_text = GetParameter(StringTable.TableData.SHORTENING_ITEM_PURCHASE_BUTTON);
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					window.callback = (result) =>
					{
						if (result)
						{
							CreateWindow(9);
						}
						else
						{
							CreateWindow(6);
						}
					};
					break;
				}

				case 9:
				{
					// The shop opens on the recommended category for the selected item, and
					// whatever its result, the client's GameObject is destroyed, closing the
					// mining UI.
					AcShopManager.Create((GameConstants.WindowResult res) =>
					{
						ObjectDestroy(ClientObjectGet(m_client));
					}, AcShopTopWindow.AcShopCategory.RECOMMEND_ID, m_client.select_shortening_item_manager.item_id);
					break;
				}

				case 10:
				{
					// The shorten manager sends the request with the use amount stored in step 6
					// and reports a server result code.
					m_client.shorten_manager.Shorten((shorten_result) => {
						// The default of 12 means any result other than Success or
						// GAMEAPIRESULT_TOO_LOW_COSTITEM shows the generic failure dialog. Success reopens
						// the overview (0), and GAMEAPIRESULT_TOO_LOW_COSTITEM goes to 11.
						int fl = 12;
						if (shorten_result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							fl = 0;
						}
						else if (shorten_result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_COSTITEM)
							fl = 11;

						CreateWindow(fl);
					});
					break;
				}

				case 11:
				{
					// Shown when the server reports too few cost items; OK returns to item choice
					// so the player can pick again.
					OKWindowWithMultiMessage.Create(() => {
						CreateWindow(6);
					}, GetParameter(StringTable.TableData.SHORTENING_ERROR_TITLE), GetParameter(StringTable.TableData.SHORTENING_SELECT_CATEGORY_AGAIN));
					break;
				}

				case 12:
				{
					// Generic failure dialog for every other result code, also returning to item
					// choice.
					OKWindowWithMultiMessage.Create(() => {
						CreateWindow(6);
					}, GetParameter(StringTable.TableData.SHORTENING_ERROR_TITLE), GetParameter(StringTable.TableData.SHORTENING_FAILED));
					break;
				}
			}
		}

		/// <summary>
		/// Thin wrappers used by CreateWindow; the two-argument ObjectGet creates a UI prefab under
		/// the given root path of the given object.
		/// </summary>
		internal static GameObject ObjectGet(Component cp) { return cp.gameObject ; }

		internal static GameObject ObjectGet(GameObject cp, string crp, string srp, bool value) { return CommonApiBase.CreateUi(cp, crp, srp, value) ; }

		internal static ItemElement ApiGet(ItemData itd, int item_id) { return itd.find(item_id) ; }

		internal static string GetParameter(StringTable.TableData spc) { return StringTable.GetStringTable(spc) ; }

		/// <summary>
		/// With one object argument this overload formats str using the two values as {0} and {1}.
		/// </summary>
		internal static string ParameterTxtGet(string str, object obj, object obt) { return string.Format(str,obj,obt) ; }

		/// <summary>
		/// When all three arguments are strings this overload is chosen and simply concatenates
		/// them, which is how message grows with each entry.
		/// </summary>
		internal static string ParameterTxtGet(string str, string stm, string stk) { return str + stm + stk; }

		internal static GameObject ClientObjectGet(Component cp) { return cp.gameObject ; }

		internal static void ObjectDestroy(UnityEngine.Object cp) { UnityEngine.Object.Destroy(cp) ; }
	}
}

/// <summary>
/// Shows one log entry and sizes its background to the number of lines in the comment.
/// </summary>
public class BulletinBoradLogBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel CommentLabel;

	[SerializeField]
	private GameObject BackGround;

	private UIPanel m_panel;
	private Transform parent;

	// Use this for initialization
	void Start ()
	{
		// TransformGet on a Transform returns its parent, so parent ends up as this object's
		// parent transform.
		parent = TransformGet(TransformGet(this));
		// The panel is looked up on the parent's parent, two levels above this bar.
		m_panel = TransformGet(parent).GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void SetInfo(string name,string comment)
	{
		NameLabel.text = name;
		CommentLabel.text = comment;
		// The count is the comment's line count plus one; for example "a\nb" gives 3 and a height
		// of 25*3+15 = 90, and an empty comment still splits into one part, giving 65.
		var count = 1 + comment.Split('\n').Length;
		Vector3 scale = TransformGet(BackGround).localScale;
		scale = new Vector3(scale.x,25*count+15,scale.z);
		TransformGet(BackGround).localScale = scale;
		// The widget collider is added after resizing so that it matches the new background size.
		BackGroundColliderGet(ObjectGet(this));
	}

	internal static Transform TransformGet(Component cp) { return cp.transform ; }

	/// <summary>
	/// Unlike the other TransformGet overloads this one returns the parent, not the object's own
	/// transform.
	/// </summary>
	internal static Transform TransformGet(Transform cp) { return cp.parent ; }

	internal static void TextAttribute(UILabel cp, string stk) { cp.text = stk ; }

	internal static string[] SplitGet(string str, char[] separator) { return str.Split(separator) ; }

	internal static Vector3 ObjectGet(Transform cp) { return cp.localScale ; }

	internal static void ObjectSet(Transform cp, Vector3 vector) { cp.localScale = vector ; }

	internal static Transform TransformGet(GameObject cp) { return cp.transform ; }

	internal static GameObject ObjectGet(Component cp) { return cp.gameObject ; }

	internal static BoxCollider BackGroundColliderGet(GameObject cp) { return NGUITools.AddWidgetCollider(cp) ; }
}

/// <summary>
/// One row in the guild application list; clicking it reports the row's applicant to a receiver set
/// through SetInfo.
/// </summary>
public class GuildApplyPlayerBar : MonoBehaviour
{
	private const int WINDOW_HALF_SIZE = 160;
	
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel jobLabel;

	private GuildApplicationListRespons.GuildApplicationInfo m_applyInfo;
	private GameObject eventReceiver;
	private string callWhenSelected;

	private UIPanel m_panel;
	private Transform parent;

	// Use this for initialization
	void Start ()
	{
		// As in the log bar, parent is the bar's parent transform and the panel comes from the
		// transform above that.
		parent = TransformGet(TransformGet(this));
		m_panel = TransformGet(parent).GetComponent<UIPanel>();

	}

	// Update is called once per frame
	void Update ()
	{
	}


	/// <summary>
	/// Must be called before the row can be clicked, because OnClick uses the receiver, method name
	/// and info stored here.
	/// </summary>
	public void SetInfo(GameObject in_eventReceiver, string callName, GuildApplicationListRespons.GuildApplicationInfo in_info)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		m_applyInfo = in_info;
		nameLabel.text = m_applyInfo.name;
		levelLabel.text = m_applyInfo.lv.ToString();
		// The job number is turned into its short display name through the global job data.
		jobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_applyInfo.job_no);
	}
	void OnClick()
	{
		// DontRequireReceiver means no error is raised if the receiver has no method with this
		// name.
		eventReceiver.SendMessage(callWhenSelected, m_applyInfo, SendMessageOptions.DontRequireReceiver);
	}

	internal static Transform TransformGet(Component cp) { return cp.transform ; }

	/// <summary>
	/// Returns the parent of the given transform, which is how Start climbs two levels.
	/// </summary>
	internal static Transform TransformGet(Transform cp) { return cp.parent ; }

	internal static void TextAttribute(UILabel cp, string stk) { cp.text = stk ; }

	internal static string GetShortName(JobData jd, int crj) { return jd.GetShortName(crj) ; }

	internal static void SendMessage(GameObject cp, string str, object obj, SendMessageOptions smp) { cp.SendMessage(str, obj, smp) ; }
}
