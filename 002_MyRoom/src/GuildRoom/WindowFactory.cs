/*
 * Opens game UI windows by number and wires each one to the data and actions it needs, reached
 * through the UIClient given to the client property. CreateWindow switches on a window-type value,
 * builds a prefab under the UI root, and hands the window data from managers on m_client. Many
 * windows and server callbacks call CreateWindow again with another type, so the switch works as a
 * chain of screens: facility browsing, renting and extension, housing, furniture creation,
 * shortening, sale and the layout map. Server replies arrive later through callbacks, and each
 * callback checks window == null first, because Unity makes a destroyed component compare equal to
 * null. The private Create*Window helpers build the generic OK and yes/no dialogs from prefab
 * paths held in static fields.
 */
namespace GuildRoom
{
	using GuildRoomField;
	using System;
	using UnityEngine;

	/// <summary>
	/// Lives as a component on a GameObject; that gameObject is passed to every CreateUi call, and
	/// the direct-purchase window is reparented under its transform.
	/// </summary>
	public class WindowFactory : MonoBehaviour, IWindowFactory
	{
		/// <summary>
		/// Write-only, and the only way to fill m_client. Every case of CreateWindow dereferences
		/// m_client, so this must be set before the first CreateWindow call.
		/// </summary>
		public UIClient client
		{
			set	{ m_client = value; }
		}

		/// <summary>
		/// Returns once the window is built and its requests are sent; results fill in later. A
		/// value matching no case falls through the switch and opens nothing. Several cases call
		/// this method again, either at once (authority checks) or from callbacks, to move to the
		/// next screen.
		/// </summary>
		public void CreateWindow(int window_type)
		{
			switch(window_type)
			{
			case (int)IWindowFactory.WindowType.FACILITY:
			{
				// Each opened window gets a reference to this factory through SetWindowFactory so
				// its own buttons can request the next window by type.
				FacilityWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FacilityWindow.kResourcePath).GetComponent<FacilityWindow>();
				window.SetWindowFactory(this);
				window.SetHelpBookElement();

				// The guild-info and facility-frame requests are independent and may complete in
				// either order; each callback fills only its own part of the window.
				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo info)
					{
						// The player may close the window before the reply comes; a destroyed
						// Unity component compares equal to null, so the update is skipped instead
						// of touching it.
						if(window == null)
						{
							return;
						}

						window.SetGP(info.gp);
					});

				m_client.facility_frame_manager.GetFacilityFrameInfo(
					delegate(FacilityPeltaTrofo[] facilities)
					{
						if(window == null)
						{
							return;
						}

						// The bar list gets the selection and rental managers plus this factory,
						// so choosing a bar can both record state and open the next window.
						window.CreateBar(
							facilities,
							m_client.select_facility_manager,
							m_client.rental_manager,
							this);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_GO_CONFIRMATION:
			{
				// Reads the facility currently held by select_facility_manager. If it has no
				// element, the three texts stay empty and the dialog still opens.
				GuildRoomFacilityElement facility_element = m_client.select_facility_manager.select_facility.facility_element;
				string title_text = string.Empty;
				string main_message_text = string.Empty;
				string sub_message_text = string.Empty;
				if(facility_element != null)
				{
					title_text = facility_element.name;
					main_message_text = facility_element.description;
					// The table string is a format string; the facility name fills its first
					// placeholder.
					sub_message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_GO_MESSAGE), facility_element.name);
				}

				// Cancel rebuilds the facility list from scratch by calling
				// CreateWindow(FACILITY). Go calls GoFacility, which takes no callback here, so
				// nothing else opens from this path.
				CreateYesNoWindow2(
					delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FACILITY);
							return;
						}

						m_client.go_facility_manager.GoFacility();
					},
					title_text,
					main_message_text,
					sub_message_text,
					StringTable.GetStringTable(StringTable.TableData.COMMON_GO),
					StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_DETAIL_CONFIRMATION:
			{
				// No goes back to the go-confirmation dialog and Yes opens the detail window.
				CreateYesNoWindow3(
					delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FACILITY_GO_CONFIRMATION);
							return;
						}

						CreateWindow((int)IWindowFactory.WindowType.FACILITY_DETAIL);
					},
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_DETAIL_CONFIRMATION_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_DETAIL_CONFIRMATION_MESSAGE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_DETAIL_CONFIRMATION_YES),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_DETAIL_CONFIRMATION_NO));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_DETAIL:
			{
				// The detail window receives the rental manager and the selected facility at once;
				// only the GP value waits for the guild-info reply.
				FacilityDetailWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FacilityDetailWindow.kResourcePath).GetComponent<FacilityDetailWindow>();
				window.SetWindowFactory(this);
				window.rental_manager = m_client.rental_manager;
				window.SetFacilityInfo(m_client.select_facility_manager.select_facility);

				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo info)
					{
						if(window == null)
						{
							return;
						}

						window.SetGP(info.gp);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_EXTENSION:
			{
				// With authority, this case jumps straight to the extension rental request with no
				// dialog. Without it, an OK dialog explains the refusal and then returns to the
				// go-confirmation dialog.
				if(m_client.authority_manager.authority)
				{
					CreateWindow((int)IWindowFactory.WindowType.FACILITY_EXTENSION_RENTAL);
					break;
				}

				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY_GO_CONFIRMATION); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_NO_AUTHORITY_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_EXTENSION_RENTAL:
			{
				// is_new_rental lives on the shared rental_manager, so it has to be set before
				// every Rental call: false here for an extension, true in FACILITY_NEW_RENTAL.
				m_client.rental_manager.is_new_rental = false;
				m_client.rental_manager.Rental(
					delegate(ServerApiResult result)
					{
						// Any result other than GAMEAPIRESULT_OK, not just one specific code,
						// leads to the extension error dialog.
						if(result != ServerApiResult.GAMEAPIRESULT_OK)
						{
							CreateWindow((int)IWindowFactory.WindowType.FACILITY_EXTENSION_ERROR);
							return;
						}

						CreateWindow((int)IWindowFactory.WindowType.FACILITY_EXTENSION_COMPLITE);
					});
				break;
			}

			// The completion and error dialogs both return to FACILITY_GO_CONFIRMATION, which
			// rereads the selected facility.
			case (int)IWindowFactory.WindowType.FACILITY_EXTENSION_COMPLITE:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY_GO_CONFIRMATION); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_EXTENSION_COMPLITE_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_EXTENSION_COMPLITE_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_EXTENSION_ERROR:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY_GO_CONFIRMATION); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_EXTENSION_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_EXTENSION_ERROR_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_RENTAL:
			{
				RentalWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, RentalWindow.kResourcePath).GetComponent<RentalWindow>();
				window.SetWindowFactory(this);
				window.SetRentalManager(m_client.rental_manager);
				// This is the only case that creates a connect dialog, and it does so before
				// sending its two requests.
				CommonUtilBase.CreateConnectDialog();

				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo info)
					{
						if(window == null)
						{
							return;
						}

						window.SetGP(info.gp);
					});

				// The rental list takes a Facility[] from can_rental_facility_manager, a different
				// element type from the FacilityPeltaTrofo[] used by the facility list.
				m_client.can_rental_facility_manager.GetCanRentalFacility(
					delegate(Facility[] faciliities)
					{
						if(window == null)
						{
							return;
						}

						window.CreateBar(faciliities);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_RENTAL_SELECT:
			{
				// This is the same authority gate as FACILITY_EXTENSION, but a refusal here
				// returns to the facility list instead of the go-confirmation dialog.
				if(m_client.authority_manager.authority)
				{
					CreateWindow((int)IWindowFactory.WindowType.FACILITY_RENTAL_CONFIRMATION);
					break;
				}

				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_NO_AUTHORITY_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_RENTAL_CONFIRMATION:
			{
				// The facility shown is looked up by rental_manager.id in the global facility
				// data. If the lookup fails, message_text stays empty.
				GuildRoomFacilityElement facility_element = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find(m_client.rental_manager.id);
				string message_text = string.Empty;
				if(facility_element != null)
				{
					message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_RENTAL_CONFIRMATION_MESSAGE), facility_element.name);
				}

				// This uses the single-message yes/no prefab. No returns to the rental list, and
				// Yes starts the new rental request.
				CreateYesNoWindow(
					delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FACILITY_RENTAL);
							return;
						}

						CreateWindow((int)IWindowFactory.WindowType.FACILITY_NEW_RENTAL);
					},
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_RENTAL_CONFIRMATION_TITLE),
					message_text,
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_RENTAL_CONFIRMATION_BUTTON),
					StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_NEW_RENTAL:
			{
				m_client.rental_manager.is_new_rental = true;
				m_client.rental_manager.Rental(
					delegate(ServerApiResult rental_result)
					{
						// Starts at the error window and switches only on success. For example,
						// GAMEAPIRESULT_OK opens FACILITY_RENTAL_COMPLITE, and any other code
						// opens FACILITY_RENTAL_ERROR.
						int next_window = (int)IWindowFactory.WindowType.FACILITY_RENTAL_ERROR;

						if(rental_result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							next_window = (int)IWindowFactory.WindowType.FACILITY_RENTAL_COMPLITE;
						}

						CreateWindow(next_window);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_RENTAL_COMPLITE:
			{
				// Uses the same rental_manager.id lookup as the confirmation, so the completion
				// text names the facility that was rented.
				GuildRoomFacilityElement facility_element = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find(m_client.rental_manager.id);
				string message_text = string.Empty;
				if(facility_element != null)
				{
					message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_RENTAL_COMPLITE_MESSAGE), facility_element.name);
				}

				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_RENTAL_COMPLITE_TITLE),
					message_text);
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_RENTAL_ERROR:
			{
				// Uses the same lookup again; a failed lookup leaves the error message empty but
				// still shows the dialog.
				GuildRoomFacilityElement facility_element = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find(m_client.rental_manager.id);
				string message_text = string.Empty;
				if(facility_element != null)
				{
					message_text = string.Format(StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_RENTAL_ERROR_MESSAGE), facility_element.name);
				}

				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FACILITY_ERROR_TITLE),
					message_text);
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_FRAME_EXTENSION_CONFIRMATION:
			{
				// This window is built inline rather than through a helper because it needs six
				// message rows. Rows 2 and 4 hold the needed and held GP; both start at 0 and are
				// rewritten when the guild info arrives.
				YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kFrameExtension).GetComponent<YesNoWindowWithMultiMessage>();
				window.title_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_TITLE);
				window.SetMessageLabelText(0, StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_MESSAGE_1));
				window.SetMessageLabelText(1, StringTable.GetStringTable(StringTable.TableData.NOUN_NEED_GP));
				window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), 0));
				window.SetMessageLabelText(3, StringTable.GetStringTable(StringTable.TableData.NOUN_HOLD_GP));
				window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), 0));
				window.SetMessageLabelText(5, StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_MESSAGE_2));
				window.yes_button_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_TITLE);
				window.no_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);

				// No returns to the facility list. Yes sends the frame-extension request and opens
				// the complete or error window depending on its result.
				window.call_back = delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FACILITY);
							return;
						}

						m_client.compartment_extension_manager.FrameExtension(
							delegate(ServerApiResult extension_result)
							{
								int next_window = (int)IWindowFactory.WindowType.FACILITY_FRAME_EXTENSION_ERROR;

								if(extension_result == ServerApiResult.GAMEAPIRESULT_OK)
								{
									next_window = (int)IWindowFactory.WindowType.FACILITY_FRAME_EXTENSION_COMPLITE;
								}

								CreateWindow(next_window);
							});
					};

				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo guild_info)
					{
						if(window == null)
						{
							return;
						}

						// The needed GP is read from compartment_extension_manager at reply time,
						// not when the window was opened.
						int need_gp = m_client.compartment_extension_manager.GetNeedGP();

						window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), need_gp));
						window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), guild_info.gp));

						// Only a strict shortfall disables Yes. For example, need 500 with 300
						// held turns row 2 red and disables the button, while need 300 with 300
						// held leaves it enabled.
						if(need_gp > guild_info.gp)
						{
							window.SetTextColor(2, Color.red);
							window.SetYesButtonEnabled(false);
						}
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_FRAME_EXTENSION_COMPLITE:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_COMPLITE_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_COMPLITE_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FACILITY_FRAME_EXTENSION_ERROR:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FACILITY); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FRAME_EXTENSION_ERROR_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.HOUSING:
			{
				// The housing window gets its level and material limits from the housing-status
				// refresh, and its current stone and wood from a separate material refresh. The
				// two requests are independent.
				HousingWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, HousingWindow.kResourcePath).GetComponent<HousingWindow>();
				window.SetWindowFactory(this);
				window.SetHelpBookElement();

				m_client.status_manager.UpdateHousingStatus(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetHousinglevel(m_client.status_manager.status.level);
						window.SetStoneMax(m_client.status_manager.status.stone_max);
						window.SetWoodMax(m_client.status_manager.status.wood_max);
					});

				m_client.material_item_manager.UpdateMaterialInfo(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetMaterialAmount(
							m_client.material_item_manager.material_info.stone_amount,
							m_client.material_item_manager.material_info.wood_amount);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_STOCK:
			{
				// The same list window class serves FURNITURE_CREATE_LIST; only the title, the
				// back label and the back target differ. Here Back leads to HOUSING.
				FilterSortFurnitureListWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FilterSortFurnitureListWindow.kResourcePath).GetComponent<FilterSortFurnitureListWindow>();
				window.SetWindowFactory(this);
				window.left_title_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_STOCK_TITLE);
				window.back_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_RETURN_HOUSING);
				window.SetBackWindow((int)IWindowFactory.WindowType.HOUSING);

				m_client.all_furniture_manager.UpdateFurniture(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetFurnitures(m_client.all_furniture_manager.furnitures);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE:
			{
				// Managers are passed by reference, but authority is a bool copied at creation
				// time, so later authority changes do not reach an open window.
				FurnitureCreateWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FurnitureCreateWindow.kResourcePath).GetComponent<FurnitureCreateWindow>();
				window.SetWindowFactory(this);
				window.select_frame_manager = m_client.select_situation_manager;
				window.situation_manager = m_client.production_situation_manager;
				window.authority = m_client.authority_manager.authority;

				m_client.status_manager.UpdateHousingStatus(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetHousingLevel(m_client.status_manager.status.level);
						window.SetStoneMax(m_client.status_manager.status.stone_max);
						window.SetWoodMax(m_client.status_manager.status.wood_max);
					});

				m_client.all_furniture_manager.UpdateFurniture(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						// The held count is the length of all_furniture_manager.furnitures after
						// its refresh. garage_max is read as currently held, because this case
						// does not refresh the garage manager.
						window.SetHeldFurniture(
							m_client.all_furniture_manager.furnitures.Length,
							m_client.garage_furniture_manager.garage_max);
					});

				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo result)
					{
						if(window == null)
						{
							return;
						}

						window.SetGP(result.gp);
					});

				m_client.material_item_manager.UpdateMaterialInfo(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetMaterialAmount(
							m_client.material_item_manager.material_info.stone_amount,
							m_client.material_item_manager.material_info.wood_amount);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_LIST:
			{
				// Back here leads to FURNITURE_CREATE rather than HOUSING.
				FilterSortFurnitureListWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FilterSortFurnitureListWindow.kResourcePath).GetComponent<FilterSortFurnitureListWindow>();
				window.SetWindowFactory(this);
				window.left_title_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_LIST_TITLE);
				window.back_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
				window.SetBackWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE);

				m_client.all_furniture_manager.UpdateFurniture(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetFurnitures(m_client.all_furniture_manager.furnitures);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_MATERIAL_SELECT:
			{
				// The authority check runs before any lock request, so a player without authority
				// never calls LockStart.
				if(!m_client.authority_manager.authority)
				{
					CreateOKWindow(
						delegate(){ CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE); },
						StringTable.GetStringTable(StringTable.TableData.WINDOW_MATERIAL_SELECT_ERROR_TITLE),
						StringTable.GetStringTable(StringTable.TableData.WINDOW_MATERIAL_SELECT_NO_AUTHORITY_MESSAGE));
					break;
				}

				// A slot lock must be taken before the material-select window opens. On failure,
				// an OK dialog says the slot is locked and returns to FURNITURE_CREATE. The lock
				// is released in FURNITURE_CREATE_CONFIRMATION.
				m_client.slot_lock_manager.LockStart(
					delegate(bool lock_result)
					{
						if(!lock_result)
						{
							CreateOKWindow(
								delegate(){ CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE); },
								StringTable.GetStringTable(StringTable.TableData.WINDOW_MATERIAL_SELECT_ERROR_TITLE),
								StringTable.GetStringTable(StringTable.TableData.WINDOW_MATERIAL_SELECT_LOCKED_MESSAGE));
							return;
						}

						LockReleaseMaterialSelectWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, LockReleaseMaterialSelectWindow.kResourcePath).GetComponent<LockReleaseMaterialSelectWindow>();
						window.SetWindowFactory(this);
						window.SetSlotLockManager(m_client.slot_lock_manager);
						window.create_manager = m_client.furniture_create_manager;
						// Level, material limits and material info are read from what the status
						// and material managers already hold; this case does not refresh them,
						// unlike the GP, furniture and category data below.
						window.SetHousingLevel(m_client.status_manager.status.level);
						window.SetStoneMax(m_client.status_manager.status.stone_max);
						window.SetWoodMax(m_client.status_manager.status.wood_max);
						window.SetMaterialInfo(m_client.material_item_manager.material_info);

						m_client.guild_data_manager.GetGuildInfo(
							delegate(GuildInfo info)
							{
								if(window == null)
								{
									return;
								}

								window.SetGP(info.gp);
							});
						m_client.all_furniture_manager.UpdateFurniture(
							delegate()
							{
								if(window == null)
								{
									return;
								}

								window.SetHeldFurniture(
									m_client.all_furniture_manager.furnitures.Length,
									m_client.garage_furniture_manager.garage_max);
							});
						m_client.create_category_manager.UpdateCategories(
							delegate()
							{
								if(window == null)
								{
									return;
								}

								window.SetCategories(m_client.create_category_manager.categories);
							});
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_CONFIRMATION:
			{
				// Rows are filled by index, not in call order: 0 is the lead message, 1, 3 and 4
				// come from the category and are set only if it is found, 5 is the cost item, and
				// 2 is the GP cost, which is always set.
				YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kCreateConfirmation).GetComponent<YesNoWindowWithMultiMessage>();
				window.title_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_TITLE);
				window.SetMessageLabelText(0, StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_MESSAGE_1));
				GuildRoomHouseCategoryElement category = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData.Find(m_client.furniture_create_manager.furniture_category);
				if(category != null)
				{
					window.SetMessageLabelText(1, StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_CATEGORY) + category.name);
					window.SetMessageLabelText(3, StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_STONE) + category.material_stone);
					window.SetMessageLabelText(4, StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_WOOD) + category.material_wood);
				}
				// The cost item is looked up by cost_key_id; if it is not found, row 5 is cleared
				// to an empty string instead of keeping older text.
				ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_client.furniture_create_manager.cost_key_id);
				if(element != null)
				{
					window.SetMessageLabelText(5, string.Format(StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_USE_1), element.jpName));
				}
				else
				{
					window.SetMessageLabelText(5, string.Empty);
				}
				window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_MESSAGE_4), m_client.furniture_create_manager.cost_gp));
				window.yes_button_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_C_BUTTON);
				window.no_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);
				window.call_back = delegate(bool result)
					{
						if(!result)
						{
							// Declining releases the lock and waits for the release to finish
							// before reopening material select, which takes the lock again through
							// LockStart.
							m_client.slot_lock_manager.LockRelease(
								delegate()
								{
									CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE_MATERIAL_SELECT);
								});
							return;
						}

						m_client.furniture_create_manager.CreateStart(
							delegate(ServerApiResult create_result, TimeSpan rest_time)
							{
								// After a create reply of any kind, the lock release is requested
								// with an empty callback, and the next window opens without
								// waiting for it.
								m_client.slot_lock_manager.LockRelease(
									delegate()
									{
									});

								if(create_result != ServerApiResult.GAMEAPIRESULT_OK)
								{
									CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE_ERROR);
									return;
								}

								// AddComponent, not GetComponent, is used here: the kCreateStart
								// prefab gets a new FurnitureCreateStartWindow attached. Closing
								// it returns to FURNITURE_CREATE.
								FurnitureCreateStartWindow window2 = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kCreateStart).AddComponent<FurnitureCreateStartWindow>();
								window2.call_back = 
									delegate()
									{
										CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE);
									};
								window2.SetRestTime(rest_time);
							});
					};
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_ERROR:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_E_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_F_C_E_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.SHORTENING_ITEM:
			{
				GuildRoomField.ShorteningItemWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemWindow.kResourcePath).GetComponent<GuildRoomField.ShorteningItemWindow>();
				window.bar_name_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_SHORTENING_BAR_NAME);
				// The finish time comes from the situation held by select_situation_manager, the
				// same one FURNITURE_GET uses for its recipe.
				window.finish_time = m_client.select_situation_manager.situation.finish_time;

				// The item data is copied into shorten_manager before the window null check, so
				// shorten_manager is filled even if the window has been closed. Later cases
				// (purchase, shorten) read these values.
				Action shortening_item_manager_update = delegate()
				{
					GuildRoomField.ShorteningBar.BarMetaData shortening_item = m_client.shortening_item_manager.item;

					m_client.shorten_manager.select_shortening_item = shortening_item.item_id;
					m_client.shorten_manager.use_item_uid_bag = shortening_item.uid_bag;
					m_client.shorten_manager.use_item_uid_garage = shortening_item.uid_garage;
					m_client.shorten_manager.amount_bag = shortening_item.amount_bag;
					m_client.shorten_manager.amount_garage = shortening_item.amount_garage;

					if(window == null)
					{
						return;
					}

					window.SetShorteningItem(shortening_item.item_id);
					window.SetPossessionAmount(shortening_item.amount);
					window.callback = delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE);
							return;
						}

						// The chosen amount is stored before branching, so both the purchase path
						// and the shorten path see it.
						m_client.shorten_manager.use_amount = window.use_amount;

						// The branch compares held stock with the requested amount. For example, 2
						// held and 3 wanted opens the purchase window, while 3 held and 3 wanted
						// goes straight to SHORTENING.
						if(shortening_item.amount < window.use_amount)
						{
							CreateWindow((int)IWindowFactory.WindowType.SHORTENING_ITEM_PURCHASE);
						}
						else
						{
							CreateWindow((int)IWindowFactory.WindowType.SHORTENING);
						}
					};
				};

				m_client.shortening_item_manager.Update(shortening_item_manager_update);

				break;
			}

			case (int)IWindowFactory.WindowType.SHORTENING_ITEM_PURCHASE:
			{
				// The variable is declared first so the callback can capture it and read the
				// product fields after Create has assigned it. The callback runs only after the
				// user answers, by which time the assignment is done.
				GuildRoomField.ACShopDirectPurchaseWindow window = null;
				window = GuildRoomField.ACShopDirectPurchaseWindow.Create(
					delegate(GameConstants.WindowResult result)
					{
						if(result != GameConstants.WindowResult.OK)
						{
							CreateWindow((int)IWindowFactory.WindowType.SHORTENING_ITEM);
							return;
						}

						// The shortage amount is passed as the helper's use_amount, so the result
						// window compares the bought quantity with the shortfall.
						CreateShorteningItemBuyResultWindow(
							window.product_name,
							window.product_stack,
							window.product_buy_amount,
							m_client.shorten_manager.select_shortening_item,
							m_client.shorten_manager.shortage_amount);
					},
					IndividualWebItemBuyDialog.ProductSituationCodeType.furniture_create,
					m_client.shorten_manager.select_shortening_item,
					m_client.shorten_manager.shortage_amount);
				// Unlike CreateUi windows, this one is reparented under this component's
				// transform.
				window.transform.parent = transform;
				break;
			}

			case (int)IWindowFactory.WindowType.SHORTENING:
			{
				m_client.shorten_manager.Shorten(
					delegate(ServerApiResult result)
					{
						// There are three outcomes: GAMEAPIRESULT_OK returns to FURNITURE_CREATE,
						// GAMEAPIRESULT_TOO_LOW_AMOUNT opens SHORTENING_ITEM_LACK, and any other
						// code opens SHORTENING_ERROR.
						int next_window = (int)IWindowFactory.WindowType.SHORTENING_ERROR;

						if(result == ServerApiResult.GAMEAPIRESULT_OK)
						{
							next_window = (int)IWindowFactory.WindowType.FURNITURE_CREATE;
						}
						else if(result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT)
						{
							next_window = (int)IWindowFactory.WindowType.SHORTENING_ITEM_LACK;
						}

						CreateWindow(next_window);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.SHORTENING_ITEM_LACK:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_SHORTENING_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_SHORTENING_ITEM_LACK_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.SHORTENING_ERROR:
			{
				CreateOKWindow(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_SHORTENING_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_SHORTENING_ERROR_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_GET:
			{
				// Compares the counts the managers already hold, without refreshing them. For
				// example, garage_max 50 with 50 furnitures held shows the garage-full dialog and
				// skips the take request.
				if(m_client.garage_furniture_manager.garage_max <= m_client.all_furniture_manager.furnitures.Length)
				{
					CreateOKWindow(
						delegate(){ CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE); },
						StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_ALREADY_GARAGE_FULL_TITLE),
						StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_ALREADY_GARAGE_FULL_MESSAGE));
					break;
				}

				CreateCompliteWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, CreateCompliteWindow.kResourcePath).GetComponent<CreateCompliteWindow>();
				window.SetWindowFactory(this);

				// The Take callback carries no result. The recipe comes from the selected
				// situation's recipe_id; if no recipe is found, the window stays open without a
				// furniture set.
				m_client.furniture_take_manager.Take(delegate()
				{
					if(window == null)
					{
						return;
					}

					GuildRoomHouseRecipeElement element = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseRecipeData.Find(m_client.select_situation_manager.situation.recipe_id);
					if(element == null)
					{
						return;
					}

					window.SetFurniture(element.create_item);
				});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_FRAME_EXTENSION_CONFIRMATION:
			{
				// Reuses the kFrameExtension prefab and layout from
				// FACILITY_FRAME_EXTENSION_CONFIRMATION, but with its own strings and with
				// create_extension_manager for both the GP need and the request.
				YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kFrameExtension).GetComponent<YesNoWindowWithMultiMessage>();
				window.title_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_C_TITLE);
				window.SetMessageLabelText(0, StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_C_MESSAGE_1));
				window.SetMessageLabelText(1, StringTable.GetStringTable(StringTable.TableData.NOUN_NEED_GP));
				window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), 0));
				window.SetMessageLabelText(3, StringTable.GetStringTable(StringTable.TableData.NOUN_HOLD_GP));
				window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), 0));
				window.SetMessageLabelText(5, StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_C_MESSAGE_2));
				window.yes_button_label_text = StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_C_BUTTON);
				window.no_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);

				window.call_back = delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE);
							return;
						}

						m_client.create_extension_manager.FrameExtension(
							delegate(ServerApiResult extension_result)
							{
								int next_window = (int)IWindowFactory.WindowType.FURNITURE_CREATE_FRAME_EXTENSION_ERROR;

								if(extension_result == ServerApiResult.GAMEAPIRESULT_OK)
								{
									next_window = (int)IWindowFactory.WindowType.FURNITURE_CREATE_FRAME_EXTENSION_COMPLITE;
								}

								CreateWindow(next_window);
							});
					};

				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo guild_info)
					{
						if(window == null)
						{
							return;
						}

						// Example: need 200 with 150 held gives red row 2 and a disabled Yes; need
						// 200 with 200 held keeps Yes enabled.
						int need_gp = m_client.create_extension_manager.GetNeedGP();

						window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), need_gp));
						window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_GP), guild_info.gp));

						if(need_gp > guild_info.gp)
						{
							window.SetTextColor(2, Color.red);
							window.SetYesButtonEnabled(false);
						}
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_FRAME_EXTENSION_COMPLITE:
			{
				// Completion and error both return to HOUSING, whereas the facility frame
				// extension results return to FACILITY.
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_COMPLITE_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_COMPLITE_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_CREATE_FRAME_EXTENSION_ERROR:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_F_F_C_ERROR_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_SALE:
			{
				// Without authority, the sale list never opens; an OK dialog returns to HOUSING.
				if(!m_client.authority_manager.authority)
				{
					CreateOKWindow(
						delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
						StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_SALE_NO_AUTHORITY_TITLE),
						StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_SALE_NO_AUTHORITY_MESSAGE));
					break;
				}

				FilterSortFurnitureSaleWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FilterSortFurnitureSaleWindow.kResourcePath).GetComponent<FilterSortFurnitureSaleWindow>();
				window.SetWindowFactory(this);
				window.sale_manager = m_client.furniture_sale_manager;

				m_client.guild_data_manager.GetGuildInfo(
					delegate(GuildInfo result)
					{
						if(window == null)
						{
							return;
						}

						window.SetGP(result.gp);
					});

				// The sale list comes from garage_furniture_manager, whereas the stock and create
				// lists use all_furniture_manager.
				m_client.garage_furniture_manager.UpdateFurniture(
					delegate()
					{
						if(window == null)
						{
							return;
						}

						window.SetFurnitures(m_client.garage_furniture_manager.furnitures);
					});
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_SALE_CONFIRMATION:
			{
				FurnitureSaleConfirmationWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FurnitureSaleConfirmationWindow.kResourcePath).GetComponent<FurnitureSaleConfirmationWindow>();
				// Shows whatever furnitures furniture_sale_manager holds when the window opens;
				// Sell then acts on the same manager.
				window.SetFurnitures(m_client.furniture_sale_manager.furnitures);

				// No returns to the sale list, which requests fresh GP and garage data. Yes sends
				// the sale and opens complete or error by result.
				window.call_back = delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.FURNITURE_SALE);
							return;
						}

						m_client.furniture_sale_manager.Sell(
							delegate(ServerApiResult sell_result)
							{
								if(sell_result != ServerApiResult.GAMEAPIRESULT_OK)
								{
									CreateWindow((int)IWindowFactory.WindowType.FURNITURE_SALE_ERROR);
								}
								else
								{
									CreateWindow((int)IWindowFactory.WindowType.FURNITURE_SALE_COMPLITE);
								}
							});
					};

				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_SALE_COMPLITE:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_SALE_COMPLITE_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_SALE_COMPLITE_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.FURNITURE_SALE_ERROR:
			{
				CreateOKWindow2(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_SALE_ERROR_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_FURNITURE_SALE_ERROR_MESSAGE));
				break;
			}

			case (int)IWindowFactory.WindowType.LAYOUT_MAP_CONFIRMATION:
			{
				// Without authority, an OK dialog returns to HOUSING and no confirmation is shown.
				if(!m_client.authority_manager.authority)
				{
					CreateOKWindow(
						delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
						StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_TITLE),
						StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_NO_AUTHORITY_MESSAGE));
					break;
				}

				CreateYesNoWindow2(
					delegate(bool result)
					{
						if(!result)
						{
							CreateWindow((int)IWindowFactory.WindowType.HOUSING);
							return;
						}

						// Only a failure opens a window here; on GAMEAPIRESULT_OK, this callback
						// creates nothing.
						m_client.go_layout_map_manager.GoLayoutMap(
							delegate(ServerApiResult go_layout_map_result)
							{
								if(go_layout_map_result != ServerApiResult.GAMEAPIRESULT_OK)
								{
									CreateWindow((int)IWindowFactory.WindowType.LAYOUT_MAP_ERROR);
								}
							});
					},
					StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_MESSAGE_1),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_MESSAGE_2),
					StringTable.GetStringTable(StringTable.TableData.COMMON_GO),
					StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
				break;
			}

			case (int)IWindowFactory.WindowType.LAYOUT_MAP_ERROR:
			{
				CreateOKWindow(
					delegate(){ CreateWindow((int)IWindowFactory.WindowType.HOUSING); },
					StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_LAYOUT_MAP_ERROR_MESSAGE));
				break;
			}
			}
		}

		/// <summary>
		/// Builds the purchase result window. The bought total is stack times amount: for example,
		/// stack 5 with 2 bought shows 10 against use_amount. Closing it runs SHORTENING, which
		/// spends the items.
		/// </summary>
		protected GuildRoomField.ShorteningItemBuyResultWindow CreateShorteningItemBuyResultWindow(string name, int stack, int amount, int item_id, int use_amount)
		{
			GuildRoomField.ShorteningItemBuyResultWindow shotening_window
			= CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemBuyResultWindow.kResourcePath).GetComponent<GuildRoomField.ShorteningItemBuyResultWindow>();

			shotening_window.SetCommodity(name, stack, amount, item_id);

			shotening_window.SetAmount(stack * amount, use_amount);
			shotening_window.callback = delegate()
			{
				CreateWindow((int)IWindowFactory.WindowType.SHORTENING);
			};

			return shotening_window;
		}

		/// <summary>
		/// CreateOKWindow and CreateOKWindow2 differ only in the prefab they load (kOKWindow or
		/// kOKWindow2). Both put the message in row 0, and dst runs when the window reports its
		/// close.
		/// </summary>
		private OKWindowWithMultiMessage CreateOKWindow(Action dst, string title_text, string message_text)
		{
			OKWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kOKWindow).GetComponent<OKWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.call_back = dst;

			return window;
		}

		private OKWindowWithMultiMessage CreateOKWindow2(Action dst, string title_text, string message_text)
		{
			OKWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kOKWindow2).GetComponent<OKWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Loads the kYesNoWindow prefab with one message row. dst receives true for Yes and false
		/// for No, as the callers' branches assume.
		/// </summary>
		private YesNoWindowWithMultiMessage CreateYesNoWindow(Action<bool> dst, string title_text, string message_text, string yes_text, string no_text)
		{
			YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// The only yes/no helper with two message rows: the main text goes in row 0 and the sub
		/// text in row 1.
		/// </summary>
		private YesNoWindowWithMultiMessage CreateYesNoWindow2(Action<bool> dst, string title_text, string main_message_text, string sub_message_text, string yes_text, string no_text)
		{
			YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow2).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, main_message_text);
			window.SetMessageLabelText(1, sub_message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Matches CreateYesNoWindow except for the kYesNoWindow3 prefab.
		/// </summary>
		private YesNoWindowWithMultiMessage CreateYesNoWindow3(Action<bool> dst, string title_text, string message_text, string yes_text, string no_text)
		{
			YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow3).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// These are prefab resource paths for the dialogs built in this class. They are computed
		/// once, when the type is initialized, from Module.gon or Module.gop calls, and passed to
		/// CreateUi.
		/// </summary>
		private static readonly string kOKWindow = Module.gon("ff~ijwmxZqXxjy\\tzjy]xyz]{j^jy[i}skUrpqlZ`\\y\\ojyz`nztw");
		private static readonly string kOKWindow2 = Module.gon("fgk~yPvjvXqXxjy\\tzjy]xyz]{j^jy[i}skUrpqlZ`\\y\\ojyz`nztw");
		private static readonly string kYesNoWindow = Module.gop("!p!q~ooy^yjhvxYy\\tzjy]xyz]{j^jy[i}skUrpqlZ`\\y\\ojyz`nztw");
		private static readonly string kYesNoWindow2 = Module.gon("upq~\\yjyPvjvXqXxjy\\tzjy]xyz]{j^jy[i}skUrpqlZ`\\y\\ojyz`nztw");
		private static readonly string kYesNoWindow3 = Module.gop("9uCUvhvltnss{\\ytj}^yut|sjYy\\tzjy]xyz]{j^jy[i}skUrpqlZ`\\y\\ojyz`nztw");
		private static readonly string kFrameExtension = Module.gon("Z|nrZltytZzmm}p~|\\ptyU`nyzsjstt}nmtkyUzmm}p~|");
		private static readonly string kCreateConfirmation = Module.gop("\".lyQ<&ntkjYoz\\o{zmlyZkgjpmtelq{");
		private static readonly string kCreateStart = Module.gop("67678ySwwvtouVBonsyYv|om|sFsszpyTfgui|tqyWo{sFsszp");

		/// <summary>
		/// Stays null until the client setter runs; CreateWindow assumes it is set.
		/// </summary>
		private UIClient m_client = null;
	}
}
