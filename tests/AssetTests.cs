using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Title, downloads and assets: the colour and grey atlas pairs that AtlasResources hands to the
/// screens, and the web API requests of WWWUtil against the stand-in server's HTTP port.
/// </summary>
[Collection("Engine")]
public class AssetTests
{
	private class Caller : MonoBehaviour
	{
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
	// Job 7: a start-up web API request as InitGameSystem sends it through WWWUtil: the answer's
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
