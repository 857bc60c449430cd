/*
 * Loads camera preview settings from a binary stream and applies one of them to a Unity camera.
 * create(InputStream) first drops any earlier array through dispose, then reads a header version
 * and a count and fills one PreviewSettingElement per index. Find returns the first element with a
 * given id, and PreviewSetting on that element copies its values onto a Camera.
 */
using UnityEngine;

/// <summary>
/// プレビューの設定
/// </summary>
public class PreviewSettingData
{
	public PreviewSettingElement[] elements;	      // データ内容

	public bool create( byte[] bytes, int size )
	{
		ByteArrayInputStream bis = new ByteArrayInputStream( bytes, size );
		if ( bis == null ) {
			return false;
		}

		bool result = this.create( bis );
		bis = null;

		return result;
	}

	public bool create( InputStream ist )
	{
		this.dispose();

		FileDataInputStream bis = new FileDataInputStream( ist );

		short version;
		bis.readHeader( out version );

		int cnt = bis.readInt();

		// With a count of 0 or less the array is not created and stays null after dispose, so Find
		// then returns null.
		if ( cnt > 0 ) {
			this.elements = new PreviewSettingElement[cnt];
		}
		for ( int i= 0 ; i< cnt; i++ ) {
			bis.seekElementAt( i );

			PreviewSettingElement ele = this.elements[i] = new PreviewSettingElement();

			ele.id = bis.readInt();
			ele.is_orthographic = bis.readBool();
			ele.view_size = bis.readFloat();

			ele.camera_position = new Vector3(bis.readFloat(),bis.readFloat(),bis.readFloat());
			ele.camera_rotation = new Vector3(bis.readFloat(),bis.readFloat(),bis.readFloat());

			// The dolly limits exist only from version 1; older data leaves both at 0.
			if ( version >= 1 ) {
				ele.DollyInLimit = bis.readFloat( );
				ele.DollyOutLimit = bis.readFloat( );
			}
		}
		return true;
	}

	public void dispose()
	{
		if ( this.elements != null ) {
			for ( int i = this.elements.Length - 1; i >= 0; i-- ) {
				if ( this.elements[i] != null ) {
					this.elements[i] = null;
				}
			}

			this.elements = null;
		}
	}

	public PreviewSettingElement Find(int id)
    {
        
        // Linear search; returns null when nothing is loaded or no id matches.
        if(elements!=null)
        {
            foreach(PreviewSettingElement element in elements)
            {
                if(element.id==id)
                {
                    return element;
                }
            }
        }
        return null;
    }
}

/// <summary>
/// プレビュー設定要素.
/// </summary>
public class PreviewSettingElement
{
	public int		id;						                          // ID
	public bool		is_orthographic;	                      // 平行投影フラグ
	public float		view_size;						                // カメラサイズ
	public Vector3		camera_position;	                    // カメラポジションの初期値
	public Vector3		camera_rotation;				              // カメラのローテーションの初期値
	public float		DollyInLimit;						              // カメラの初期位置以上のカメラ距離
	public float		DollyOutLimit;					              // カメラの初期位置以下のカメラ距離

    /// <summary>
    /// Sets local position, world Euler rotation and the projection flag, writes view_size to
    /// fieldOfView, and also to the UIViewport's fullSize when the camera has that component.
    /// </summary>
    public void PreviewSetting(Camera camera)
    {   
            camera.transform.localPosition = camera_position;                                   //ポジション調整.
            camera.transform.eulerAngles = camera_rotation;                       // ローテーション調整.
            camera.orthographic = is_orthographic;                                              //遠近.
            camera.fieldOfView = view_size;                                                     //サイズ調整.
            UIViewport vp = camera.GetComponent<UIViewport>();
            if (vp != null) vp.fullSize = view_size;
    }
}
