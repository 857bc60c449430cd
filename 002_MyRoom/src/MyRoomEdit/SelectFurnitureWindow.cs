/*
 * Subclasses the guild-room furniture picker so that tapping a furniture bar shows a status
 * preview and records the chosen furniture. Awake builds one BarCommand around the window's
 * status_preview and registers it, and the select_furniture override reads back whatever that
 * command last stored. SetFurnitureStatusPreviewInfoFactory must run after Awake, because the
 * command exists only from then on. It must also run before any bar is executed, since Execute
 * uses the factory without a null check.
 */
namespace MyRoomEdit
{
    public class SelectFurnitureWindow : GuildRoomEdit.SelectFurnitureWindow
    {
        public class BarCommand : IBarCommand
        {
            private StatusPreviewUI m_status_preview                                                = null;
            private GuildRoom.Furniture m_select_furniture                                          = null;
            private MyRoom.IStatusPreviewInfoFactory m_furniture_status_preview_info_factory        = null;

            public BarCommand(StatusPreviewUI status_preview)
            {
                m_status_preview = status_preview;
            }

            /// <summary>
            /// Null until Execute has run once.
            /// </summary>
            public GuildRoom.Furniture select_furniture
            {
                get
                {
                    return m_select_furniture;
                }
            }

            public MyRoom.IStatusPreviewInfoFactory furniture_status_preview_info_factory
            {
                set
                {
                    m_furniture_status_preview_info_factory = value;
                }
            }

            /// <summary>
            /// Assumes bar.MetaData is a FurnitureBar.BarMetaData, and any other type throws
            /// InvalidCastException at the cast. The preview is set before the selection is stored,
            /// so if building the preview throws, select_furniture keeps its old value.
            /// </summary>
            public virtual void Execute(BarBase bar)
            {
                GuildRoom.FurnitureBar.BarMetaData metadata = (GuildRoom.FurnitureBar.BarMetaData)bar.MetaData;
                m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(metadata.furniture.id));
                m_select_furniture = metadata.furniture;
            }
        }

        private BarCommand m_pattern_bar_command = null;
        public override GuildRoom.Furniture select_furniture
        {
            get
            {
                return m_pattern_bar_command.select_furniture;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_pattern_bar_command = new BarCommand(status_preview);
            SetBarCommand(m_pattern_bar_command);
        }

        public void SetFurnitureStatusPreviewInfoFactory(MyRoom.IStatusPreviewInfoFactory factory)
        {
            m_pattern_bar_command.furniture_status_preview_info_factory = factory;
        }

        public static readonly string kResourcePath = "WindowPrefab/MyRoom/SelectFurnitureWindow";
    }
}
