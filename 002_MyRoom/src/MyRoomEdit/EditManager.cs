/*
 * Builds and edits the my-room furniture layout by extending the guild room edit manager with
 * room-size-dependent ceiling and wall slots. SetRoomSize must run first: it stores the size id
 * and size element and pre-creates empty numbered slots in the inherited ceilings and walls
 * tables. Each placement method looks up the slot's position and angle for the current size and
 * makes sure the slot exists. It then either clears the slot (furniture id zero or less) or hands
 * the furniture to SetFurnitureStart with a callback that swaps the new object into the slot.
 * SetFurnitureTask is the loading coroutine: it fetches the prefab through the size element's
 * resource path, instantiates it under this manager, positions it and reports the resulting
 * FurnitureObject, or null on failure.
 */
using System.Collections;
using UnityEngine;
using GuildRoomEdit;
using GuildRoom;

namespace MyRoomEdit
{
    public class EditManager : GuildRoomEdit.EditManager
    {
        /// <summary>
        /// マイルーム広さID(これが0だったら設置不可)
        /// </summary>
        private int m_room_size_id = 0;

        /// <summary>
        /// マイルーム広さ設定
        /// </summary>
        private MyRoomSizeElement m_room_size_element;

        public EditManager()
        {

        }

        /// <summary>
        /// Creates a new GameObject and attaches this component to it, returning the component
        /// rather than the GameObject.
        /// </summary>
        public static EditManager Create()
        {
            GameObject obj = new GameObject("MyRoomEditManager");
            return obj.AddComponent<EditManager>();
        }

        /// <summary>
        /// An empty override, so whatever the base class's Awake does is not run for this subclass.
        /// </summary>
        protected override void Awake()
        {
        }

        /// <summary>
        /// マイルームサイズによって設置可能スポット設定
        /// </summary>
        /// <param name="room_size_id"></param>
        public void SetRoomSize(int room_size_id)
        {
            // Every later placement lookup is keyed by this id, so it is set before the counts are
            // read.
            m_room_size_id = room_size_id;

            // マイルームサイズ情報取得
            int max_ceiling = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.GetNumberPlaced(m_room_size_id, (int)MyRoom.FurnitureType.CEILING);
            int max_wall = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.GetNumberPlaced(m_room_size_id, (int)MyRoom.FurnitureType.WALL);

            // Kept for SetFurnitureTask, which builds each prefab path from this element, so no
            // furniture can load until SetRoomSize has run.
            m_room_size_element = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(m_room_size_id);

            // データの作成(リセット)
            for (int i = 1; i <= max_ceiling; i++)
            {
                // Slot numbers are 1-based and inclusive: a size allowing 3 ceiling items creates
                // slots 1, 2 and 3, each holding null until furniture is placed.
                ceilings.Add(i, null);
            }

            for (int i = 1; i <= max_wall; i++)
            {
                walls.Add(i, null);
            }
        }

        /// <summary>
        /// 天井用家具設置処理
        /// </summary>
        /// <param name="dst"></param>
        /// <param name="placement_no"></param>
        /// <param name="furniture"></param>
        public override void PlacementCeilingFurniture(System.Action dst, int placement_no, GuildRoom.Furniture furniture)
        {
            // A slot number with no placement data for the current room size and type returns at
            // once, and dst is not called in that case.
            var placement_data = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (int)MyRoom.FurnitureType.CEILING);
            if (placement_data == null) { return; }

            // 家具設置データ復旧時に空の情報を作る為、空いていなければ作る
            if (!ceilings.ContainsKey(placement_no))
            {
                ceilings.Add(placement_no, null);
            }

            // An id of zero or less means the slot should be empty: any existing object is
            // destroyed and dst is called synchronously, with no load.
            if (furniture.id <= 0)
            {
                if (ceilings[placement_no] != null)
                {
                    DestroyFurnitureObject(ceilings[placement_no].gameObject);
                }
                dst();
            }
            else
            {
                // The callback receives the loaded object, or null if loading failed; on null, the
                // slot keeps its current furniture but dst is still called.
                SetFurnitureStart(
                    (result) =>
                    {
                        if (result != null)
                        {
                            // 家具に当たり判定設定
                            result.SetCollider();

                            // The old object is destroyed only after the replacement has loaded,
                            // so the slot is not left visibly empty while the prefab loads.
                            if (ceilings[placement_no] != null)
                            {
                                DestroyFurnitureObject(ceilings[placement_no].gameObject);
                            }
                            ceilings[placement_no] = result;
                        }
                        dst();
                    },
                    furniture,
                    placement_data.position,
                    placement_data.angle);
            }
        }

        /// <summary>
        /// 天井と付属品を設置
        /// </summary>
        /// <param name="placement_no"></param>
        /// <param name="furniture"></param>
        public override void PlacementStartCeilingAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture)
        {
            var placement_data = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (int)MyRoom.FurnitureType.CEILING);
            if (placement_data == null) { return; }

            // 家具設置データ復旧時に空の情報を作る為、空いていなければ作る
            if (!ceilings.ContainsKey(placement_no))
            {
                ceilings.Add(placement_no, null);
            }

            if (furniture.id <= 0)
            {
                if (ceilings[placement_no] != null)
                {
                    DestroyFurnitureObject(ceilings[placement_no].gameObject);
                }
            }
            else
            {
                // Unlike PlacementCeilingFurniture there is no completion callback, so callers
                // cannot tell when the ceiling and its accessories are in place.
                SetFurnitureStart(
                    (result) =>
                    {
                        if (result != null)
                        {
                            // 家具に当たり判定設定
                            result.SetCollider();

                            if (ceilings[placement_no] != null)
                            {
                                DestroyFurnitureObject(ceilings[placement_no].gameObject);
                            }
                            ceilings[placement_no] = result;

                            // Each accessory is positioned from the newly placed object's location
                            // for the accessory's placement_no, so accessories are placed only
                            // after their parent has loaded; their completion callbacks do
                            // nothing.
                            foreach (var accessory in furniture.accessorys)
                            {
                                PlacementAccessory(
                                    () =>
                                    {

                                    },
                                    result.GetLocation(accessory.placement_no),
                                    accessory);
                            }
                        }
                    },
                    furniture,
                    placement_data.position,
                    placement_data.angle);
            }
        }

        /// <summary>
        /// Same flow as PlacementCeilingFurniture, but uses WALL placement data and the walls
        /// slots.
        /// </summary>
        public override void PlacementWallFurniture(System.Action dst, int placement_no, GuildRoom.Furniture furniture)
        {
            var placement_data = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (int)MyRoom.FurnitureType.WALL);
            if (placement_data == null) { return; }

            // 家具設置データ復旧時に空の情報を作る為、空いていなければ作る
            if (!walls.ContainsKey(placement_no))
            {
                walls.Add(placement_no, null);
            }

            if (furniture.id <= 0)
            {
                if (walls[placement_no] != null)
                {
                    DestroyFurnitureObject(walls[placement_no].gameObject);
                }
                dst();
            }
            else
            {
                SetFurnitureStart(
                    (result) =>
                    {
                        if (result != null)
                        {
                            // 家具に当たり判定設定
                            result.SetCollider();

                            if (walls[placement_no] != null)
                            {
                                DestroyFurnitureObject(walls[placement_no].gameObject);
                            }
                            walls[placement_no] = result;
                        }
                        dst();
                    },
                    furniture,
                    placement_data.position,
                    placement_data.angle);
            }
        }

        /// <summary>
        /// Wall counterpart of PlacementStartCeilingAndAccessoryFurniture, with the same accessory
        /// handling and no completion callback.
        /// </summary>
        public override void PlacementStartWallAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture)
        {
            var placement_data = GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.Find(m_room_size_id, placement_no, (int)MyRoom.FurnitureType.WALL);
            if (placement_data == null) { return; }

            // 家具設置データ復旧時に空の情報を作る為、空いていなければ作る
            if (!walls.ContainsKey(placement_no))
            {
                walls.Add(placement_no, null);
            }

            if (furniture.id <= 0)
            {
                if (walls[placement_no] != null)
                {
                    DestroyFurnitureObject(walls[placement_no].gameObject);
                }
            }
            else
            {
                SetFurnitureStart(
                    (result) =>
                    {
                        if (result != null)
                        {
                            // 家具に当たり判定設定
                            result.SetCollider();

                            if (walls[placement_no] != null)
                            {
                                DestroyFurnitureObject(walls[placement_no].gameObject);
                            }
                            walls[placement_no] = result;

                            foreach (var accessory in furniture.accessorys)
                            {
                                PlacementAccessory(
                                    () =>
                                    {

                                    },
                                    result.GetLocation(accessory.placement_no),
                                    accessory);
                            }
                        }
                    },
                    furniture,
                    placement_data.position,
                    placement_data.angle);
            }
        }

        /// <summary>
        /// Coroutine that reports exactly one result through dst, except when this manager's
        /// GameObject is gone after loading, in which case it ends silently.
        /// </summary>
        protected override IEnumerator SetFurnitureTask(System.Action<GuildRoomEdit.FurnitureObject> dst, GuildRoom.Furniture furniture, Vector3 position, float angle)
        {
            var furniture_element = furniture.furniture_element;
            if (furniture_element == null)
            {
                dst(null);
                yield break;
            }

            Object prefab = null;
            // Yielding on the load coroutine suspends this task until the asset bundle request has
            // finished and its callback has run.
            yield return AssetBundleManager.LoadResourceStart
                (
                    (arg1, arg2) =>
                    {
                        prefab = arg2;

                        // ロード中に削除してたら削除
                        if (!this)
                        {
                            prefab = null;
                        }
                    },
                    m_room_size_element.GetResourcePath(furniture_element),
                    AssetBundleManager.UnloadTiming.SceneLoad,
                    AssetBundleManager.LOAD_PRIORITY.NORMAL
                );

            // ロード失敗したら何もしない
            if (prefab == null)
            {
                dst(null);
                yield break;
            }

            if (!gameObject)
            {
                yield break;
            }

            // ロード完了したら設置
            GameObject furniture_obj = Instantiate(prefab) as GameObject;
            // Parenting under the manager means the furniture is destroyed together with the
            // manager's GameObject.
            furniture_obj.transform.parent = transform;

            // 動的に当たり判定として家具を設置
            GuildRoomEdit.FurnitureObject furniture_object = furniture_obj.AddComponent<GuildRoomEdit.FurnitureObject>();

            furniture_object.furniture = furniture;
            furniture_obj.transform.position = position;
            // Only the yaw is applied from placement data; pitch and roll are forced to zero.
            furniture_obj.transform.eulerAngles = new Vector3(0.0f, angle, 0);

            // オブジェクトマネージャーに追加
            SceneManager.objectManager.AddObject(furniture_obj);

            // Called last so the callback sees a fully positioned and registered object.
            dst(furniture_object);
        }
    }
}
