/*
 * Loads a versioned binary table of motion entries and answers lookups by sex number, weapon
 * category, dual type and motion type. create clears any earlier table, reads the header version
 * and element count, then seeks to each element in turn and reads its fields. Version 1 and later
 * add voice fields, and version 2 adds a load-first flag. Entries whose weapon category is 150 or
 * more also go into a separate dual list, which findElem searches before the main array when a
 * dual type is given. Each SysmotionElement keeps the loader delegate passed to create and caches
 * the clip it gets back.
 */
using Torrelix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SysmotionData
{
	public int					element_count;
	public SysmotionElement[]	elements;

	public List<SysmotionElement> dualList; // 二刀流用

	/// <summary>
	/// Weapon categories at or above this value mark dual entries; findElem adds it to the
	/// requested dual type, so dual type 3 looks for category 153.
	/// </summary>
	private readonly int DUAL_TYPE_OFFSET = 150;

	public SysmotionData()
	{
		element_count = 0;
		elements = null;

		dualList = null;
	}


	public bool create(byte[] bytes, int size, SysmotionElement.LoadAnimationClip load_animation_clip)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes,size);
		if(ist == null) return false;
		bool ret = create(ist, load_animation_clip);
		ist=null;		
		return ret;
	}

	public bool create(InputStream ist, SysmotionElement.LoadAnimationClip load_animation_clip)
	{
		// Resets the arrays first, so calling create a second time replaces the table instead of
		// mixing old and new rows.
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);

		element_count = dis.readInt();
		if(element_count > 0)
		{
			// When the count is zero or negative, elements stays null and the loop below does not
			// run.
			elements = new SysmotionElement[element_count];
		}

		dualList = new List<SysmotionElement>();

		for(int i=0;i<element_count;i++)
		{
			dis.seekElementAt(i);
			SysmotionElement data = elements[i] = new SysmotionElement();
			data.sex_no			= dis.readByte();
			data.weapon_category = dis.readByte();
			data.motion_type	= dis.readUtf8Len1();
			data.file_path		= dis.readUtf8Len1();
			// Each file path needs at least one '@'. The text between the first and second '@'
			// becomes motion_name, so "a@b" gives "b".
			string[] motionName = data.file_path.Split('@');
			data.motion_name = motionName[1];
			data.animClip		= null;
			// Dual entries stay in the main array as well, so the fallback scan in findElem can
			// also reach them.
			if(data.weapon_category >= DUAL_TYPE_OFFSET)
			{
				dualList.Add(data);
			}

			// Older versions leave voiceType null and voiceStartTime at 0.
			if(version >= 1)
			{
				data.voiceType = dis.readUtf8Len1();
				data.voiceStartTime = dis.readFloat();
			}
			if(version >= 2)
			{
				data.is_load_first = dis.readBool();
			}

			// Every element shares the same loader, and GetAnimationClip later calls it with the
			// element's own file_path.
			data.load_animation_clip = load_animation_clip;
		}

		return true;
	}

	public void dispose()
	{
		dualList = null;
		if(elements != null)
		{
			for(int i=0;i<element_count;i++)
			{
				if(elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}


	/// <summary>
	/// The first match in file order wins. A positive dual_type searches dualList for category
	/// dual_type+150 first. If nothing matches, the main array is scanned, where category 255
	/// matches any requested weapon category. Returns null when both scans fail.
	/// </summary>
	public SysmotionElement findElem(byte sex_no, byte weapon_category, byte dual_type, string motion_type)
	{
		//二刀流
		if(dual_type > 0)
		{
			foreach(SysmotionElement dualElem in dualList)
			{
				if(dualElem.sex_no == sex_no && dualElem.weapon_category == (dual_type+DUAL_TYPE_OFFSET) && dualElem.motion_type == motion_type)
				{
					return dualElem;
				}
			}
		}


		for(int i=0;i<element_count;i++)
		{
			if(elements[i].sex_no == sex_no)
			{
				if(elements[i].weapon_category == weapon_category || elements[i].weapon_category == 255)
				{
					if(elements[i].motion_type == motion_type)
					{
						return elements[i];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when findElem finds no entry.
	/// </summary>
	public string findFilePath(byte sex_no, byte weapon_category, byte dual_type, string motion_type)
	{
		SysmotionElement elem = findElem(sex_no, weapon_category, dual_type, motion_type);
		if(elem != null)
		{
			return elem.file_path;
		}
		return null;
	}

	//下二桁を除いたmotion_name
	public string findMotionID(byte sex_no, byte weapon_category, byte dual_type, string motion_type)
	{
		SysmotionElement elem = findElem(sex_no, weapon_category, dual_type, motion_type);
		if(elem != null)
		{
			return elem.motion_name;
		}
		return null;
	}

	/// <summary>
	/// Because is_load_first defaults to true, tables older than version 2 put every element in the
	/// result.
	/// </summary>
	public SysmotionElement[] GetFirstLoadMotionElements()
	{
		var list = new List<SysmotionElement>();
		for(int i=0;i<element_count;i++)
		{
			if (elements[i].is_load_first)
				list.Add(elements[i]);
		}
		return list.ToArray();
	}
}

/// <summary>
/// One motion row. It caches its AnimationClip after the first load through the shared loader
/// delegate.
/// </summary>
public class SysmotionElement
{
	public delegate Coroutine LoadAnimationClip(Action<AnimationClip> dst, string file_path);

	public const byte SEX_MALE					= 0;
	public const byte SEX_FEMALE				= 1;

	public byte									sex_no;
	public byte									weapon_category;
	public string								motion_type;
	public string								file_path;
	public string								motion_name;
	public AnimationClip						animClip;
    public string                               voiceType;// 発声のタイプ
    public float                                voiceStartTime;// 発声タイミング
    public LoadAnimationClip                    load_animation_clip;

    /// <summary>
    /// Only version 2 and later tables can set this to false.
    /// </summary>
    public bool                                 is_load_first = true;

	public SysmotionElement()
	{
		sex_no					= 0;
		weapon_category			= 0;
		motion_type				= string.Empty;
		file_path				= string.Empty;
		motion_name				= string.Empty;
	}

	/// <summary>
	/// On a cache hit, dst is called at once and null is returned. Otherwise the loader's coroutine
	/// is returned, and its callback stores the clip before passing it to dst. With no loader, null
	/// is returned and dst is never called.
	/// </summary>
	public Coroutine GetAnimationClip(Action<AnimationClip> dst)
	{
		if(animClip != null)
		{
			dst(animClip);
			return null;
		}
		else
		{
			if (null != load_animation_clip)
			{
				return load_animation_clip((animation_clip) =>
				{
					animClip = animation_clip;
					dst(animClip);
				}, file_path);
			}
			else
				return null;
		}
	}		
}
