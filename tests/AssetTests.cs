using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Title, downloads and assets: asset bundles that AssetBundleManager loads from the stand-in
/// server's resource folder for the first login's motions (DownloadAssetBundle), the field's
/// effects (EffectManager) and the title's additional download (ResourceDownload); the colour and
/// grey atlas pairs that AtlasResources hands to the screens, and the web API requests of WWWUtil
/// against the stand-in server's HTTP port.
/// </summary>
[Collection("Engine")]
public class AssetTests
{
	private class Caller : MonoBehaviour
	{
	}

	// The resource server's folder (served by the stand-in server) and the asset bundle manager
	// that the start makes through CommonApi.InitAssetBundleManagerStart with the server's
	// resource address. Its revision list is not read: the list's zip path is cut at a hidden
	// string (Substring(0, -1) throws), so the manager loads with no version table.
	private sealed class ResourceServer : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "asset-tests-" + Guid.NewGuid().ToString("N"));
		public readonly StringWriter Log = new StringWriter();
		public readonly GameServer.Server Server;
		private readonly ServerInfo savedServer = ServerInfo.currentServerInfo;
		private readonly TorrelixSetting savedSetting = TorrelixSetting.Instance;
		private readonly string savedData = EngineLoop.PersistentDataPath;

		public ResourceServer()
		{
			Directory.CreateDirectory(Folder);
			EngineLoop.PersistentDataPath = Path.Combine(Folder, "persistent");
			PlayerPrefs.DeleteAll();
			Server = new GameServer.Server(0, 0, Folder) { LogTo = Log };
			ServerInfo.currentServerInfo = new ServerInfo(false, 1, "stand-in", "localhost", Server.Port, "http://127.0.0.1:" + Server.HttpPort + "/", string.Empty, "localhost/", ProxyWebSiteCode.Jp);
			TorrelixSetting.Instance = new TorrelixSetting();
			CommonApi.InitAssetBundleManagerStart(error => { }, ServerInfo.currentServerInfo.ResourceServerUrl);
		}

		public int Requests(string path)
		{
			lock (Log) {
				return Log.ToString().Split(path).Length - 1;
			}
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Server.Dispose();
			ServerInfo.currentServerInfo = savedServer;
			TorrelixSetting.Instance = savedSetting;
			PlayerPrefs.DeleteAll();
			EngineLoop.PersistentDataPath = savedData;
			Directory.Delete(Folder, true);
		}
	}

	// An asset bundle (a zip of its assets) in a resource server's folder at the address the
	// manager asks for: the path and the bundle suffix (a hidden string).
	private static void Bundle(string folder, string path, string entry, byte[] data)
	{
		string file = Path.Combine(folder, path + Module.gxl<string>(1711728121u));
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
		using (Stream stream = zip.CreateEntry(entry).Open()) {
			stream.Write(data, 0, data.Length);
		}
	}

	// Steps frames until the load that LoadResourceStart started hands back its error and asset.
	private static UnityEngine.Object Load(string path, out string error)
	{
		string loadError = "not called";
		UnityEngine.Object loaded = null;
		Coroutine load = AssetBundleManager.LoadResourceStart((e, asset) => { loadError = e; loaded = asset; }, path);
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(load), 2000, 5));
		error = loadError;
		return loaded;
	}

	// An asset loaded through AssetBundleManager.LoadResourceStart (as the effect, sound and
	// model loaders ask for one): its bundle is downloaded from the resource server and its main
	// asset handed back and kept in memory, so the next load of the path makes no request; a path
	// the server lacks gives the download's error and no asset.
	[Fact]
	public void LoadResourceDownloadsTheBundleOnceAndAMissingOneGivesItsError()
	{
		using (var resources = new ResourceServer()) {
			Bundle(resources.Folder, "Prefabs/Effect/E_HIT", "E_HIT.txt", Encoding.UTF8.GetBytes("hit effect"));
			string error;
			UnityEngine.Object hit = Load("Prefabs/Effect/E_HIT", out error);
			Assert.Null(error);
			Assert.Equal("hit effect", Assert.IsType<TextAsset>(hit).text);
			Assert.Same(hit, Load("Prefabs/Effect/E_HIT", out error));
			Assert.Equal(1, resources.Requests("Prefabs/Effect/E_HIT"));

			Assert.Null(Load("Prefabs/Effect/E_NONE", out error));
			Assert.StartsWith("404", error);
		}
	}

	// The first login's asset download that the start begins (InitGameSystem adds
	// DownloadAssetBundle; the field login waits on it): once the bundle manager has the resource
	// server's address, the shipped system motions marked for the first load are downloaded into the
	// game's clips, each file once; the last one the server lacks is named as the failed download,
	// one not marked is not asked for, the progress ends at 100 and the device's first-login mark is set.
	[Fact]
	public void FirstLoginDownloadLoadsTheFirstMotionsAndNamesTheMissingOne()
	{
		string folder = Path.Combine(Path.GetTempPath(), "motions-" + Guid.NewGuid().ToString("N"));
		Bundle(folder, "Motion/sys@sys_run", "sys_run.anim", new byte[1]);
		try {
			StartTests.WithStart((server, log) =>
			{
				server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
				StartTests.SignIn();
				StartTests.Shown<TitleWindowExec>();
				DownloadAssetBundle download = SceneManager.dlAssetBundle;
				Assert.True(download.IsFirstLoginLoad);
				Assert.True(EngineLoop.StepUntil(() => download.IsDoneForLogin, 2000, 5));
				Assert.IsType<AnimationClip>(GlobalResources.GLOBAL_RESOURCES.motionAnimClip["Motion/sys@sys_run"]);
				Assert.Equal("Motion/sys@sys_damage", download.PathDownloadFailed);
				lock (log) {
					Assert.Single(Array.FindAll(log.ToString().Split('\n'), line => line.Contains("/Motion/sys@sys_run" + Module.gxl<string>(1711728121u) + " ")));
					Assert.DoesNotContain("Motion/sys@sys_dead_d", log.ToString());
				}
				Assert.Equal(100, download.CurrentProgressForLogin);
				Assert.Equal(1, PlayerPrefs.GetInt("FirstLoginLoad", 0));
			}, folder);
		} finally {
			GlobalResources.GLOBAL_RESOURCES.motionAnimClip.Remove("Motion/sys@sys_run");
			Directory.Delete(folder, true);
		}
	}

	// An effect that the field asks the game system's EffectManager for by its id (as the mob
	// manager asks for a summon's spawn effect, the shipped "spawn"): the first request starts
	// downloading its prefab from the resource server and makes nothing yet; once loaded, a request
	// makes a copy at the asked place, hidden until the manager shows it on the next frame, and the
	// manager removes it when its time is up.
	[Fact]
	public void FieldEffectIsDownloadedThenMadeShownAndRemovedWhenItsTimeIsUp()
	{
		using var field = new FieldSession();
		var log = new StringWriter();
		field.Server.LogTo = log;
		EffectManager manager = SceneManager.effectManager;
		Vector3 place = new Vector3(1f, 2f, 3f);
		Func<GameObject> make = () => manager.MakeEffect("spawn", place, Quaternion.identity, 0.2f, 0f, 1f, null, AvatarUtilBase.GraphicsQualityType.high);
		Assert.Null(make());
		GameObject effect = null;
		Assert.True(EngineLoop.StepUntil(() => (effect = make()) != null, 2000, 5));
		lock (log) Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "Effect/Effect/E_SPAWN"));
		Assert.Equal(place, effect.transform.position);
		Assert.False(effect.activeSelf);
		EngineLoop.Step();
		Assert.True(effect.activeSelf);
		Assert.True(EngineLoop.StepUntil(() => effect == null, 2000, 5));
	}

	// The title's download button (TitleWindowExec makes a ResourceDownload): it asks first;
	// on yes it lists each shipped field's map (field 1, the six housing fields, the paid boss
	// field, the VS field, the mine, the dungeon's two, the two forts' and the defense field (79), all on field 1's map, which the list names for each), the map's collider and the background once, and the
	// slime's and the cannon's (mob 900) models and materials, checks each against the cache and fetches those the app lacks (the
	// stand-in's Resources holds a blank prefab for every path, so each counts as shipped and none
	// is fetched), its check's progress rising with each field and monster to the whole, then
	// reports success; the player's OK ends it.
	[Fact]
	public void TitleDownloadAsksThenListsTheMapsAndMonstersAndReportsSuccess()
	{
		StartTests.WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			StartTests.SignIn();
			StartTests.Shown<TitleWindowExec>();
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("BTN#ResourceDownload"), 2000, 5));
			ResourceDownload download = StartTests.Shown<ResourceDownload>();
			var states = new System.Collections.Generic.List<ResourceDownload.State>();
			download.onStateChanged.AddListener(states.Add);
			var checks = new System.Collections.Generic.List<float>();
			download.onCheckProgressChanged.AddListener(checks.Add);
			StartTests.Shown<YesNoWindow>();
			Assert.True(EngineLoop.StepUntil(() => Taps.Press("Button_OK"), 2000, 5));
			OKWindow done = StartTests.Shown<OKWindow>();
			// The question's and the end's texts, in the English pack.
			Assert.Equal("The download is complete.", done.transform.Find("ConservationContent/Label").GetComponent<UILabel>().text);
			Assert.Equal(new[] { ResourceDownload.State.PathCheck, ResourceDownload.State.PrevLoad, ResourceDownload.State.Download, ResourceDownload.State.Success }, states);
			Assert.Equal(21, download.downloadCountMax);
			Assert.Equal(21, download.downloadCountCurrent);
			// The check's progress rises a step for each of the 15 fields and 2 monsters looked at,
			// up to the whole.
			Assert.Equal(17, checks.Count);
			Assert.Equal(1f / 17, checks[0]);
			Assert.Equal(1f, checks[checks.Count - 1]);
			Taps.Press(CharacterTests.Part(done, "ComfirmationButton"));
			Assert.True(EngineLoop.StepUntil(() => download == null, 100));
		});
	}

	[Fact]
	public void GreyAtlasIsACopyWithTheGreyShaderAndASpriteItLacksFallsBackToTheDefault()
	{
		UIAtlas color = new GameObject("main_atlas").AddComponent<UIAtlas>();
		color.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		color.spriteList.Add(new UIAtlas.Sprite { name = "main_a1" });
		Shader grey = Shader.Find("Unlit/Transparent Colored Gray");
		AtlasPear pear = new AtlasPear();
		pear.SetAtlas(color, grey);
		AtlasPearArray atlases = new AtlasPearArray { pears = new[] { pear } };
		UISprite sprite = new GameObject("icon").AddComponent<UISprite>();

		Assert.True(atlases.SetMonotoneSpriteAtlas(sprite, "main_a1", null, "none"));
		Assert.Same(pear.monotone_atlas, sprite.atlas);
		Assert.Equal("main_atlas" + Constant.MonochromeAtlasMark, sprite.atlas.gameObject.name);
		Assert.Same(grey, sprite.atlas.spriteMaterial.shader);
		Assert.NotSame(grey, color.spriteMaterial.shader);

		Assert.False(atlases.SetColorSpriteAtlas(sprite, "main_b9", color, "main_a1"));
		Assert.Same(color, sprite.atlas);
		Assert.Equal("main_a1", sprite.spriteName);
	}
	// A start-up web API request as InitGameSystem sends it through WWWUtil: the answer's
	// text and status come back; a path the server lacks gives its status and no answer text.
	[Fact]
	public void WebApiRequestReturnsTheServedAnswerAndTheStatusOfAMissingOne()
	{
		string data = MasterDataTests.DataDir();
		using (var server = new GameServer.Server(0, 0, data)) {
			Caller caller = new GameObject("caller").AddComponent<Caller>();
			string host = "localhost:" + server.HttpPort + "/";
			string text = null, error = null, status = null;
			Assert.True(EngineLoop.RunCoroutine(WWWUtil.WebAPIRequestTask((t, e, s) => { text = t; error = e; status = s; }, host, "api/maintenance", null, caller, 0, 5f, false, true), 2000, 5));
			Assert.Equal(File.ReadAllText(Path.Combine(data, "api", "maintenance")), text);
			Assert.Null(error);
			Assert.Equal("200", status);

			Assert.True(EngineLoop.RunCoroutine(WWWUtil.WebAPIRequestTask((t, e, s) => { text = t; error = e; status = s; }, host, "api/no_such_api", null, caller, 0, 5f, false, true), 2000, 5));
			Assert.Equal("404", status);
			Assert.Equal(string.Empty, text);
			UnityEngine.Object.DestroyImmediate(caller.gameObject);
		}
	}
}
