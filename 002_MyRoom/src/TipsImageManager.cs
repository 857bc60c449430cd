/*
 * Loads a tip image as a Texture2D and hands it to the dst callback, run as a coroutine. It first
 * looks for a cached copy under the "tips" folder in persistentDataPath, with "_low" prefixed to
 * the file name when low quality is on. On a miss it downloads from the resource server, halves
 * the image, saves it as JPG in the cache, then delivers it. An empty path or a download error
 * delivers null instead.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TipsImageManager
{
	public IEnumerator
	LoadImage(
		Action<Texture2D> dst,
		string resource_path)
	{
		// Each exit from this coroutine invokes dst once, so callers wait for the callback rather
		// than a return value.
		if( string.IsNullOrEmpty( resource_path ) == true )
		{
			dst.Invoke( null );

			yield break;
		}

		string
			url;
		string
			path;
		string
			dirpath;
		bool
			use_low_quality;
		WWW
			www;
		Texture2D
			texture;

		use_low_quality = SceneManager.inst.UseImageLowQuality;

		url = ServerInfo.currentServerInfo.ResourceServerUrl + resource_path;

		{
			string
				low_quality_suffix;

			dirpath = string.Format(
				"{0}/{1}",
				Application.persistentDataPath,
				"tips" );

			if( use_low_quality == true )
			{
				low_quality_suffix = "_low";
			}
			else
			{
				low_quality_suffix = string.Empty;
			}

			// For resource_path "a/b.png" with low quality on, this gives
			// "<persistentDataPath>/tips/_lowb.png".
			path = string.Format(
				"{0}/{1}{2}",
				dirpath,
				low_quality_suffix,
				Path.GetFileName( resource_path ));
		}

		if( File.Exists( path ) == true )
		{
			byte[]
				data;

			data = File.ReadAllBytes( path );

			texture = new Texture2D( 2, 2 );
			texture.LoadImage( data );

			if( use_low_quality == true )
			{
				texture.Compress( false );
			}

			// Passing true, true updates mipmaps and drops the CPU-side copy, so the texture can't
			// be read back afterwards.
			texture.Apply( true, true );

			dst.Invoke( texture );

			yield break;
		}

		www = new WWW( url );

		yield return www;

		if( string.IsNullOrEmpty( www.error ) == false )
		{
			www.Dispose();

			dst.Invoke( null );

			yield break;
		}

		texture = www.texture;

		www.Dispose();

		if( Directory.Exists( dirpath ) == false )
		{
			Directory.CreateDirectory( dirpath );
		}

		// Halved before it is written, so a later cache hit loads the half-size file and needs no
		// resize.
		UGUI.UIUtil.ResizeTexture( texture, texture.width / 2, texture.height / 2 );

		File.WriteAllBytes( path, texture.EncodeToJPG() );

		dst.Invoke( texture );
	}
}
