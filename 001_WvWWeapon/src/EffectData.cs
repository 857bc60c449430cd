/*
 * Loads the effect table from a versioned binary stream into EffectElement objects and answers
 * lookups by id, by index and by flag. create clears any earlier data through dispose, reads the
 * header version and element count, then reads each record from its own start. Camera-look data is
 * present only from version 5. The flag queries build lists from the loaded array, and the
 * after-load list is cached until dispose runs. EffectElement turns its camera-look settings into
 * a position.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * エフェクトデータ概要.
 */
public class EffectData
{
	public int					element_count;
	public EffectElement[]		elements;

	/** ゲーム開始直後にロードしないリストは遅延処理 */
	private List<EffectElement> m_after_load_elements = null;

	/**
	 * [コンストラクタ]
	 */
	public EffectData()
	{
		element_count	= 0;
		elements		= null;
	}

	/**
	 * データを作成.
	 */
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if(bais == null){ return false; }

		bool result = create(bais);

		bais = null;
		return result;
	}

	/**
	 * データを作成.
	 */
	public bool create(InputStream ist)
	{
		// Clearing first also drops the cached after-load list, so a reload cannot hand out
		// effects from the earlier data.
		dispose();

		FileDataInputStream fdis = new FileDataInputStream(ist);
	
		short version;
		fdis.readHeader(out version);

		element_count = fdis.readInt();

		// With a count of 0 the array is not allocated and stays null after dispose.
		if(element_count > 0){
			elements = new EffectElement[element_count];
		}

		for(int i= 0;i < element_count;i++)
		{
			fdis.seekElementAt(i);

			EffectElement element = elements[i] = new EffectElement();

			element.effect_id	= fdis.readUtf8Len1();			// エフェクト名
			string effectName	= fdis.readUtf8Len1();			// エフェクトフォルダ
			string fileName		= fdis.readUtf8Len1();			// エフェクトファイル
			// Folder and file are joined with GameConstants.RESOURCE_PATH_SLASH, e.g. folder "fx"
			// and file "hit" give "fx", the separator, then "hit".
			element.effect_path	= effectName + GameConstants.RESOURCE_PATH_SLASH + fileName;
			// Flag bytes count as true only when exactly 1; any other value, such as 2, reads as
			// false.
			element.necessary_pvp = fdis.readByte() == 1 ? true : false;
			effectName			= fdis.readUtf8Len1();
			fileName			= fdis.readUtf8Len1();
			// The low-poly path is set only when both parts are non-empty; otherwise it is
			// string.Empty, never a half-built path.
			if(effectName != string.Empty && fileName != string.Empty) {
				element.low_effect_path	= effectName + GameConstants.RESOURCE_PATH_SLASH + fileName;// エフェクトファイル(低ポリ用)
			}
			else {
				element.low_effect_path	= string.Empty;
			}

			element.is_sys_effect = fdis.readByte() == 1 ? true : false;

			element.is_load_first = fdis.readByte() == 1 ? true : false;

			// Older files leave camera_look_type at POSITION_TYPE_NONE and camera_look at zero, so
			// GetLooksPosition returns zero for them.
			if(version >= 5) {
				element.camera_look_type		= fdis.readByte();
				element.camera_look.x			= fdis.readFloat();
				element.camera_look.y			= fdis.readFloat();
				element.camera_look.z			= fdis.readFloat();
			}
		}

		return true;
	}

	/**
	 * 解放.
	 */
	public void dispose()
	{
		if(elements != null)
		{
			for(int i= 0;i < element_count;i++)
			{
				if(elements[i] != null)
				{
					elements[i] = null;
				}
			}

			elements		= null;
			element_count	= 0;
		}

		this.m_after_load_elements = null;
		
	}

	/**
	 * 指定エフェクトを探して返却.
	 */
	public EffectElement find(string effect_id)
	{
		// An empty id returns null at once; otherwise the first element with an equal effect_id is
		// returned.
		if(effect_id == string.Empty) {
			return null;
		}
		
		for(int i= 0;i < element_count;i++)
		{
			if(elements[i].effect_id == effect_id)
			{
				return elements[i];
			}
		}
		return null;
	}

	/**
	 * 指定エフェクトを探してインデックスを返却.
	 */
	public int findIndex(string effect_id)
	{
		if(effect_id == string.Empty) {
			return -1;
		}
		
		for(int i= 0;i < element_count;i++)
		{
			if(elements[i].effect_id == effect_id)
			{
				return i;
			}
		}
		return -1;
	}

	public EffectElement findElement(int index)
	{
		// Pairs with findIndex: its -1 gives null here, while any other index is used directly on
		// the array.
		if(index == -1)
			return null;
		
		return elements [index];
	}

	public List<EffectElement> GetNecessaryPvPEffects()
	{
		List<EffectElement> necessaryPvPEffects = new List<EffectElement>();

		for (int i = 0; i < this.element_count; i++) {
			if(this.elements[i].necessary_pvp == true)
			{
				necessaryPvPEffects.Add(this.elements[i]);
			}
		}
		
		return necessaryPvPEffects;
	}

	
	public List<EffectElement> GetSystemEffects()
	{
		List<EffectElement> sysEffects = new List<EffectElement>();

		for (int i = 0; i < this.elements.Length; i++) 
		{
			if(this.elements[i].is_sys_effect == true)
			{
				sysEffects.Add(this.elements[i]);
			}
		}
		
		return sysEffects;
	}

	/// <summary>
	/// Unlike GetAfterLoadElements, this list includes non-system effects; an effect that is
	/// neither a system effect nor load-first appears in neither list.
	/// </summary>
	public List<EffectElement> GetFirstLoadElements()
	{
		List<EffectElement> temp = new List<EffectElement>();
		for (int i = 0, len = this.elements.Length; i < len; i++) 
		{
			if(this.elements[i].is_load_first) {
				temp.Add(this.elements[i]);
			}
		}
		return temp;
	}

	/// <summary>
	/// Returns the system effects not marked load-first. The list is built on the first call, and
	/// the same instance is returned afterwards until dispose or create clears it, so a caller's
	/// changes to it persist.
	/// </summary>
	public List<EffectElement> GetAfterLoadElements()
	{
		if (this.m_after_load_elements != null) {
			return this.m_after_load_elements;
		}
		List<EffectElement> temp = new List<EffectElement>();
		for (int i = 0, len = this.elements.Length; i < len; i++) 
		{
			if(this.elements[i].is_sys_effect && !this.elements[i].is_load_first) {
				temp.Add(this.elements[i]);
			}
		}

		this.m_after_load_elements = temp;
		
		return temp;
	}
}

/**
 * エフェクトデータ要素.
 */
[System.Diagnostics.DebuggerDisplay("Id = {effect_id}")]
public class EffectElement
{
	public string effect_id;
	public string effect_path;
	public string low_effect_path;
	public bool   necessary_pvp;
	public bool   is_sys_effect;
	public bool   is_load_first = true;
	public byte   camera_look_type;
	public const byte POSITION_TYPE_NONE = 0;			// 指定なし

	public const byte POSITION_TYPE_COORDINATES = 1;	// 空間座標
	public Vector3  camera_look;

	public const byte POSITION_TYPE_VECTOR_LENGTH = 2;	// ベクトルと長さ

	public EffectElement()
	{
		effect_id		    = string.Empty;
		effect_path		    = string.Empty;
		low_effect_path	    = string.Empty;
		necessary_pvp	    = false;
		is_sys_effect       = false;
		camera_look_type	= POSITION_TYPE_NONE;
		camera_look			= Vector3.zero;
	}

	public Vector3 GetLooksPosition() {
		Vector3 result = Vector3.zero;
		switch(this.camera_look_type) {
		case POSITION_TYPE_NONE:
			break;
			
		case POSITION_TYPE_COORDINATES:
			result = camera_look;
			break;
			
		// Here x and y hold angles in degrees and z a length. They go to
		// AttackTest.polarCoord2cartesianCoord as the length, then y in radians, then x in
		// radians; e.g. x = 90 becomes about 1.5708.
		case POSITION_TYPE_VECTOR_LENGTH:
			{
				float rotationInRadian_Y = camera_look.y * Mathf.Deg2Rad;
				float rotationInRadian_X = camera_look.x * Mathf.Deg2Rad;
				Vector3 sphericalPos = AttackTest.polarCoord2cartesianCoord(camera_look.z, rotationInRadian_Y, rotationInRadian_X);
				result = sphericalPos;
			}
			break;

		// An unknown camera_look_type, like NONE, yields Vector3.zero.
		default:
			break;
		}
		return result;
	}
}
