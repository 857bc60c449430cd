
/*
 * Reuses the guild room publish menu window, replacing its main message with a table string after
 * base setup.
 */
namespace MyRoomEdit
{
	public class PublishMenuWindow : global::GuildRoomEdit.PublishMenuWindow 
	{
		public static readonly string kResourcePath = "Retro/Guild/Prefabs/GuildRoomEdit/UI/PublishMenuWindow";

		protected override void Awake()
		{
			base.Awake();
			main_message_label_text = StringTable.GetStringTable(StringTable.TableData.EXEC_INFORMATION898);
		}
	}
}
