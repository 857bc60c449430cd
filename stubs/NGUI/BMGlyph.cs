// Stands in for NGUI's BMGlyph: where one character of a bitmap font sits in the font's texture.
public class BMGlyph
{
	public int index;
	public int x;
	public int y;
	public int width;
	public int height;
}
