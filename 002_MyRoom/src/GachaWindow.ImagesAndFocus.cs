/*
 * Loads cached gacha images from disk, saves textures back as PNG, wraps each texture in a
 * one-sprite NGUI atlas and builds one hidden sprite per atlas inside the image scroller.
 * CreateAtlas fills m_AtlasList, so it must run for every texture before GachaImageCreate, which
 * then shows either the scroller or the load-failed label. Image data for a gacha id comes from
 * either the cached or the current list held by GachaWindowManager. The rest scrolls the gacha
 * list so the selected bar is visible, gathers the focus targets and closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public partial class GachaWindow :  UiPanelControl
{
	/// <summary>
	/// 指定の場所から画像を取得する
	/// </summary>
	private Texture2D LoadChacheImage(string path)
	{
		Texture2D tex = null;

		if(File.Exists(path) == true)
		{
			byte[] bytes = File.ReadAllBytes(path);
			// The 256x256 size is only a starting size, because LoadImage resizes the texture to
			// the decoded image.
			tex = new Texture2D (256, 256, TextureFormat.RGB24, false);
			bool result = tex.LoadImage (bytes);
			// On a decode failure the texture is destroyed and null is returned, the same result
			// as a missing file.
			if (!result)
				Destroy (tex);
			return (result ? tex : null);
		}
		
		return null;
	}

	/// <summary>
	/// 指定したパスに画像を保存する
	/// </summary>
	private void SaveImage(Texture2D tex, string path)
	{
		try 
		{
			// A null texture writes nothing and leaves any existing file in place.
			if (tex != null) 
			{
				byte[] bytes = tex.EncodeToPNG ();
				File.WriteAllBytes (path, bytes);
			}
		} 
		catch (Exception) 
		{
			// If encoding or writing throws, the file at path is deleted so a partial file is not
			// read back later by LoadChacheImage, and the exception is swallowed.
			File.Delete (path);
		}
	}
	
	/// <summary>
	/// ガチャの画像表示用のUISpriteを作成する
	/// </summary>
	private void GachaImageCreate()
	{
		for (int cnt = 0; cnt < m_AtlasList.Count; cnt++)
		{
			// Sprite names use a 1-based suffix, so they match the sprite CreateAtlas names only
			// when it was given index cnt + 1.
			UISprite sp = NGUITools.AddSprite(m_ImageScroll.gameObject, m_AtlasList[cnt], ATLAS_BASE_NAME + (cnt + 1));
			sp.gameObject.SetActive(false);
			Vector3 local_pos = sp.transform.localPosition;
			m_ImageList.Add(sp);
		}

		if (0 < m_ImageList.Count)
		{
			m_LoadFailedLabel.enabled = false;
			// The second argument is true only when there are two or more images.
			m_ImageScroll.Init(m_ImageList, (1 < m_ImageList.Count));
			m_ImageScroll.Init();
		}
		else
		{
			// With no atlases, the scroller is cleared and the failure label is shown.
			m_ImageScroll.ImageClear();
			m_LoadFailedLabel.enabled = true;
		}
	}

	/// <summary>
	/// ガチャ画像用のUIAtlasを作成
	/// </summary>
	private void CreateAtlas(Texture2D tex, int id, int index)
	{
		UIAtlas.Sprite sprite = new UIAtlas.Sprite();
		sprite.name = ATLAS_BASE_NAME + index;
		// An outer rect of 0..1 with TexCoords coordinates covers the whole texture, so each atlas
		// shows one full image.
		sprite.outer.xMin = 0;
		sprite.outer.yMin = 0;
		sprite.outer.xMax = 1;
		sprite.outer.yMax = 1;

		GameObject parent = new GameObject();
		UIAtlas atlas = parent.AddComponent<UIAtlas>();
		atlas.name = ATLAS_BASE_NAME + id + "_" + index;
		atlas.spriteList.Add(sprite);
		
		// NGUIの場合UIエリアがカメラエリアになるので、シェーダは必ずNGUIを使う
		Shader sha = Shader.Find("Unlit/Transparent Colored(Normal)");
		Material material = new Material(sha);
		material.mainTexture = tex;
		atlas.spriteMaterial = material;
		atlas.coordinates = UIAtlas.Coordinates.TexCoords;
		
		m_AtlasList.Add(atlas);
		tex = null;
		sprite = null;
		material = null;
	}

	/// <summary>
	/// GachaImagesClassのリストの要素数文、分解して  返す
	/// 見つからなければ  null を返す
	/// </summary>
	private GachaImage[] GetGachaImageClass(int gacha_id, bool is_chache)
	{
		// Returns the images of the first entry whose id matches in the chosen list, or null if
		// the list is null or has no match.
		if (is_chache)
		{
			GachaImagesClass[] data_array = GachaWindowManager.inst.ChacheImagesClass;

			if (data_array == null)
				return null;

			for (int j = 0; j < data_array.Length; j++)
			{
				GachaImagesClass data = data_array[j];

				if (data.id != gacha_id)
					continue;

				return data.images;
			}
		}
		else
		{
			GachaImagesClass[] gacha_array = GachaWindowManager.inst.GachaImagesClass;

			if (gacha_array == null)
				return null;

			for (int i = 0; i < gacha_array.Length; i++)
			{
				GachaImagesClass gacha_class = gacha_array[i];
				if (gacha_class.id != gacha_id)
					continue;

				return gacha_class.images;
			}
		}

		return null;
	}
	/// <summary>
	/// 画像リストをスクロールバーに合わせて、位置を設定する
	/// </summary>
	private void SetScrollPosition()
	{

		// Any missing reference ends the method without scrolling.
		if (m_ScrollBarPanel != null)
		{
			if (m_ScrollBarPanel.draggablePanel == null)
			{
				return;
			}

			if (m_ScrollBarPanel.BarRoot == null)
			{
				return;
			}

			if (m_SelectGachaBar == null)
			{
				return;
			}

			// ガチャタイプボタンのエリア
			float cell_height = m_ScrollBarPanel.BarRoot.cellHeight;

			// スクロールの値
			Bounds pan_rect = m_ScrollBarPanel.draggablePanel.bounds;
			float content_height = pan_rect.size.y;

			float area_height;
			float move_pos;
			float start_pos;

			area_height = m_ScrollBarPanel.draggablePanel.panel.clipRange.w;
			Vector3 bounds_max = m_ScrollBarPanel.draggablePanel.bounds.max;
			// Height is the top of the content minus half the viewport, and soft clipping takes
			// its softness off both edges of the visible area.
			float height = bounds_max.y - area_height * 0.5f;

			if (m_ScrollBarPanel.draggablePanel.panel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				Vector2 clip_pos = m_ScrollBarPanel.draggablePanel.panel.clipSoftness;
				area_height = area_height - clip_pos.y * 2;
				height = height + clip_pos.y;
			}

			// スクロールパネルのポジション
			move_pos = m_ScrollBarPanel.draggablePanel.transform.localPosition.y + height;

			// 選択したガチャの位置
			Vector3 item_pos = m_SelectGachaBar.transform.localPosition;
			// The item's y is negated so that positions grow downward from the top of the list.
			start_pos = -item_pos.y;

			// 選択するガチャが下にある場合は、上に移動
			if (start_pos + cell_height > area_height + move_pos)
			{
				move_pos = (start_pos + cell_height) - area_height;
			}
			// 選択するガチャが上にある場合は、下に移動
			else if (start_pos < move_pos)
			{
				move_pos = start_pos;
			}
			else
			{
				// The bar is already fully visible, so the position is left as it is.
				return;
			}

			float drag_amount = move_pos / (content_height - area_height);
			m_ScrollBarPanel.draggablePanel.SetDragAmount(0, drag_amount, false);
		}
	}

	/// <summary>
	///一つ目のOnChangeのときにフォーカスをつける
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	/// <summary>
	/// フォーカスにセットするオブジェクトをリストに入れて返す
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> obj_list = new List<GameObject>();
		// Focus order is the bars, the buttons, FocusTarget, the turn buttons and then BackButton,
		// and both named children must exist under this transform.
		foreach (GachaItemBar node in m_BarList)
		{
			obj_list.Add(node.gameObject);
		}
		obj_list.Add(m_CoinBuyButtonLabel.transform.parent.gameObject);

		obj_list.Add(m_LineUpButtonLabel.transform.parent.gameObject);
		obj_list.Add(m_TryOnButtonLabel.transform.parent.gameObject);

		obj_list.Add(m_CharaChangeButtonObj);
		obj_list.Add(m_AvatarChangeButtonObj);
		obj_list.Add(m_LineUpButtonObj);
		obj_list.Add(transform.Find("FocusTarget").gameObject);

		GameObject[] gachatagame_array = m_GachaTarnButtonObjs;
		for (int i = 0; i < gachatagame_array.Length; i++)
		{
			GameObject obj = gachatagame_array[i];
			obj_list.Add(obj.gameObject);
		}

		obj_list.Add(transform.Find("BackButton").gameObject);

		return obj_list;
	}

	/// <summary>
	/// プレイヤーリストのリスト
	/// </summary>
	static CharacterSelectWindow.LoginCharaInfo[] m_PlayerInfo = null;

	/// <summary>
	/// 結果を通知してウィンドウを破棄する
	/// </summary>
	private void OnCloseResult(bool res)
	{
		// Close is reported whatever res is, then the window object is destroyed.
		m_Result.Invoke(GameConstants.WindowResult.Close);
		Destroy(gameObject);
	}
	
	private class AvatarItemSet
	{
		public ItemAvatarSetsElement		setData;		//!< アバターアイテムセット情報
		public string						setName;		//!< セット装備名
		public ItemElement					head;			//!< 頭アイテムデータ
		public ItemElement					tops;			//!< 上着アイテムデータ
		public ItemElement					bottoms;		//!< 下着アイテムデータ
		public ItemElement					handR;			//!< 右手アイテムデータ
		public ItemElement					handL;			//!< 左手アイテムデータ
		public ItemElement					acce1;			//!< アクセサリ1
		public ItemElement					acce2;			//!< アクセサリ2
		public ItemElement					acce3;			//!< アクセサリ3
		public ItemElement					acce4;			//!< アクセサリ4
	}
	private class AvatarItemSetCheckData
	{
		public ItemAvatarSetsElement		setData;		//!< セットデータ
		/// <summary>
		/// One slot per item number, sized to ITEM_NO_MAX.
		/// </summary>
		public int[]						itemNo = new int[ItemAvatarSetsElement.ITEM_NO_MAX];	//!< 選択場所のリスト
	}

}
