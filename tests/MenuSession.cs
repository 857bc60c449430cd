using System;
using UnityEngine;

/// <summary>
/// The field as the start leaves it for the main menu: FieldSession's game system and session,
/// with what the first scene and InitGameSystem add before the main UI (the atlas and asset
/// bundle loaders, the shortcut manager, the event system, the field's camera, the social
/// managers), the player's looks and the main UI.
/// </summary>
sealed class MenuSession : IDisposable
{
	public readonly FieldSession Field = new FieldSession();
	private readonly GameObject[] made;

	public GameServer.Server Server => Field.Server;

	public MenuSession()
	{
		var managers = new GameObject("Managers", typeof(PartyManager));
		managers.AddComponent<GuildManager>();
		managers.AddComponent<FriendManager>();
		managers.AddComponent<HelpBookManager>();
		managers.AddComponent<AchievementManager>();
		made = new[] {
			new GameObject("AtlasResourcesLoader", typeof(AtlasResourcesLoader)),
			new GameObject("AssetBundleManager", typeof(AssetBundleManager)),
			new GameObject("ShortCutManager", typeof(ShortCutManager)),
			new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem)),
			new GameObject("Main Camera", typeof(Camera), typeof(PlayerCamera)),
			managers,
		};
		EngineLoop.Step(2);
		// The player joined to its controller and its looks, as the field entry leaves them
		// (nothing in the tree joins the player's FieldPlayer and PlayerController yet).
		var player = Field.Player.GetComponent<FieldPlayer>();
		PlayerController.inst.fieldPlayer = player;
		player.Init(PlayerController.inst);
		PlayerController.inst.SetAvatar(new GameObject("Avatar"), new AvatarDisplay());
		UIManager.inst.CreateMainUI();
	}

	/// <summary>Opens a menu as its entry on the main menu does; the window it made, or null.</summary>
	public GameObject Open(MainMenuExec.UIManagerKind kind)
	{
		MainMenuExec.CreateUIManager(kind);
		EngineLoop.Step(2);
		return GameSystem.inst.nowWindowManager;
	}

	/// <summary>
	/// The player's status as the server gives it (ChrStatResponsePacket): 100 HP and SP, the job,
	/// level 1, zeros for the rest.
	/// </summary>
	public void AnswerStatus(int jobNo)
	{
		Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(jobNo));
	}

	public void Dispose()
	{
		foreach (GameObject o in made)
		{
			UnityEngine.Object.DestroyImmediate(o);
		}
		Field.Dispose();
	}
}
