/*
 * Shows one sprite of a UIAtlas through a RawImage by setting texture to the atlas texture and
 * cropping it with uvRect. The atlas and spriteName setters both pass into SetAtlasSprite. It
 * stores the sprite, syncs the name and recomputes the UV rectangle, and it clears the texture
 * unless there is both an atlas and a sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
	public  class AtlasImage : RawImage
	{
		UIAtlas mAtlas;
		string 	mSpriteName;

		UIAtlas.Sprite mSprite;

		public UIAtlas atlas
		{
			get
			{
				return this.mAtlas;
			}
			set
			{
				if( mAtlas != value )
				{
					mAtlas = value;
					mSprite = null;

					// With no name yet, the first sprite in the atlas becomes the default.
					if( string.IsNullOrEmpty( mSpriteName ) )
					{
						if( mAtlas != null && mAtlas.spriteList.Count > 0 )
						{
							SetAtlasSprite( this.mAtlas.spriteList[0] );
							mSpriteName = mSprite.name;
						}
					}

					if( string.IsNullOrEmpty( mSpriteName ) == false )
					{
						// Clearing the name first gets past the setter's equality check, which
						// forces a lookup in the new atlas.
						string st = this.mSpriteName;
						this.mSpriteName = string.Empty;

						this.spriteName = st;
					}
				}
			}
		}

		public string spriteName
		{
			get
			{
				return this.mSpriteName;
			}
			set
			{
				if( string.IsNullOrEmpty( value ) )
				{
					mSpriteName = string.Empty;
					mSprite = null;
					SetAtlasSprite( null );
					return;
				}

				if( mSpriteName != value )
				{
					mSpriteName = value;
					mSprite = null;

					// If there is an atlas, try to find it there
					if( this.mAtlas != null )
						SetAtlasSprite( mAtlas.GetSprite( mSpriteName ) );
				}
			}
		}

		protected void SetAtlasSprite( UIAtlas.Sprite sp )
		{
			if( sp != null )
			{
				mSprite = sp;
				mSpriteName = mSprite.name;
			}
			else
			{
				// Both callers clear mSprite before calling this, so a null lookup result also
				// empties the name.
				this.mSpriteName = mSprite != null ? mSprite.name : string.Empty;
				mSprite = sp;
			}

			if( this.mAtlas != null && mSprite != null )
			{
				base.texture = mAtlas.texture;

				float invTexWidth = 1f / (float)base.texture.width;
				float invTexHeight = 1f / (float)base.texture.height;

				float texH = mSprite.outer.height * invTexHeight;
				// Flips Y into UV space: on a texture 512 high, y 0 and height 64 give texH 0.125
				// and texY 0.875.
				float texY = 1f - mSprite.outer.y * invTexHeight - texH;

				this.uvRect = new Rect( mSprite.outer.x * invTexWidth, texY,
					mSprite.outer.width * invTexWidth, texH );
			}
			else
			{
				base.texture = null;
			}
		}
	}
}
