/*
 * Keeps track of the furniture placed in a room being edited. Ceiling and wall pieces are stored
 * by numbered slot, floor pieces and attached accessories by furniture uid, and there is one
 * pattern object each for ceiling, wall and floor. Each placement asks SetFurnitureStart to load
 * the piece's prefab in a coroutine; SetFurnitureTask instantiates it under this object, registers
 * it with the scene object manager and hands it to a callback that stores it and destroys whatever
 * it replaces. Because loads finish in later frames, the callbacks re-check the dictionaries
 * before storing a result. Removal goes through DestroyFurnitureObject, and removing a host piece
 * also removes the accessories listed on its furniture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;

namespace GuildRoomEdit
{
	// 編集マネージャー
	public class EditManager : MonoBehaviour, IEditManager
	{
		// 配置種別(天井)
		private const byte PLACEMENT_CEILING = 1;
		// 配置種別(壁)
		private const byte PLACEMENT_WALL = 2;

		/// <summary>
		/// The dictionaries are built here rather than in Awake, so they already exist when Awake
		/// prefills the ceiling and wall slots.
		/// </summary>
		public EditManager()
		{
			m_ceilings = new CompactDictionary<int, FurnitureObject>();
			m_walls = new CompactDictionary<int, FurnitureObject>();
			m_floors = new CompactDictionary<long, FloorObject>();
			m_accessorys = new CompactDictionary<long, FurnitureObject>();
		}

		/// <summary>
		/// These read-only accessors give derived classes the same dictionaries this class edits,
		/// not copies of them.
		/// </summary>
		protected CompactDictionary<int, FurnitureObject> ceilings { get { return m_ceilings; } }
		protected CompactDictionary<int, FurnitureObject> walls { get { return m_walls; } }
		protected CompactDictionary<long, FurnitureObject> accessorys { get { return m_accessorys; } }

		// インスタンスを作成する
		static public EditManager Create()
		{
			// Unity runs Awake as soon as AddComponent attaches the component to this active
			// object, so the slots are prefilled by the time Create returns.
			var game_object = new GameObject("EditManager");
			return game_object.AddComponent<EditManager>();
		}

		// 開始
		protected virtual void Awake()
		{
			// Ceiling slots are numbered from 1 up to the count in the placement data. For
			// example, a count of 4 gives keys 1 to 4, each holding null until a piece is placed
			// there.
			var ceiling_max = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.GetNumberPlaced(PLACEMENT_CEILING);
			for (var index = 1; index <= ceiling_max; ++index)
			{
				m_ceilings.Add(index, null);
			}
			var wall_max = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.GetNumberPlaced(PLACEMENT_WALL);
			for (var index = 1; index <= wall_max; ++index)
			{
				m_walls.Add(index, null);
			}
		}

		// 部屋変換情報を設定
		public Grid3DConverter converter { set{ m_converter = value; } }

		// 配置されている床数を取得する
		public int placement_floor_count
		{
			get
			{
				// The count is floor pieces plus the accessories on them whose id is above zero.
				// For example, 2 floor pieces with one carrying 3 accessories, one of id 0, give 2
				// + 2 = 4. Accessories on ceiling or wall pieces are not counted here.
				var total = m_floors.Count;
				foreach(var floor in m_floors.Values)
				{
					foreach(var accessory in floor.place_info.furniture.accessorys)
					{
						if(accessory.furniture.id > 0)
						{
							++total;
						}
					}
				}
				return total;
			}
		}

		// 天井模様
		public Furniture ceiling_pattern
		{
			// Before any pattern has been set, callers get an empty Furniture rather than null.
			get { return (m_ceiling_pattern == null) ? new Furniture() : m_ceiling_pattern.furniture; }
			set
			{
				var old_pattern = m_ceiling_pattern;
				// A placeholder object holding the new value is stored at once, so the getter
				// reports the new pattern while its prefab is still loading.
				var game_object = new GameObject();
				m_ceiling_pattern = game_object.AddComponent<FurnitureObject>();
				m_ceiling_pattern.furniture = value;
				// 模様がない場合は設定だけ行う
				if (value.id <= 0)
				{
					if (old_pattern != null)
					{
						DestroyFurnitureObject(old_pattern.gameObject);
					}
					return;
				}
				// When loading finishes, both the old pattern and the current placeholder are
				// destroyed and replaced by the loaded object. If loading fails, result is null,
				// so the field becomes null and the getter falls back to an empty Furniture.
				SetFurnitureStart(result =>
				{
					if (old_pattern != null)
					{
						DestroyFurnitureObject(old_pattern.gameObject);
					}
					if (m_ceiling_pattern != null)
					{
						DestroyFurnitureObject(m_ceiling_pattern.gameObject);
					}
					m_ceiling_pattern = result;
				}, value, Vector3.zero, 0f);
			}
		}

		// 壁模様
		public Furniture wall_pattern
		{
			get { return (m_wall_pattern == null) ? new Furniture() : m_wall_pattern.furniture; }
			set
			{
				// Same sequence as ceiling_pattern: placeholder first, then the loaded object
				// replaces it.
				var old_pattern = m_wall_pattern;
				var game_object = new GameObject();
				m_wall_pattern = game_object.AddComponent<FurnitureObject>();
				m_wall_pattern.furniture = value;
				// 模様がない場合は設定だけ行う
				if (value.id <= 0)
				{
					if (old_pattern != null)
					{
						DestroyFurnitureObject(old_pattern.gameObject);
					}
					return;
				}
				SetFurnitureStart(result =>
				{
					if (old_pattern != null)
					{
						DestroyFurnitureObject(old_pattern.gameObject);
					}
					if (m_wall_pattern != null)
					{
						DestroyFurnitureObject(m_wall_pattern.gameObject);
					}
					m_wall_pattern = result;
				}, value, Vector3.zero, 0f);
			}
		}

		// 床模様
		public Furniture floor_pattern
		{
			get { return (m_floor_pattern == null) ? new Furniture() : m_floor_pattern.furniture; }
			set
			{
				// Same sequence as ceiling_pattern: placeholder first, then the loaded object
				// replaces it.
				var old_pattern = m_floor_pattern;
				var game_object = new GameObject();
				m_floor_pattern = game_object.AddComponent<FurnitureObject>();
				m_floor_pattern.furniture = value;
				// 模様がない場合は設定だけ行う
				if (value.id <= 0)
				{
					if (old_pattern != null)
					{
						DestroyFurnitureObject(old_pattern.gameObject);
					}
					return;
				}
				SetFurnitureStart(result =>
				{
					if (old_pattern != null)
					{
						DestroyFurnitureObject(old_pattern.gameObject);
					}
					if(m_floor_pattern != null)
					{
						DestroyFurnitureObject(m_floor_pattern.gameObject);
					}
					m_floor_pattern = result;
				}, value, Vector3.zero, 0f);
			}
		}

		// 天井家具配置情報
		public CeilingWallPlaceInfo[] ceiling_furnitures
		{
			get
			{
				// Every registered slot is listed with its own placement number, including a slot
				// added out of the prefilled range by a placement call.
				var furnitures = new CeilingWallPlaceInfo[m_ceilings.Count];
				var index = 0;
				foreach(var placement_no in m_ceilings.Keys)
				{
					furnitures[index] = new CeilingWallPlaceInfo(){ placement_no = placement_no };
					// An empty slot is reported with an empty Furniture, so the array has one
					// entry per slot whether or not it is filled.
					furnitures[index].furniture = (m_ceilings[placement_no] == null) ? new Furniture() : m_ceilings[placement_no].furniture;
					++index;
				}
				return furnitures;
			}
		}

		// 壁家具配置情報
		public CeilingWallPlaceInfo[] wall_furnitures
		{
			get
			{
				// Same rule as for ceilings.
				var furnitures = new CeilingWallPlaceInfo[m_walls.Count];
				var index = 0;
				foreach(var placement_no in m_walls.Keys)
				{
					furnitures[index] = new CeilingWallPlaceInfo(){ placement_no = placement_no };
					furnitures[index].furniture = (m_walls[placement_no] == null) ? new Furniture() : m_walls[placement_no].furniture;
					++index;
				}
				return furnitures;
			}
		}

		// 床家具配置情報
		public FloorPlaceInfo[] floor_furnitures
		{
			get
			{
				// The array holds the stored FloorPlaceInfo instances themselves, not copies, so
				// editing an entry also changes what this manager holds.
				var furnitures = new FloorPlaceInfo[m_floors.Count];
				var index = 0;
				foreach(var floor in m_floors.Values)
				{
					furnitures[index] = floor.place_info;
					++index;
				}
				return furnitures;
			}
		}

		// 指定した配置番号の天井家具を取得する
		public Furniture GetCeilingFurniture(int placement_no)
		{
			// An unknown slot and an empty slot both return null.
			if(m_ceilings.ContainsKey(placement_no))
			{
				if(m_ceilings[placement_no] != null)
				{
					return m_ceilings[placement_no].furniture;
				}
			}
			return null;
		}

		// 指定した配置番号の壁家具を取得する
		public Furniture GetWallFurniture(int placement_no)
		{
			if(m_walls.ContainsKey(placement_no))
			{
				if(m_walls[placement_no] != null)
				{
					return m_walls[placement_no].furniture;
				}
			}
			return null;
		}

		// 指定した家具の床家具配置情報を取得する
		public FloorPlaceInfo GetFloorFurniture(long uid)
		{
			if(m_floors.ContainsKey(uid))
			{
				return m_floors[uid].place_info;
			}
			return null;
		}

		// 指定したゲームオブジェクトの床家具配置情報を取得する
		public FloorPlaceInfo GetFloorFurniture(GameObject game_object)
		{
			// The scan checks each floor piece in turn and compares it with the given object; null
			// is returned when none match.
			foreach(var floor in m_floors.Values)
			{
				if(floor.game_object == game_object)
				{
					return floor.place_info;
				}
			}
			return null;
		}

		// 指定した家具の床家具ゲームオブジェクトを取得する
		public GameObject GetFloorFurnitureObject(long uid)
		{
			if(m_floors.ContainsKey(uid))
			{
				return m_floors[uid].game_object;
			}
			return null;
		}

		// 指定した家具のUIDで家具の情報を取得する
		public FurnitureObject GetFurnitureObject(long uid)
		{
			// The search runs through ceilings, walls, floors and accessories in that order, and
			// the first piece whose uid matches is returned. Ceilings and walls need a scan
			// because they are keyed by slot, not by uid.
			foreach(var ceiling in m_ceilings.Values)
			{
				if(ceiling != null)
				{
					if(ceiling.furniture.uid == uid)
					{
						return ceiling;
					}
				}
			}
			foreach(var wall in m_walls.Values)
			{
				if(wall != null)
				{
					if(wall.furniture.uid == uid)
					{
						return wall;
					}
				}
			}
			if(m_floors.ContainsKey(uid))
			{
				if(m_floors[uid] != null)
				{
					return m_floors[uid].game_object.GetComponent<FurnitureObject>();
				}
			}
			if(m_accessorys.ContainsKey(uid))
			{
				if(m_accessorys[uid] != null)
				{
					return m_accessorys[uid];
				}
			}
			return null;
		}

		// 天井家具を配置する
		public virtual void PlacementCeilingFurniture(Action dst, int placement_no, Furniture furniture)
		{
			// A slot number outside the prefilled range is registered here as well, so it later
			// appears in ceiling_furnitures.
			if (m_ceilings.ContainsKey(placement_no) == false)
			{
				m_ceilings.Add(placement_no, null);
			}
			// 配置情報を取得
			var element = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.Find(placement_no, PLACEMENT_CEILING);
			// When the placement data has no entry for this slot, nothing is placed and dst is not
			// called.
			if(element != null)
			{
				// 家具がない場合は配置だけ行う
				if (furniture.id <= 0)
				{
					if (m_ceilings[placement_no] != null)
					{
						DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
					}
					dst();
					return;
				}
				// 家具を設定する
				SetFurnitureStart(result =>
				{
					// If loading fails, the piece already in the slot stays in place, but dst is
					// still called.
					if (result != null)
					{
						result.SetCollider();
						if (m_ceilings[placement_no] != null)
						{
							DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
						}
						m_ceilings[placement_no] = result;
					}
					dst();
				}, furniture, element.position, element.angle);
			}
		}

		// 天井家具の配置、家具のアタッチを開始する
		public virtual void PlacementStartCeilingAndAccessoryFurniture(int placement_no, Furniture furniture)
		{
			if(m_ceilings.ContainsKey(placement_no) == false)
			{
				m_ceilings.Add(placement_no, null);
			}
			// 配置情報を取得
			var element = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.Find(placement_no, PLACEMENT_CEILING);
			if(element != null)
			{
				// 家具がない場合は配置だけ行う
				if(furniture.id <= 0)
				{
					if (m_ceilings[placement_no] != null)
					{
						DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
					}
					return;
				}
				// 家具を設定する
				SetFurnitureStart(result =>
				{
					// On a failed load nothing changes and the accessories are not placed.
					if(result == null)
					{
						return;
					}
					result.SetCollider();
					if(m_ceilings[placement_no] != null)
					{
						DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
					}
					m_ceilings[placement_no] = result;
					// Each accessory is parented to the mount point that the loaded piece returns
					// for the accessory's placement number.
					foreach(var accessory in furniture.accessorys)
					{
						PlacementAccessory(() => {}, result.GetLocation(accessory.placement_no), accessory);
					}
				}, furniture, element.position, element.angle);
			}
		}

		// 壁家具を配置する
		public virtual void PlacementWallFurniture(Action dst, int placement_no, Furniture furniture)
		{
			// Same flow as PlacementCeilingFurniture, using wall slots and wall placement data.
			if (m_walls.ContainsKey(placement_no) == false)
			{
				m_walls.Add(placement_no, null);
			}
			// 配置情報を取得
			var element = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.Find(placement_no, PLACEMENT_WALL);
			if(element != null)
			{
				// 家具がない場合は配置だけ行う
				if (furniture.id <= 0)
				{
					if (m_walls[placement_no] != null)
					{
						DestroyFurnitureObject(m_walls[placement_no].gameObject);
					}
					dst();
					return;
				}
				// 家具を設定する
				SetFurnitureStart(result =>
				{
					if (result != null)
					{
						result.SetCollider();
						if (m_walls[placement_no] != null)
						{
							DestroyFurnitureObject(m_walls[placement_no].gameObject);
						}
						m_walls[placement_no] = result;
					}
					dst();
				}, furniture, element.position, element.angle);
			}
		}

		// 壁家具の配置、家具のアタッチを開始する
		public virtual void PlacementStartWallAndAccessoryFurniture(int placement_no, Furniture furniture)
		{
			// Same flow as PlacementStartCeilingAndAccessoryFurniture, using wall slots and wall
			// placement data.
			if(m_walls.ContainsKey(placement_no) == false)
			{
				m_walls.Add(placement_no, null);
			}
			// 配置情報を取得
			var element = GlobalResources.GLOBAL_RESOURCES.furniturePlacementData.Find(placement_no, PLACEMENT_WALL);
			if(element != null)
			{
				// 家具がない場合は配置だけ行う
				if(furniture.id <= 0)
				{
					if (m_walls[placement_no] != null)
					{
						DestroyFurnitureObject(m_walls[placement_no].gameObject);
					}
					return;
				}
				// 家具を設定する
				SetFurnitureStart(result =>
				{
					if(result == null)
					{
						return;
					}
					result.SetCollider();
					if (m_walls[placement_no] != null)
					{
						DestroyFurnitureObject(m_walls[placement_no].gameObject);
					}
					m_walls[placement_no] = result;
					foreach(var accessory in furniture.accessorys)
					{
						PlacementAccessory(() => {}, result.GetLocation(accessory.placement_no), accessory);
					}
				}, furniture, element.position, element.angle);
			}
		}

		// 床家具を配置する
		public void PlacementFloorFurniture(Action dst, FloorPlaceInfo info)
		{
			GameObject old_object;
			// The entry is written before loading starts, so the uid counts as placed while its
			// prefab is still loading.
			if(m_floors.ContainsKey(info.furniture.uid))
			{
				old_object = m_floors[info.furniture.uid].game_object;
				m_floors[info.furniture.uid].place_info = info;
			}
			else
			{
				old_object = null;
				m_floors.Add(info.furniture.uid, new FloorObject(){ place_info = info, game_object = null });
			}
			// 家具がある場合は移動だけ行う
			if(old_object != null)
			{
				old_object.transform.localPosition = info.GetPosition(m_converter);
				old_object.transform.eulerAngles = new Vector3(0f, info.angle, 0f);
				dst();
				return;
			}
			// 家具を設定する
			SetFurnitureStart(result =>
			{
				if(result != null)
				{
					result.SetCollider();
					// The entry may have been removed while the prefab was loading; in that case
					// it is added again with the loaded object.
					if(m_floors.ContainsKey(info.furniture.uid) == false)
					{
						m_floors.Add(info.furniture.uid, new FloorObject(){ place_info = info, game_object = result.gameObject });
					}
					else
					{
						// Another load for the same uid may have finished first, and its object is
						// destroyed here so only one stays in the scene.
						if(m_floors[info.furniture.uid].game_object)
						{
							DestroyFurnitureObject(m_floors[info.furniture.uid].game_object);
						}
						m_floors[info.furniture.uid].place_info = info;
						m_floors[info.furniture.uid].game_object = result.gameObject;
					}
				}
				// dst is called even when loading failed, which leaves the entry with no game
				// object.
				dst();
			}, info.furniture, info.GetPosition(m_converter), info.angle);
		}

		// 床家具を配置する
		public void PlacementFloorFurniture(FloorPlaceInfo info, GameObject furniture_object)
		{
			// A placed piece, new or moved, stands in the room at its cell, off the move controller.
			furniture_object.transform.parent = transform;
			furniture_object.transform.localPosition = info.GetPosition(m_converter);
			furniture_object.transform.eulerAngles = new Vector3(0f, info.angle, 0f);
			// This branch replaces an entry that already exists with the given object and makes
			// sure the object carries a FurnitureObject component with a collider.
			if(m_floors.ContainsKey(info.furniture.uid))
			{
				var old_object = m_floors[info.furniture.uid].game_object;
				m_floors[info.furniture.uid] = new FloorObject(){ place_info = info, game_object = furniture_object };
				var furniture = furniture_object.GetComponent<FurnitureObject>();
				if(furniture == null)
				{
					furniture = furniture_object.AddComponent<FurnitureObject>();
				}
				furniture.furniture = info.furniture;
				furniture.SetCollider();
				// When the same object is placed again, for example after a move, it is neither
				// destroyed nor added to the object manager a second time.
				if(old_object != furniture_object)
				{
					DestroyFurnitureObject(old_object);
					SceneManager.objectManager.AddObject(furniture_object);
				}
				return;
			}
			// A new uid is only recorded and registered with the object manager; no component or
			// collider is set up here.
			m_floors.Add(info.furniture.uid, new FloorObject(){ place_info = info, game_object = furniture_object });
			SceneManager.objectManager.AddObject(furniture_object);
		}

		// 床家具の配置とアタッチを開始する
		public void PlacementStartFloorAndAccessoryFurniture(FloorPlaceInfo info)
		{
			GameObject game_object;
			if(m_floors.ContainsKey(info.furniture.uid))
			{
				game_object = m_floors[info.furniture.uid].game_object;
				m_floors[info.furniture.uid].place_info = info;
				if (game_object != null)
				{
					game_object.transform.localPosition = info.GetPosition(m_converter);
					game_object.transform.localEulerAngles = new Vector3(0f, info.angle, 0f);
				}
			}
			else
			{
				game_object = null;
				m_floors.Add(info.furniture.uid, new FloorObject(){ place_info = info, game_object = null });
			}
			// An already loaded piece gets its accessories placed at once; otherwise they are
			// placed after the load finishes.
			if(game_object != null)
			{
				foreach(var accessory in info.furniture.accessorys)
				{
					PlacementAccessory(() => {}, game_object.transform, accessory);
				}
			}
			else
			{
				SetFurnitureStart(result =>
				{
					if(result == null)
					{
						return;
					}
					result.SetCollider();
					game_object = result.gameObject;
					result.transform.localPosition = info.GetPosition(m_converter);
					result.transform.localEulerAngles = new Vector3(0f, info.angle, 0f);
					// If the floor entry was removed while loading, the loaded object is discarded
					// instead of being stored.
					if(m_floors.ContainsKey(info.furniture.uid) == false)
					{
						DestroyFurnitureObject(game_object);
						return;
					}
					m_floors[info.furniture.uid].game_object = game_object;
					foreach(var accessory in info.furniture.accessorys)
					{
						PlacementAccessory(() => {}, game_object.transform, accessory);
					}
				}, info.furniture, info.GetPosition(m_converter), info.angle);
			}
		}

		// アタッチメントを配置する
		public void PlacementAccessory(Action dst, Transform location, Accessory accessory)
		{
			// Any previous instance with the same uid is removed first, so that the Add below does
			// not hit a duplicate key. A second placement loading at the same time replaces the one
			// that finished first.
			RemovalAccessoryFurniture(accessory.furniture.uid);
			SetFurnitureStart(result =>
			{
				if (result != null)
				{
					result.SetCollider();
					// The accessory is parented to the mount point and reset to its origin with
					// unit scale, then turned about the vertical axis by the accessory's angle.
					result.transform.parent = location;
					result.transform.localPosition = Vector3.zero;
					result.transform.localRotation = Quaternion.identity * Quaternion.AngleAxis(accessory.angle, Vector3.up);
					result.transform.localScale = Vector3.one;
					// This second removal runs after the load finishes and clears any instance
					// stored by an overlapping placement in the meantime.
					RemovalAccessoryFurniture(accessory.furniture.uid);
					m_accessorys.Add(accessory.furniture.uid, result);
				}
				dst();
			}, accessory.furniture, Vector3.zero, 0f);
		}

		// 指定した配置番号の天井家具を撤去する
		public void RemovalCeilingFurniture(int placement_no)
		{
			if(m_ceilings.ContainsKey(placement_no) == false)
			{
				return;
			}
			if(m_ceilings[placement_no] != null)
			{
				// Unity's Destroy takes effect only after the current frame's update, so the
				// furniture and its accessory list can still be read on the next lines.
				DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
				foreach(var accessory in m_ceilings[placement_no].furniture.accessorys)
				{
					RemovalAccessoryFurniture(accessory.furniture.uid);
				}
				// The slot is kept with null rather than removed, so it is still listed by
				// ceiling_furnitures.
				m_ceilings[placement_no] = null;
			}
		}

		// 指定した配置番号の壁家具を撤去する
		public void RemovalWallFurniture(int placement_no)
		{
			if(m_walls.ContainsKey(placement_no) == false)
			{
				return;
			}
			// Wall removal follows the same rules as ceiling removal, including keeping the
			// emptied slot.
			if(m_walls[placement_no] == null)
			{
				return;
			}
			DestroyFurnitureObject(m_walls[placement_no].gameObject);
			foreach(var accessory in m_walls[placement_no].furniture.accessorys)
			{
				RemovalAccessoryFurniture(accessory.furniture.uid);
			}
			m_walls[placement_no] = null;
		}

		// 指定した家具のUIDで床家具を撤去する
		public void RemovalFloorFurniture(long uid)
		{
			if(m_floors.ContainsKey(uid) == false)
			{
				return;
			}
			// A floor piece whose prefab is still loading has no game object yet, but its entry
			// and accessories are still removed.
			if(m_floors[uid].game_object != null)
			{
				DestroyFurnitureObject(m_floors[uid].game_object);
			}
			foreach(var accessory in m_floors[uid].place_info.furniture.accessorys)
			{
				RemovalAccessoryFurniture(accessory.furniture.uid);
			}
			// Unlike ceiling and wall slots, a floor entry is removed completely, so it drops out
			// of floor_furnitures and the counts.
			m_floors.Remove(uid);
		}

		// 指定した家具のUIDでアタッチメント撤去する
		public void RemovalAccessoryFurniture(long uid)
		{
			if(m_accessorys.ContainsKey(uid) == false)
			{
				return;
			}
			if(m_accessorys[uid] != null)
			{
				DestroyFurnitureObject(m_accessorys[uid].gameObject);
			}
			m_accessorys.Remove(uid);
		}

		// 指定したゲームオブジェクトの家具を撤去する
		public void RemovalFurniture(GameObject furniture_object)
		{
			// The categories are searched in the same order as in GetFurnitureObject; the method
			// returns at the first match, so only one piece is removed.
			foreach(var placement_no in m_ceilings.Keys)
			{
				if(m_ceilings[placement_no] == null)
				{
					continue;
				}
				if(m_ceilings[placement_no].gameObject == furniture_object)
				{
					RemovalCeilingFurniture(placement_no);
					return;
				}
			}
			foreach(var placement_no in m_walls.Keys)
			{
				if(m_walls[placement_no] == null)
				{
					continue;
				}
				if(m_walls[placement_no].gameObject == furniture_object)
				{
					RemovalWallFurniture(placement_no);
					return;
				}
			}
			foreach(var uid in m_floors.Keys)
			{
				if(m_floors[uid].game_object == null)
				{
					continue;
				}
				if(m_floors[uid].game_object == furniture_object)
				{
					RemovalFloorFurniture(uid);
					return;
				}
			}
			foreach(var uid in m_accessorys.Keys)
			{
				if(m_accessorys[uid] == null)
				{
					continue;
				}
				if(m_accessorys[uid].gameObject == furniture_object)
				{
					RemovalAccessoryFurniture(uid);
					return;
				}
			}
		}

		// 指定したUIDの家具を撤去する
		public void RemovalFurniture(long uid)
		{
			foreach(var placement_no in m_ceilings.Keys)
			{
				if(m_ceilings[placement_no] == null)
				{
					continue;
				}
				if(m_ceilings[placement_no].furniture.uid == uid)
				{
					RemovalCeilingFurniture(placement_no);
					return;
				}
			}
			foreach(var placement_no in m_walls.Keys)
			{
				if(m_walls[placement_no] == null)
				{
					continue;
				}
				if(m_walls[placement_no].furniture.uid == uid)
				{
					RemovalWallFurniture(placement_no);
					return;
				}
			}
			// A uid not found among ceilings and walls is passed to both floor and accessory
			// removal, and each does nothing when the uid is absent.
			RemovalFloorFurniture(uid);
			RemovalAccessoryFurniture(uid);
		}

		// すべての天井家具を撤去する
		public void ClearCeilingFurniture()
		{
			// Clearing empties every slot but keeps the slot keys themselves.
			foreach(var placement_no in m_ceilings.Keys)
			{
				RemovalCeilingFurniture(placement_no);
			}
		}

		// すべての壁家具を撤去する
		public void ClearWallFurniture()
		{
			foreach(var placement_no in m_walls.Keys)
			{
				RemovalWallFurniture(placement_no);
			}
		}

		// すべての床家具を撤去する
		public void ClearFloorFurniture()
		{
			// CompactDictionary.Keys gives a copy of the keys, so each call may remove a key from m_floors.
			foreach(var uid in m_floors.Keys)
			{
				RemovalFloorFurniture(uid);
			}
		}

		// 床家具の残り配置可能数を取得する
		public int GetRestFloorFurniturePlacementCount(int floor_furniture_max)
		{
			// Used slots are floor pieces plus the accessory counts of every ceiling, wall and
			// floor piece. For example, with a max of 10, 3 floor pieces and accessory counts of 2
			// and 4, the result is 10 - 9 = 1. If the total were 12, the negative result would be
			// clamped to 0.
			var total = m_floors.Count;
			foreach(var ceiling in m_ceilings.Values)
			{
				if(ceiling != null)
				{
					total += ceiling.furniture.GetAccessoryCount();
				}
			}
			foreach(var wall in m_walls.Values)
			{
				if(wall != null)
				{
					total += wall.furniture.GetAccessoryCount();
				}
			}
			foreach(var floor in m_floors.Values)
			{
				total += floor.place_info.furniture.GetAccessoryCount();
			}
			var space = floor_furniture_max - total;
			if(space < 0)
			{
				space = 0;
			}
			return space;
		}

		// 家具設定開始
		protected void SetFurnitureStart(Action<FurnitureObject> dst, Furniture furniture, Vector3 position, float angle)
		{
			// The coroutine runs on this component, so the result arrives in a later frame. If
			// this object is deactivated or destroyed first, the coroutine stops and dst is never
			// called.
			StartCoroutine(SetFurnitureTask(dst, furniture, position, angle));
		}

		// 家具設定タスク
		protected virtual IEnumerator SetFurnitureTask(Action<FurnitureObject> dst, Furniture furniture, Vector3 position, float angle)
		{
			// Each failure path, whether no element, no prefab or a failed instantiate, calls dst
			// with null, so callers test for null instead of catching an error.
			FurnitureElement furniture_element = furniture.furniture_element;
			if(furniture_element == null)
			{
				dst(null);
				yield break;
			}
			UnityEngine.Object prefab = null;
			// The load callback only stores the loaded asset; it is read after the yield below has
			// waited on the handle.
			var object_handle = AssetBundleManager.LoadResourceStart(((arg1, arg2) => {
				prefab = arg2;
			}), furniture_element.resource_path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);
			yield return object_handle;
			if (prefab == null)
			{
				dst(null);
				yield break;
			}
			GameObject game_object = Instantiate(prefab) as GameObject;
			if (game_object == null)
			{
				dst(null);
				yield break;
			}
			// The new object is parented under this manager but placed by world position and
			// turned about the vertical axis only.
			game_object.transform.parent = transform;
			game_object.transform.position = position;
			game_object.transform.eulerAngles = new Vector3(0f, angle, 0f);
			// A new FurnitureObject component is always added and given the requested furniture,
			// and the object is registered with the object manager before dst receives it.
			var component = game_object.AddComponent<FurnitureObject>();
			component.furniture = furniture;
			SceneManager.objectManager.AddObject(game_object);
			dst(component);
		}

		// 家具を撤去する
		protected void DestroyFurnitureObject(GameObject game_object)
		{
			// The object is unregistered from the object manager before it is destroyed, the
			// reverse of the order used when it was added.
			SceneManager.objectManager.Remove(game_object);
			Destroy(game_object);
		}

		/// <summary>
		/// Keyed by ceiling slot number; a null value marks an empty slot.
		/// </summary>
		private CompactDictionary<int, FurnitureObject> m_ceilings;
		private CompactDictionary<int, FurnitureObject> m_walls;
		/// <summary>
		/// Keyed by furniture uid; an entry can exist with no game object while its prefab is still
		/// loading.
		/// </summary>
		private CompactDictionary<long, FloorObject> m_floors;
		/// <summary>
		/// Keyed by accessory furniture uid, whichever piece the accessory is attached to.
		/// </summary>
		private CompactDictionary<long, FurnitureObject> m_accessorys;
		/// <summary>
		/// Set through the converter property; used by FloorPlaceInfo.GetPosition to turn a floor
		/// cell into a position.
		/// </summary>
		private Grid3DConverter m_converter;
		private FurnitureObject m_ceiling_pattern;
		private FurnitureObject m_wall_pattern;
		private FurnitureObject m_floor_pattern;
	}
}
