/*
 * Plays a movie from an asset-bundle prefab with a VideoPlayer, which Load instantiates and Play,
 * Stop and SetVolume drive. Update polls for the end; Unload, also run on destroy, destroys the
 * instance and releases the bundle resource.
 */
using System;
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.Video;

namespace GachaDirection
{
	public class MoviePlayer_Unity : MoviePlayerBase
	{
		private string moviePath { get; set; }
		private VideoPlayer videoPlayer { get; set; }
		private bool prevPlaying { get; set; }

		public override bool isPlaying
		{
			get { return videoPlayer && videoPlayer.isPlaying; }
		}

		private void Update()
		{
			// Fires OnPlayEnd only on the frame isPlaying turns from true to false, which also
			// happens after Stop.
			if (prevPlaying)
			{
				if (!isPlaying && OnPlayEnd != null)
				{
					OnPlayEnd();
				}
			}
			prevPlaying = isPlaying;
		}

		private void OnDestroy()
		{
			Unload();
		}

		public override IEnumerator Load(Action<bool> dest, string path)
		{
			moviePath = null;

			GameObject videoPrefab = null;
			yield return AssetBundleManager.LoadResourceStart((error, obj) =>
			{
				// The load callback can run after this component is destroyed, so its result is
				// ignored then.
				if (this)
				{
					if (obj)
					{
						videoPrefab = (GameObject)obj;
					}
				}
			}, path, AssetBundleManager.UnloadTiming.AppQuit, AssetBundleManager.LOAD_PRIORITY.HIGH);

			if (videoPrefab)
			{
				moviePath = path;
				videoPlayer = Instantiate(videoPrefab).GetComponent<VideoPlayer>();
			}

			// The Unity object converts to bool, so dest gets true only when the prefab loaded.
			if (dest != null) dest(videoPrefab);
		}

		public override void Play()
		{
			if (videoPlayer)
			{
				videoPlayer.targetCamera = CanvasManager.instance.uiCamera;
				videoPlayer.Play();
			}
		}

		public override void Stop()
		{
			if (videoPlayer)
			{
				videoPlayer.Stop();
			}
		}

		public override void SetVolume(bool mute, float volume)
		{
			if (videoPlayer)
			{
				var audio = videoPlayer.GetComponent<AudioSource>();
				audio.mute = mute;
				audio.volume = volume;
			}
		}

		public override void Unload()
		{
			if (videoPlayer)
			{
				videoPlayer.Stop();
				Destroy(videoPlayer.gameObject);
			}
			// moviePath is set only after a successful load and cleared here, so the resource is
			// removed once.
			if (!string.IsNullOrEmpty(moviePath))
			{
				if (AssetBundleManager.inst)
				{
					AssetBundleManager.inst.removeResource(moviePath, true);
				}
				moviePath = null;
			}
		}
	}
}
