using UnityEngine;
using Xunit;

/// <summary>
/// Title, downloads and assets: the colour and grey atlas pairs that AtlasResources hands to the
/// screens.
/// </summary>
public class AssetTests
{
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
}
