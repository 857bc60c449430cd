/*
 * Loads the list of URLs the WebView feature may show, each paired with a flag for whether the
 * back button is enabled, from a versioned binary table. create(byte[], int) wraps the bytes in a
 * stream and defers to create(InputStream), which disposes any earlier data before reading. The
 * count and the array are exposed through read-only properties, but the property hands back the
 * array reference itself.
 */
using Torrelix;
using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// WebView機能で表示可能なURLリスト.
/// </summary>
public class WebViewUrlData
{
	/// <summary>
	/// エレメント数.
	/// </summary>
	private int element_count;
	public int ElementCount { get { return element_count; } }
	/// <summary>
	/// URLデータ内容.
	/// </summary>
	private WebViewUrlElement[] elements;
	public WebViewUrlElement[] Elements { get { return elements; } }


	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WebViewUrlData() { }

	/// <summary>
	/// WebView URLデータを、バイト配列から初期化します.
	/// </summary>
	/// <param name="bytes">バイト配列.</param>
	/// <param name="size">バイト配列数.</param>
	/// <returns>成功なら、true.失敗なら、false.</returns>
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if (bais == null) {
			return false;
		}
		
		bool ret = create(bais);
		bais = null;
		return ret;
	}
	
	/// <summary>
	/// WebView URLデータを、ストリームから初期化します.
	/// </summary>
	/// <param name="ist">ストリーム.</param>
	/// <returns>成功なら、true.失敗なら、false.</returns>
	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		
		// At a count of zero or less, Elements stays null while ElementCount holds that count.
		element_count = dis.readInt();
		if (element_count > 0) {
			this.elements = new WebViewUrlElement[element_count];
		}
		
		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt(i);
			WebViewUrlElement element = elements[i] = new WebViewUrlElement();
			
			element.url = dis.readUtf8Len1();
			// Each row is a length-prefixed UTF-8 URL followed by a byte read as the back-button
			// flag.
			element.back_btn_enable = dis.readByteAsBool();
		}
		
		return true;
	}
	
	/// <summary>
	/// 解放.
	/// </summary>
	public void dispose()
	{
		if (this.elements != null) {
			for (int i = 0; i < this.element_count; ++i) {
				if (this.elements[i] != null) {
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}
}
