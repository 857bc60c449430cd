/*
 * Lets the user slide one piece of furniture over a floor grid, then either place it or put it
 * back. The constructor reads the grid's cell counts, cell size and origin from constant data into
 * a GridWorld and a Grid3DConverter that it shares with the GridMoveController. MovementSrart
 * records the piece's starting cell and angle and hands its block to the controller. Update then
 * turns stick input and taps into cell steps and rotations each frame. PlacementFurniture or
 * PlacementCancel ends the session through the edit manager. edit_manager must be set before
 * MovementSrart, and MovementSrart must run before CanPlacement, PlacementFurniture,
 * PlacementCancel and Update, all of which read its results.
 */
using System.Globalization;
using UnityEngine;
using GuildRoom;

namespace GuildRoomEdit
{
    //家具を移動することに特化したマネージャークラスです
    public class FurnitureMoveManager : IFurnitureMoveManager
    {
        /// <summary>
        /// Its grid_block is what CanPlacement, PlacementFurniture and Update read, so
        /// MovementSrart must have initialised it first.
        /// </summary>
        GridMoveController m_controller;
        IEditManager m_edit_manager;

        /// <summary>
        /// Holds blocks keyed by furniture uid, added by AddFloorPlaceInfo and PlacementFurniture;
        /// the wall and overlap checks run against it.
        /// </summary>
        GridWorld m_world = new GridWorld();
        Grid3DConverter m_3d_converter = new Grid3DConverter();

        /// <summary>
        /// Start state of the moving piece: its cell and angle let PlacementCancel restore the
        /// block, and its furniture is what PlacementFurniture commits.
        /// </summary>
        FloorPlaceInfo m_place_info = new FloorPlaceInfo();

        /// <summary>
        /// Fractions of a cell of stick movement, carried between frames; Update turns the whole
        /// parts into steps.
        /// </summary>
        Vector3 m_velocity;

        public FurnitureMoveManager()
        {

            //グリッド移動するためのコンポーネント
            m_controller = GridMoveController.Find();
            // The controller and the world use this one converter, so cell positions map to 3D
            // with the same cell size and origin.
            m_controller.converter = m_3d_converter;
            // Kept hidden until MovementSrart begins a session.
            m_controller.grid_visible = false;

            //3D変換用にワールドをセット
            m_3d_converter.grid_world = m_world;

            //定数エレメントから取ってくる
            ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_FURNITURE_GRID_SIZE);

            //初期値
            int inner_width = 24;
            int inner_height = 32;
            float grid_size = 1.0f;

            // When the constant is missing, the defaults of 24 by 32 cells and 1.0 per cell stay.
            if (!(const_element is null))
            {
                // TryParse writes 0 when it fails, so an entry that is present but unreadable
                // gives 0 rather than the default; the floats use the invariant culture, so "1.5"
                // parses the same on every locale.
                int.TryParse(const_element.value[0], out inner_width);
                int.TryParse(const_element.value[1], out inner_height);
                float.TryParse(const_element.value[2], NumberStyles.Float, CultureInfo.InvariantCulture, out grid_size);
            }

            //ワールドの描画領域（左上中心にずらす)
            int half_width = -inner_width / 2;
            // The bounds run from -n/2 to n/2, one less on the far side when n is even, so the
            // field spans exactly n cells around 0: width 24 gives -12..11, height 32 gives
            // -16..15, and width 5 gives -2..2 because integer division truncates.
            int bottom = -half_width;

            int half_height = -inner_height / 2;
            int top = -half_height;

            if(inner_width % 2 == 0)
            {
                bottom -= 1;
            }

            if (inner_height % 2 == 0)
            {
                top -= 1;
            }

            // field_right and field_bottom take the far bounds, which are held in bottom and top.
            m_world.field_left = half_width;
            m_world.field_right = bottom;
            m_world.field_top = half_height;
            m_world.field_bottom = top;

            //1グリッドのサイズをセット
            m_3d_converter.grid_size = grid_size;
            const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_FURNITURE_FIRST_POSITION);

            // Stays at zero on every axis when the constant is missing, and any axis whose value
            // is unreadable also gets 0.
            Vector3 first_grid_position = new Vector3();

            if (!(const_element is null))
            {
                float.TryParse(const_element.value[0], NumberStyles.Float, CultureInfo.InvariantCulture, out first_grid_position.x);
                float.TryParse(const_element.value[1], NumberStyles.Float, CultureInfo.InvariantCulture, out first_grid_position.y);
                float.TryParse(const_element.value[2], NumberStyles.Float, CultureInfo.InvariantCulture, out first_grid_position.z);
            }

            m_3d_converter.first_gird_position = first_grid_position;
        }

        public IEditManager edit_manager
        {
            set
            {
                m_edit_manager = value;
            }
        }

        public GridWorld grid_world
        {
            get
            {
                return m_world;
            }
        }

        //グリッド情報を返す
        public Grid3DConverter converter
        {
            get
            {
                return m_3d_converter;
            }
        }

        /// <summary>
        /// Registers a piece that is already placed under its uid; floor z becomes grid y, and a
        /// piece with no furniture element gets a one-cell grid with no category.
        /// </summary>
        public void AddFloorPlaceInfo(FloorPlaceInfo place_info)
        {
            GridBlock block = new GridBlock
            {
                x = place_info.placement_x,
                y = place_info.placement_z,
                grids = new bool[][] { new bool[1] },
                angle = place_info.angle
            };

            //エレメントがあるか調べる
            FurnitureElement element = place_info.furniture.furniture_element;

            if (!(element is null))
            {
                //存在すれば、グリッドをセットする
                block.grids = element.grid;
                block.category = element.grid_category;
            }

            //ワールドに追加する
            m_world.AddBlock(place_info.furniture.uid, block);
        }

        /// <summary>
        /// Starts a move session. A piece the world does not know gets a new block that is not
        /// added to the world; only PlacementFurniture adds it.
        /// </summary>
        public void MovementSrart(Furniture furniture, GameObject display_object)
        {
            //家具の位置を取ってくる
            GridBlock block = m_world.GetBlock(furniture.uid);

            //もしnullなら、新しく作って中央に置く
            if (block is null)
            {
                block = new GridBlock();

                //家具のエレメントを取ってくる
                FurnitureElement element = furniture.furniture_element;

                if (element is null)
                {
                    block.grids = new bool[][] { new bool[1] };
                }
                else
                {
                    block.grids = element.grid;
                    block.category = element.grid_category;
                }

                // Negating half the footprint puts the block's middle at cell 0, the centre of the
                // field.
                block.x = -block.width / 2;
                block.y = -block.height / 2;
            }

            //家具のオブジェクトを取ってくる、無ければ新しく付ける
            FurnitureObject furniture_object = display_object.GetComponent<FurnitureObject>();

            // Uses Unity's == null, so a destroyed component also counts as missing.
            if (furniture_object == null)
            {
                furniture_object = display_object.AddComponent<FurnitureObject>();
            }

            furniture_object.furniture = furniture;
            furniture_object.SetCollider();

            m_place_info = new FloorPlaceInfo
            {
                furniture = furniture,
                placement_x = block.x,
                placement_z = block.y,
                angle = block.angle
            };

            //床家具データの取得
            FloorPlaceInfo floor_place_info = m_edit_manager.GetFloorFurniture(furniture.uid);

            // For a piece that is already on the floor, the angle saved by the edit manager wins
            // over the block's angle.
            if (!(floor_place_info is null))
            {
                m_place_info.angle = floor_place_info.angle;
            }

            //移動コントローラに情報を委譲
            m_controller.Init(furniture_object.gameObject, block);

            m_controller.grid_visible = true;
            m_controller.display_object_y = 1.0f;
            // Resetting the accumulator keeps leftover motion from an earlier session out of this
            // one.
            m_velocity = Vector3.zero;
        }

        //設置出来るか確認
        public bool CanPlacement()
        {
            //壁にめり込んでないか
            if (m_world.IsOverWall(m_controller.grid_block, 0, 0) > 0)
            {
                return false;
            }

            //他の家具とめり込んでないか
            if (m_world.IsOverlapping(m_controller.grid_block))
            {
                return false;
            }

            // True only when IsOverWall with no offset reports no wall overlap and the block
            // overlaps no other block.
            return true;
        }

        public void PlacementFurniture()
        {
            //設置完了 先ほどの家具に今回の配置情報を追加して渡す
            FloorPlaceInfo place_info = new FloorPlaceInfo { furniture = m_place_info.furniture };

            // Grid y becomes floor z, the same mapping that AddFloorPlaceInfo uses.
            place_info.placement_x = m_controller.grid_block.x;
            place_info.placement_z = m_controller.grid_block.y;
            place_info.angle = m_controller.angle;
            // The world takes the controller's final block, so later overlap checks for other
            // pieces see its new cell.
            m_world.AddBlock(m_place_info.furniture.uid, m_controller.grid_block);

            m_edit_manager.PlacementFloorFurniture(place_info, m_controller.display_object);
            m_controller.grid_visible = false;
        }

        //設置取り消し
        public void PlacementCancel()
        {
            //元の場所に戻す
            FloorPlaceInfo place_info = m_edit_manager.GetFloorFurniture(m_place_info.furniture.uid);
            // The world block is restored only when the piece was already on the floor and the
            // world holds its block.
            GridBlock block = m_world.GetBlock(m_place_info.furniture.uid);

            if (!(place_info is null))
            {
                if (!(block is null))
                {
                    block.x = m_place_info.placement_x;
                    block.y = m_place_info.placement_z;
                    block.angle = m_place_info.angle;
                }
            }

            // Layout edit: a placed piece's moving copy stands in its old place; a new
            // piece's copy goes, the piece staying in storage.
            if (place_info is null)
            {
                Object.Destroy(m_controller.display_object);
            }
            else
            {
                // The edit manager gets back the floor data it already held, carrying the start
                // cell and angle.
                m_edit_manager.PlacementFloorFurniture(place_info, m_controller.display_object);
            }

            m_controller.grid_visible = false;
        }

        public void Remove(long uid)
        {
            // After this, wall and overlap checks no longer see this piece.
            m_world.RemoveBlock(uid);
        }

        public void Clear()
        {
            // Overlap checks see no other pieces until blocks are added again.
            m_world.Clear();
        }

        /// <summary>
        /// Runs once per frame during a session: stick input becomes whole-cell steps, each axis
        /// blocked separately by the walls, and a tap on the moving piece rotates it.
        /// </summary>
        public void Update()
        {
            //タッチ情報を取ってくる
            Vector2 analog_direction = TouchButtonManager.GetAnalogData(0);
            
            //カメラの向きを取る
            Vector3 forward_direction = Camera.main.transform.forward;

            //カメラの向きをy成分無しで扱いたいので正規化してベクトルを握りつぶす
            forward_direction.y = 0.0f;
            // Normalising after the flattening keeps the stick speed independent of camera tilt;
            // if the camera looks straight down, forward flattens to zero and only sideways motion
            // remains.
            forward_direction.Normalize();

            Vector3 right_direction = Camera.main.transform.right;

            right_direction.y = 0.0f;
            right_direction.Normalize();

            //送信された値からその方向ベクトルとタッチ情報を認識して移動情報を作る
            Vector3 velocity = (forward_direction * analog_direction.y) + (right_direction * analog_direction.x);

            //小さな入力は無視する
            if (Mathf.Abs(velocity.x) < 0.3f)
            {
                // The 0.3 dead zone is applied per world axis after the camera projection, so
                // small stick drift moves nothing.
                velocity.x = 0.0f;
            }

            if (Mathf.Abs(velocity.z) < 0.3f)
            {
                velocity.z = 0.0f;
            }

            //移動
            velocity *= 5.0f * Time.deltaTime;
            // Full stick gives 5 cells per second, so at 60 fps about 0.083 is added per frame,
            // roughly one cell every 12 frames; the sign flip turns positive world z into a
            // negative grid y step.
            velocity.z *= -1.0f;
            m_velocity += velocity;

            //その位置にマスを動かして
            int x= (int)m_velocity.x;
            // The int cast truncates toward zero, so a step fires once the accumulated value
            // reaches +1 or -1.
            int y = (int)m_velocity.z;

            //動かした分は蓄積から引く
            m_velocity.x -= x;
            m_velocity.z -= y;

            if (velocity.sqrMagnitude == 0.0f)
            {
                // With no input this frame the leftover fraction is dropped, so releasing the
                // stick never produces a late step.
                m_velocity = Vector3.zero;
            }

            //壁のチェックを行う
            int out_x;
            int out_y;

            int flag = m_world.IsOverWall(m_controller.grid_block, x, y);

            // Bit 1 of the flag cancels x and bit 2 cancels y; for example, flag 2 keeps x and
            // zeroes y, so the piece slides along the wall.
            x *= 1- (flag & 1);
            y *= 1- ((flag & 2) >> 1);

            m_controller.Move(x, y);

            //このフレームでタップされたか
            Vector2 tap_position;
            Ray ray;
            RaycastHit[] hit;
            // Any hit along the 50-unit ray counts, not only the nearest one, and hits whose
            // transform is null are skipped.
            if (TapManager.GetTapPosition(out tap_position))
            {
                ray = Camera.main.ScreenPointToRay(new Vector3(tap_position.x, tap_position.y, 0.0f));
                hit = Physics.RaycastAll(ray, 50.0f);

                for (int i= 0; i < hit.Length; i++)
                {
                    RaycastHit temp = hit[i];

                    if (temp.transform == null)
                    {
                        continue;
                    }

                    //同一のディスプレイオブジェクト、つまり操作中の家具かどうか
                    if (temp.transform == m_controller.display_object.transform)
                    {
                        //90度回転させる
                        m_controller.Rotate90();

                        //壁にめり込んだら戻す
                        // The piece is pushed back inside the walls and keeps its new angle.
                        if (m_world.IsOverWall(m_controller.grid_block, out out_x, out out_y))
                        {
                            m_controller.Move(-out_x, -out_y);
                        }

                        // One rotation per tap; the loop stops at the first hit on the moving
                        // piece.
                        return;
                    }
                }
            }
        }
    }
}
