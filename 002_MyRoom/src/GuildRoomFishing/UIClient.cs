/*
 * After base.Awake, installs fishing texts, gives 2 to status kind and frame manager, and opens
 * the root window through the fishing factory.
 */
using UnityEngine;

namespace GuildRoomFishing {
public class UIClient : GuildRoomField.UIClient
{
	protected override void Awake()
	{
		base.Awake();

		//fishingの部分の定義。
		this.text_manager = new TextManager(this.status_manager);
        this.status_manager.kind = 2;
		this.frame_manager = new GuildRoomField.FrameManager(2);
	}

	public override void CreateWindow()
	{
		var factory = this.gameObject.AddComponent<WindowFactory>();
		factory.client = this;
		factory.CreateWindow((int)GuildRoomField.WindowFactory.WindowType.root);
	}

}
}
