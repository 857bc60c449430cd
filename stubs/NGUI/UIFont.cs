// Stands in for NGUI's UIFont: a bitmap font of a given pixel size that measures printed text.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] int mSize = 20;
	[SerializeField] Material mMat;

	public int size
	{
		get { return mSize; }
		set { mSize = value; }
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	/// Printed size of the text in units of the font size, with the spacing given in pixels.
	public Vector2 CalculatePrintedSize(string text, float spacingX, float spacingY)
	{
		float s = Mathf.Max(mSize, 1);
		return NGUIText.Measure(text, true, spacingX / s, spacingY / s);
	}
}
