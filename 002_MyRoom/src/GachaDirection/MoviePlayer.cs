/*
 * Plays an .mp4 from the resource server through a MediaPlayerCtrl on a UI object that Awake
 * creates and caches, so Awake must run before any other member. Load reports readiness through
 * its callback, Play and Stop show and hide the background and render image, and the player's end
 * event is forwarded to OnPlayEnd.
 */
using System;
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace GachaDirection
{
	public class MoviePlayer : MoviePlayerBase
	{
		private MediaPlayerCtrl videoPlayer { get; set; }
		private Image background { get; set; }
		private RawImage videoRender { get; set; }

		public override bool isPlaying
		{
			get { return videoPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING; }
		}

		private void Awake()
		{
			var ui = UIUtil.CreateUI("MoviePlayer/MoviePlayer", CanvasManager.Layer.PaidShopDialog);
			videoPlayer = ui.GetComponent<MediaPlayerCtrl>();
			var imagePath = PaidShop.PaidShopUtil.imageCacheRootPath;
			// Drops the last character of the cache root path before handing it to the player.
			videoPlayer.saveFileRoot = imagePath.Substring(0, imagePath.Length - 1);
			background = ui.GetComponentInChildren<Image>();
			background.enabled = false;
			videoRender = ui.GetComponentInChildren<RawImage>();
			videoRender.enabled = false;
			videoPlayer.OnEnd += () =>
			{
				if (OnPlayEnd != null) OnPlayEnd();
			};
		}

		private void OnDestroy()
		{
			if (videoRender)
			{
				videoRender.texture = null;
			}
			if (videoPlayer)
			{
				videoPlayer.Stop();
				UnityEngine.Object.Destroy(videoPlayer.gameObject);
			}
		}

		public override IEnumerator Load(Action<bool> dest, string path)
		{
			var url = ServerInfo.currentServerInfo.ResourceServerUrl + path + ".mp4";

			bool videoReady = false;
			bool videoError = false;
			videoPlayer.Load(url);

			videoPlayer.OnReady += () => videoReady = true;
			videoPlayer.OnVideoError += (code, extra) => videoError = true;

			// Resumes once either event has fired; dest then gets true when ready and false on a
			// video error.
			yield return new WaitUntil(() => videoReady || videoError);

			if (dest != null) dest(videoReady);
		}

		public override void Play()
		{
			background.enabled = true;
			// Puts a black texture on the render image before the player starts.
			videoRender.texture = Texture2D.blackTexture;
			videoRender.enabled = true;
			videoPlayer.Play();
		}

		public override void Stop()
		{
			videoPlayer.Stop();
			videoRender.enabled = false;
			background.enabled = false;
		}

		public override void Unload()
		{
			videoPlayer.UnLoad();
			videoRender.texture = null;
			videoRender.enabled = false;
			background.enabled = false;
		}

		public override void SetVolume(bool mute, float volume)
		{
			// Mute overrides the volume, e.g. mute true with volume 0.8 sets 0.
			videoPlayer.SetVolume(mute ? 0 : volume);
		}
	}
}
