using System;
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.Video;

namespace GachaDirection
{
	public abstract class MoviePlayerBase : MonoBehaviour
	{
		public Action OnPlayEnd;

		public abstract bool isPlaying { get; }

		public abstract IEnumerator Load(Action<bool> dest, string path);
		public abstract void Play();
		public abstract void Stop();
		public abstract void Unload();
		public abstract void SetVolume(bool mute, float volume);

		public static MoviePlayerBase Create()
		{
			MoviePlayerBase ret;
			var go = new GameObject("MoviePlayer");
#if UNITY_IOS || UNITY_ANDROID
			ret = go.AddComponent<MoviePlayer>();
#else
			ret = null;
#endif
			return ret;
		}
	}
}
