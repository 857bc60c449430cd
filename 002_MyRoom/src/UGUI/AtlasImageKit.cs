/*
 * Copies the inspector-set atlas and sprite name onto the sibling AtlasImage on Awake, atlas first
 * so the name is looked up in it. Reset fills in the component reference in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
	[RequireComponent(typeof(AtlasImage))]
	public class AtlasImageKit : MonoBehaviour
	{
		[SerializeField]
		AtlasImage	atlasImage;

		[SerializeField]
		UIAtlas		atlas;

		[SerializeField]
		string		spriteName;

		void Awake()
		{
			if( atlas != null )
			{
				if( atlasImage.atlas == null )
				atlasImage.atlas = atlas;
			}

			if( string.IsNullOrEmpty( spriteName ) == false )
			{
				if( string.IsNullOrEmpty( atlasImage.spriteName ) == false )
					atlasImage.spriteName = spriteName;
			}
		}

		void Reset()
		{
			if( this.atlasImage == null )
			this.atlasImage = GetComponent<AtlasImage>();
		}
	}
}
