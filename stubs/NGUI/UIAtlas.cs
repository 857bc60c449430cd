// Stands in for NGUI's UIAtlas: a material whose texture holds many named sprites.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public enum Coordinates
	{
		Pixels,
		TexCoords,
	}

	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
		public bool rotated = false;
		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value ?? new List<Sprite>(); }
	}

	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	/// Changing the coordinate system converts every sprite's rectangles to it, using the texture size.
	public Coordinates coordinates
	{
		get { return mCoordinates; }
		set
		{
			if (mCoordinates == value) return;
			Texture tex = texture;
			if (tex != null && tex.width > 0 && tex.height > 0)
			{
				foreach (Sprite s in sprites)
				{
					s.outer = Convert(s.outer, tex.width, tex.height, value);
					s.inner = Convert(s.inner, tex.width, tex.height, value);
				}
			}
			// Without a usable texture, this stub still switches the flag and leaves every
			// rectangle as it was; NGUI's UIAtlas logs an error and keeps the old coordinates.
			mCoordinates = value;
		}
	}

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < sprites.Count; i++)
		{
			if (sprites[i] != null && sprites[i].name == name) return sprites[i];
		}
		return null;
	}

	static Rect Convert(Rect r, int width, int height, Coordinates to)
	{
		if (to == Coordinates.TexCoords)
		{
			return new Rect(r.x / width, 1f - (r.y + r.height) / height, r.width / width, r.height / height);
		}
		return new Rect(Mathf.Round(r.x * width), Mathf.Round((1f - r.y - r.height) * height), Mathf.Round(r.width * width), Mathf.Round(r.height * height));
	}
}
