using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Tutorial slide image.
/// </summary>
public class TutorialSlideImage : MonoBehaviour {

	/// <summary>
	/// スライドパネル表示状態
	/// </summary>
	private enum SLIDE_STATE : int
	{
		PRE,
		IN,
		STOP,
		OUT,
		DELETE,
	}

	private Texture2D		m_Tex;
	private UIAtlas			m_Atlas;
	private GameObject		m_Image;
	private GameObject		m_AtlasObj;
	private SLIDE_STATE		m_State;

	// ParamTable
	private readonly float SLIDE_SPD = 70.0f;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// PRE ignores FixedUpdate until SetTexture has created m_Image and moved to IN.
		m_State = SLIDE_STATE.PRE;
	}
	
	/// <summary>
	/// Fixed the update.
	/// </summary>
	void FixedUpdate () {

		// STOP holds the image at the left edge until a tap switches it to OUT.
		if(m_State == SLIDE_STATE.STOP) {
			return;
		}

		if(m_State == SLIDE_STATE.PRE) {
			return;
		}

		var size = m_Image.transform.localPosition;
		// Any negative x means the image is still sliding in, whatever the state.
		if(size.x < 0)
		{
			//まだ画面端についていない
			float x = 0;
			x = m_Image.transform.localPosition.x;
			// Moves 70 units per fixed step; from -windowWidth at 1280 the image reaches 0 after
			// about 19 steps.
			x += SLIDE_SPD;
			m_Image.transform.localPosition = new Vector3(x,m_Image.transform.localPosition.y,0.0f);
			// Clamps to 0 so the last step cannot overshoot past the screen edge.
			if(0.0f <= m_Image.transform.localPosition.x)
			{
				//画面端に到着、ストップ
				m_Image.transform.localPosition = new Vector3(0.0f, m_Image.transform.localPosition.y, 0.0f);
	
				m_State = SLIDE_STATE.STOP;
			}
		}
		else if(m_State == SLIDE_STATE.OUT)
		{
			var pos	= m_Image.transform.localPosition;
			var xlen = pos.x;
			xlen += SLIDE_SPD;
			var x = xlen;
			m_Image.transform.localPosition = new Vector3(x,m_Image.transform.localPosition.y);
			// The image is deleted only after it has passed the full root width to the right.
			if(GameSystemBase.UIRootWidth < m_Image.transform.localPosition.x)
			{
				m_State = SLIDE_STATE.DELETE;
			}
		}

		// Checked in the same step so the objects are destroyed as soon as DELETE is set.
		if(m_State == SLIDE_STATE.DELETE) {
			Destroy(m_Image);
			Destroy(m_Atlas.spriteMaterial);
			Destroy(m_AtlasObj);
			Destroy(gameObject);
		}

	}
	
	/// <summary>
	/// Sets the path.
	/// </summary>
	/// <returns>The path.</returns>
	/// <param name="path">Path.</param>
	public IEnumerator SetPath(string path) {
		WWW www = CommonApi.LoadWWWResource(path);
		yield return www;
		// A load error slides nothing in and closes the slide, so the window waiting on it goes on.
		if(string.IsNullOrEmpty(www.error)) {
			SetTexture(www.texture);
		} else {
			Destroy(gameObject);
		}
		yield break;
	}

	/// <summary>
	/// Sets the texture.
	/// </summary>
	/// <param name="inTex">In tex.</param>
	public void SetTexture(Texture2D inTex) {
		this.m_Tex = inTex;
		CreateSprite();
		SetInitPos();
	}

	/// <summary>
	/// Creates the sprite.
	/// </summary>
	private void CreateSprite() {
		//AtlasObjの生成
		Shader shader = Shader.Find("Unlit/Transparent Colored");
		Material material = new Material(shader);
		material.mainTexture = m_Tex;

		//スライドさせるイメージオブジェクトの生成
		m_Image = new GameObject();
		m_Image.layer = TorrelixLayerMask.inst.UI;
		m_Image.transform.parent = this.transform;
		UISprite uisprite = m_Image.AddComponent<UISprite>();
		// Scales the sprite to the texture size in pixels.
		uisprite.transform.localScale = new Vector3(m_Tex.width,m_Tex.height,1.0f);

		// Create Atlas
		m_AtlasObj = new GameObject();

		UIAtlas atlas = m_AtlasObj.AddComponent<UIAtlas>();
		atlas.name = "autocreatedatlas";

		// Create SpriteList
		List<UIAtlas.Sprite> spriteList = new List<UIAtlas.Sprite>();

		UIAtlas.Sprite sp = new UIAtlas.Sprite();
        
		sp.name = "test_sprite";
		// The single sprite covers the whole texture, from 0 to 1 on both axes.
		sp.outer.xMin = 0.0f;
		sp.outer.xMax = 1.0f;
		sp.outer.yMax = 1.0f;
		sp.outer.yMin = 0.0f;
		
		spriteList.Add(sp);
		
		// 各種データを適用
		atlas.spriteMaterial = material;
		atlas.coordinates = UIAtlas.Coordinates.TexCoords;
		atlas.spriteList = spriteList;
		m_Atlas = atlas;
		
		// uisprite のほうにも適用
		uisprite.atlas = atlas;
		uisprite.spriteName = "test_sprite";

        // Sizes the tap collider to the full UI root so a tap anywhere fires OnClick.
        gameObject.GetComponent<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1.0f);
	}

	/// <summary>
	/// Sets the init position.
	/// </summary>
	private void SetInitPos() {
        var windowWidth = GameSystemBase.UIRootWidth;
		// Starts one full root width to the left, off screen.
		m_Image.transform.localPosition = new Vector3(-windowWidth,m_Image.transform.localPosition.y);
		m_State = SLIDE_STATE.IN;
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick() {
		// Taps are ignored while the image is sliding in or out.
		if(m_State == SLIDE_STATE.STOP) {
			m_State = SLIDE_STATE.OUT;
		}
	}
}
