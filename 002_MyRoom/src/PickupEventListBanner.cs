/*
 * Shows a pickup event banner as either a downloaded image or a text title. SetInfo chooses the
 * path: an empty image URL goes straight to TextSetup. Otherwise ImageSetup hides the label and
 * starts a coroutine that downloads the texture and wraps it in a new runtime atlas. The coroutine
 * reports the result through a callback, and a failed download falls back to text. A flag records
 * that the atlas was created here, so OnDestroy deletes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PickupEventListBanner : MonoBehaviour
{
	/// <summary>
	/// The atlas is built with this single sprite name, so spriteName and the atlas entry match.
	/// </summary>
	static readonly string BANNER_SPRITE_NAME = "main_02";
	static readonly string BANNER_ATLAS_NAME = "RaidOpenBannerAtlas";

	[SerializeField]
	private UILabel textLabel;

	[SerializeField]
	private UISprite spriteImage;	// 非同期初期化

	private int npcNo;

	/// <summary>
	/// This is set only after SetBannerImage builds an atlas, so OnDestroy deletes only an atlas
	/// created here.
	/// </summary>
	private bool isCloseAndDeleteAtlas;

	public PickupEventElement element { get; private set; }

	public void SetInfo(PickupEventElement element)
	{
		this.element = element;

		if (string.IsNullOrEmpty(element.bannerImageURL))
		{
			TextSetup(element);
			return;
		}

		ImageSetup(element);
	}

	private void ImageSetup(PickupEventElement element)
	{
		// ロード完了までは表示しない
		textLabel.gameObject.SetActive(false);

		StartCoroutine(
			SetBannerImage(
				res =>
				{
					// On success the label stays hidden and the sprite shows the downloaded image.
					if (!res)
					{
						// 画像がとれなかったらテキスト表示に変更
						textLabel.gameObject.SetActive(true);
						TextSetup(element);
					}
				},
				element.bannerImageURL));
	}

	private IEnumerator SetBannerImage(System.Action<bool> callBack, string bannerImageURL)
	{
		Texture2D img = null;
		string wwwError = null;

		if (!string.IsNullOrEmpty(bannerImageURL))
		{
			yield return WWWUtil.LoadWWW(
				(string error, Texture2D texture) =>
				{
					img = texture;
					wwwError = error;
				},
				bannerImageURL, new byte[1],
				new Dictionary<string, string>() { { "Accept-Encoding", "" } }, 30f, 6);
		}

		if (img != null && wwwError == null)
		{
			spriteImage.spriteName = BANNER_SPRITE_NAME;

			spriteImage.atlas = UGUI.UIUtil.CreateAtlas(img, 
				BANNER_ATLAS_NAME, 
				BANNER_SPRITE_NAME);

			img = null;
			isCloseAndDeleteAtlas = true;

			callBack(true);
		}
		else
		{
			callBack(false);
		}
	}
	
	private void TextSetup(PickupEventElement element)
	{
		// タイトルがないなら仮テキスト
		if (string.IsNullOrEmpty(element.title))
		{
			textLabel.text = StringTable.GetStringTable(StringTable.TableData.raid_default_title);
		}
		else
		{
			textLabel.text = element.title;
		}

		// タイトルサイズを変更する
		SetTitleSize(element.titleSize);
	}

	/// <summary>
	/// テキストのサイズ変更
	/// </summary>
	public void SetTitleSize(string setSize)
	{
		if (string.IsNullOrEmpty(setSize))
		{
			return;
		}

		float changeSize = 0f;
		// Text that does not parse, such as "abc", leaves the scale unchanged; "1.5" sets both the
		// X and Y scale to 1.5.
		if (float.TryParse(setSize, out changeSize))
		{
			UIExtension.SetLocalScaleX(textLabel.transform, changeSize);
			UIExtension.SetLocalScaleY(textLabel.transform, changeSize);
		}
	}

	void OnDestroy()
	{
		if (isCloseAndDeleteAtlas)
		{
			// 画像があれば削除
			if (spriteImage && spriteImage.atlas)
			{
				// 新しく作ったのを削除する
				UGUI.UIUtil.DeleteAtlas(spriteImage.atlas);
				spriteImage.atlas = null;
			}
		}
	}
}
