/*
 * Plays looping background music on two AudioSources and spawns short-lived positional sound
 * effects from a prefab, as a scene-persistent singleton. Awake registers the instance, finds or
 * adds the BGM sources, loads the effect prefab and the sound config, and subscribes to BGM
 * setting changes. The BGM methods only record a fade state, start time and duration, and
 * BgmUpdate turns these into volumes each frame. A crossfade moves the current clip onto the
 * second source, which fades out while the first fades in. Effect clips are cached in a shared
 * dictionary, checked against count, duplicate and distance limits, and tracked in a list that
 * SoundUpdate prunes once playback ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	public SoundConfig soundConfig
	{
		get;
		private set;
	}

	public AudioSource BgmAudioSource
	{
		get
		{
			return m_BgmAudioSource;
		}
		set
		{
			m_BgmAudioSource = value;
		}
	}

	public Transform audioListenerTransform
	{
		get;
		set;
	}

	public static SoundManager inst
	{
		get;
		private set;
	}

	void Awake()
	{
		// Each Awake overwrites the static reference, so the most recently awakened manager is the
		// one other code reaches through inst.
		SoundManager.inst = this;

		GameObject.DontDestroyOnLoad(this.gameObject);

		// BGM.
		{
			// The first source must already exist on this GameObject, because every BGM method
			// dereferences it; the added second source is used by the crossfade and by BgmUpdate.
			m_BgmAudioSource = this.gameObject.GetComponent<AudioSource>();
			m_BgmAudioSource2 = this.gameObject.AddComponent<AudioSource>();
		}

		// サウンドコントローラーリスト.
		{
			this.m_SoundCtrlList = new List<SoundController>();
		}

		// Each effect clones this prefab, and AddSound reads a SoundController from the clone.
		this.m_AudioSourcePrefab = (GameObject)Resources.Load( "GroundObject/Sound/SoundGameObject" );

		// 音コンフィグ ロード.
		soundConfig = new SoundConfig();

		// 通知リスナー設定.
		soundConfig.bgmDataChanged += OnBgmSettingChanged;

		// サウンドコンフィグ.
		{
			// Loading runs after the subscription, so any bgmDataChanged raised during Load
			// already reaches OnBgmSettingChanged.
			this.soundConfig.Load();
		}
	}

	/// <summary>
	/// Finished effects are pruned before the BGM fade advances, and voice resources are checked
	/// last.
	/// </summary>
	void Update()
	{
		// SoundUpdate関数.
		this.SoundUpdate();

		// BgmUpdate関数.
		BgmUpdate();

		// ボイスのリソース削除チェック.
		VoiceSoundManager.DeleteResourceCheck();
	}

	// カメラに付いているリスナーを消す.
	public void MainCameraListenerDelete()
	{
		// Does nothing when there is no main camera or it has no AudioListener.
		AudioListener listener = null;
		if (Camera.main != null)
		{
			listener = Camera.main.GetComponent<AudioListener>();
			if(listener != null)
			{
				GameObject.Destroy (listener);
			}
		}
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	public void PlayBgm(AudioClip in_clip, bool same_clip_check)
	{
		// A fade time of 0 leaves radio at 1 in BgmUpdate, so the volume jumps to the configured
		// BGM volume and the fade ends on the next frame.
		this.BgmFadeIn (0, in_clip, same_clip_check);
	}
	
	/// <summary>
	/// BGMフェードイン.
	/// </summary>
	/// <param name="_fadeTime">フェードタイム[s].</param>
	public void BgmFadeIn(float in_fadeTime, AudioClip in_clip, bool same_clip_check)
	{
		if(in_clip == null)
		{
			return;
		}

		// Playback restarts from time 0 unless the check is requested, a clip is set and the name
		// matches the last requested one; otherwise the current track continues and only its
		// volume ramps back up from 0.
		if (m_BgmAudioSource.clip == null || same_clip_check == false || in_clip.name != m_BgmCallingName)
		{
			m_BgmAudioSource.time = 0;
			this.PlayBgm( in_clip );
		}
		m_BgmAudioSource.volume = 0;

		m_BgmFadeTime = in_fadeTime;
		m_BgmFadeStartTime = Time.time;
		// This overrides the Playing state set by PlayBgm, so BgmUpdate ramps the volume up.
		m_BgmState = BgmState.FadeIn;
	}

	public void BgmCrossFade (string resource_path)
	{
		AssetBundleManager.LoadResourceStart (
			(string arg1, UnityEngine.Object arg2) => 
			{
				if (arg2 == null) { return; }
				
				// The loaded object must be a GameObject with an AudioSource, and the crossfade
				// always lasts 1 second.
				AudioClip audio_clip = ( arg2 as GameObject ).GetComponent<AudioSource>().clip;
				
				BgmCrossFade(1f, audio_clip);
				
			},
			resource_path,
			
			AssetBundleManager.UnloadTiming.FewSecondsLater,
			AssetBundleManager.LOAD_PRIORITY.NORMAL
			);
	}

	/// <summary>
	/// BGMクロスフェード.
	/// </summary>
	/// <param name="_audioClip">Audio clip.</param>
	public void BgmCrossFade(AudioClip clip)
	{
		this.BgmCrossFade( 1f, clip);
	}

	/// <summary>
	/// BGMクロスフェード.
	/// </summary>
	/// <param name="_fadeTime">フェードタイム[s].</param>
	/// <param name="_audioClip">Audio clip.</param>
	public void BgmCrossFade(float in_fadeTime, AudioClip in_clip)
	{
		if(in_clip == null) { return; }
		// A request for the clip name already requested is ignored, so repeating it does not
		// restart the music.
		if(in_clip.name != m_BgmCallingName)
		{
			// フェードアウトさせるAudioSourceに現在再生中のデータをセット.
			m_BgmAudioSource2.volume = 1;
			m_BgmAudioSource2.loop = true;
			m_BgmAudioSource2.clip = m_BgmAudioSource.clip;
			m_BgmAudioSource2.time = m_BgmAudioSource.time;
			m_BgmAudioSource2.Play ();
			
			// 新しいBGMを再生.
			this.PlayBgm( in_clip );
			
			// ボリューム0で再生開始.
			m_BgmAudioSource.volume = 0;
			
			// フェード開始.
			m_BgmFadeTime = in_fadeTime;
			m_BgmFadeStartTime = Time.time;
			m_BgmState = BgmState.FadeIn;
		}
	}

	/// <summary>
	/// BGMフェードアウト.
	/// </summary>
	/// <param name="_fadeTime">フェードタイム[s].</param>
	public void BgmFadeOut(float in_fadeTime)
	{
		// Only the state changes here; BgmUpdate lowers the volume and, once the time has passed,
		// stops the main source and clears its clip.
		m_BgmFadeTime = in_fadeTime;
		m_BgmFadeStartTime = Time.time;
		m_BgmState = BgmState.FadeOut;
	}

	/// <summary>
	/// BGM再生.
	/// </summary>
	public void PlayBgm(AudioClip in_clip)
	{
		// The clip must not be null because its name is read. Setting Playing stops BgmUpdate from
		// touching the volume, so a direct call keeps the source's current volume.
		m_BgmAudioSource.clip = in_clip;
		m_BgmAudioSource.loop = true;
		m_BgmAudioSource.Play();
		m_BgmCallingName = in_clip.name;

		m_BgmState = BgmState.Playing;
	}

	public void BgmTimeSet (float time)
	{
		if (m_BgmAudioSource.clip == null) return;

		// Times at or past the clip length are ignored; with a 120 s clip, 130 leaves the playhead
		// unchanged.
		if (m_BgmAudioSource.clip.length > time)
		{
			m_BgmAudioSource.time = time;
		}
	}
	
	/// <summary>
	/// BGMフェードのUpdate処理.
	/// </summary>
	void BgmUpdate()
	{
		// Only FadeIn and FadeOut get past these checks.
		if( m_BgmState == BgmState.Wait ) return;
		if( m_BgmState == BgmState.Playing ) return;

		float radio = 1.0f;

		if (m_BgmFadeTime > 0)
		{
			// Elapsed fraction of the fade, clamped to 0..1. With a 2 s fade and 0.5 s elapsed,
			// radio is 0.25: a fade-in gives 0.25 × bgmVolume and a fade-out gives 0.75 ×
			// bgmVolume.
			radio = Mathf.Clamp01((Time.time - m_BgmFadeStartTime) / m_BgmFadeTime);
		}

		if ( m_BgmState == BgmState.FadeOut )
		{
			m_BgmAudioSource.volume = soundConfig.bgmVolume * (1f - radio);
		}
		else
		{
			m_BgmAudioSource.volume = soundConfig.bgmVolume * radio;
		}

		// The second source always ramps down whatever the state, and Unity's bool conversion
		// skips it once it is destroyed.
		if (m_BgmAudioSource2)
		{
			m_BgmAudioSource2.volume = soundConfig.bgmVolume * (1f - radio);
		}

		// The comparison is strict, so the fade ends on the first frame after its full duration.
		if (Time.time > m_BgmFadeStartTime + m_BgmFadeTime)
		{
			if( m_BgmState == BgmState.FadeIn )
			{
				m_BgmState = BgmState.Playing;
				// The fade-in is complete, so the old crossfade track is stopped and released.
				m_BgmAudioSource2.Stop();
				m_BgmAudioSource2.clip = null;
			}
			else
			{
				m_BgmState = BgmState.Wait;
				m_BgmAudioSource.Stop();
				m_BgmAudioSource.clip = null;
			}
		}
	}
	
	/// <summary>
	/// The config volume is applied directly; during a fade, BgmUpdate replaces it on the next
	/// frame, while mute persists.
	/// </summary>
	void OnBgmSettingChanged(bool isMute, float volume)
	{
		if(m_BgmAudioSource == null)
		{
			return;
		}

		m_BgmAudioSource.volume = volume;
		m_BgmAudioSource.mute = isMute;
	}

	/// <summary>
	/// プレハブで作成したマップパーツ用＿サウンドオブジェクトから音を再生させます.
	/// </summary>
	public void AddSound ( Action<SoundController> dst, string clip_name, Vector3 position, float delay)
	{
		// In these cases the method returns without invoking dst.
		if(audioListenerTransform == null)	{ return; }			// リスナーがnull.
		if(this.soundConfig.isMuteSe)		{ return; }			// SE音が再生停止.
		if( NetManager.inst == null )		{ return; }
		if( !NetManager.inst.isLogin )		{ return; }			// ログイン前は処理させない.

		// The callback may run later, so the list limits are checked when the clip arrives rather
		// than at request time.
		this.LoadAudioClip(
			(audio_clip) =>
			{
				if(audio_clip == null)
				{
					if(dst != null)
					{
						dst.Invoke(null);
					}
					return;
				}

				// 同じもの、または近い場所で流れているSEを省きます.
				{
					// 決まった数以上SEログが残ってるときは、処理をやめる.
					if (m_SoundCtrlList.Count >= MAX_SE_NUM) 
					{
						// With 10 live controllers, further requests are refused and dst receives
						// null.
						if(dst != null)
						{
							dst.Invoke(null);
						}
						return;
					}

					// 当該時刻に近いSEの数.
					int somSe = 0;

					// 比較的入った音を比較.
					foreach(SoundController c in this.m_SoundCtrlList)
					{
						if(c == null ){ continue; }

						// 名前が同じと判定させます.
						Action<string> action =
							delegate(string scCN) 
							{
								// Counts live controllers playing a clip with the same name; with
								// a limit of 3, a fourth copy of one effect is refused.
								if (scCN == audio_clip.name) 
								{
									somSe ++;
								}
							};
						if (action != null) action(c.ClipName);
					}

					// 当該のSEがすでにいくつか再生中の場合は止めます.
					if(somSe >= this.MAX_SOME_SE_NUM)
					{
						if(dst != null)
						{
							dst.Invoke(null);
						}
						return;
					}
				}

				// 新規ログを登録.
				{
					// ゲームオブジェクト作成.
					GameObject go = GameObject.Instantiate(this.m_AudioSourcePrefab);
					if (go == null)
					{
						if(dst != null)
						{
							dst.Invoke(null);
						}
						return;
					}

					// The controller is listed before the range check, so an out-of-range request
					// still takes a slot until SoundUpdate sees it is not playing.
					SoundController sc = go.GetComponent<SoundController>();

					// 新規ログを追加.
					this.m_SoundCtrlList.Add(sc);

					// 距離を得ます.
					Vector3 c_Pos = this.audioListenerTransform.position;
					// Squared distance is compared with 25² = 625; a source 30 units away gives
					// 900, so the clip becomes null while the object is still created and handed
					// to dst.
					float podis = (c_Pos - position).sqrMagnitude;
					if (podis > MAX_SE_DISTANCE_HEAR * MAX_SE_DISTANCE_HEAR) {
						audio_clip = null;
					}

					// 同時に再生させるSEのカウント数を足します.
					sc.CallSound (audio_clip, position, delay, this.soundConfig.seVolume, this.MAX_SE_DISTANCE_HEAR);
					if (dst != null) dst (sc);
				}
			}
			, clip_name
		);
	}
	
	/// <summary>
	/// プレハブで作成したマップパーツ用＿サウンドオブジェクトから音を再生させます.
	/// <para>注意：このメソッドは、すぐにSE音を鳴らすのでラグが出る可能性があります。</para>
	/// </summary>
	public GameObject AddSound( string clip_name, Vector3 pos, float delay, bool _b_sync_resload  )
	{
		if( NetManager.inst == null ) return null;
		if( !NetManager.inst.isLogin ) return null;			// ログイン前は処理させない.
		if(audioListenerTransform == null)	{ return null; }										// リスナーがnull.
		if(this.soundConfig.isMuteSe)		{ return null; }										// SE音が再生停止.
		
		// With the flag false, this returns a clip only when one is cached and loaded, so the
		// first request is skipped while the load's callback fills the cache.
		AudioClip audio_clip = LoadAudioClip( clip_name, _b_sync_resload );
		if(audio_clip == null)	{ return null; }													// サウンドのクリップ.
		
		// 同じもの、または近い場所で流れているSEを省きます.
		{
			// 決まった数以上SEログが残ってるときは、処理をやめる.
			if( m_SoundCtrlList.Count >= MAX_SE_NUM ) return null;

			if( m_SoundCtrlList.Count > 0 )
			{
				// 当該時刻に近いSEの数.
				int somSe = 0;

				// 比較的入った音を比較.
				foreach(SoundController c in this.m_SoundCtrlList)
				{
					if(c == null ){ continue; }
					// Any exception while reading a controller's ClipName abandons the whole
					// request.
					try
					{
						if (c.ClipName == audio_clip.name) 
						{
							somSe++;
						}
					}
					catch
					{
						return null;
					}
				}
				
				// 当該のSEがすでにいくつか再生中の場合は止めます.
				if( somSe >= this.MAX_SOME_SE_NUM ) return null;
			}
		}
			
		// 新規ログを登録.
		{
			// 距離を得ます.
			float podis;
			{
				Vector3 c_Pos = this.audioListenerTransform.position;
				podis = Vector3.Distance( c_Pos, pos );
			}
			// Unlike the callback overload, an out-of-range request returns before any object is
			// created.
			if( podis > this.MAX_SE_DISTANCE_HEAR ) return null;

			// ゲームオブジェクト作成.
			GameObject go = GameObject.Instantiate( this.m_AudioSourcePrefab );
			if(go == null){ return null; }													// サウンドオブジェクトを作成.
			SoundController sc = go.GetComponent<SoundController>();

			// 同時に再生させるSEのカウント数を足します.
			sc.CallSound( audio_clip, pos, delay, this.soundConfig.seVolume, this.MAX_SE_DISTANCE_HEAR );
			
			// 新規ログを追加.
			this.m_SoundCtrlList.Add( sc );
			
			return go;
		}
	}
	
	/// <summary>
	/// オーディオクリップをロード.
	/// </summary>
	private void LoadAudioClip( Action<AudioClip> dst, string clip_name )
	{
		// A cached clip is delivered synchronously and a loaded one later. An empty name that is
		// not cached returns without ever calling dst.
		GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;

		// 登録済.
		if( GenericDictionaryExtention.ContainsKey(gr.audioClip, clip_name) )
		{
			dst.Invoke( gr.audioClip[clip_name] );
			return;
		}
		
		// クリップ名が空.
		if( clip_name.Length <= 0 )
		{
			return;
		}

		AssetBundleManager.LoadResourceStart (
			(string error_message, UnityEngine.Object resource) => {

				if (resource != null) {
					GameObject game_obj = resource as GameObject;
					
					// 読み込んだクリップ.
					AudioClip audio_clip = game_obj.GetComponent<AudioSource> ().clip;
					
					// 登録.
					if( !GenericDictionaryExtention.ContainsKey(gr.audioClip, clip_name) )
					{
						GenericDictionaryExtention.Add( gr.audioClip, clip_name, audio_clip );
					}
					
					dst(audio_clip);
				} else {
					dst(null);
				}
			},
			
			clip_name,
			AssetBundleManager.UnloadTiming.FewSecondsLater,
			AssetBundleManager.LOAD_PRIORITY.NORMAL
		);
	}

	/// <summary>
	/// The cached clip's load state decides the result: Loaded returns it, Loading returns null so
	/// the caller tries again later, and Unloaded forces LoadAudioData. If that fails, or for any
	/// other state, the entry is dropped and the resource is fetched again.
	/// </summary>
	public static AudioClip LoadAudioClip( string clip_name, bool _b_sync_resload )
	{
		// クリップ名が空.
		if( clip_name.Length <= 0 ) return null;

		GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;
		
		// 登録済.
		if( GenericDictionaryExtention.ContainsKey( gr.audioClip, clip_name ) )
		{
			AudioClip audio_clip = gr.audioClip[clip_name];

			if( audio_clip != null )
			{
				AudioDataLoadState load_state = audio_clip.loadState;
				switch( load_state )
				{
				case AudioDataLoadState.Loaded:			// 既にロードされており再生できる状態にある.
					return audio_clip;
					
				case AudioDataLoadState.Loading:		// ロード中.
					return null;
					
				case AudioDataLoadState.Unloaded:		// アンロード状態.
					
					// 強制ロード.
					if( audio_clip.LoadAudioData() ) return audio_clip;

					// 入れていた情報を一度破棄.
					GenericDictionaryExtention.Remove( gr.audioClip, clip_name );
					break;
				
				default:
					// 入れていた情報を一度破棄.
					GenericDictionaryExtention.Remove( gr.audioClip, clip_name );
					break;
				}
			}
		}
		
		// リソース取得.
		GameObject go = AssetBundleManager.LoadResourceCR (clip_name, AssetBundleManager.UnloadTiming.FewSecondsLater, resource =>
		                                                   {
		                                                   	GameObject game_obj = resource as GameObject;
		                                                   	if (game_obj == null) { return; }
		                                                   	
		                                                   	// 読み込んだクリップ.
		                                                   	AudioClip audio_clip = game_obj.GetComponent<AudioSource> ().clip;
		                                                   	
		                                                   	// 登録.
		                                                   	if (!GenericDictionaryExtention.ContainsKey (gr.audioClip, clip_name)) {
		                                                   		GenericDictionaryExtention.Add (gr.audioClip, clip_name, audio_clip);
		                                                   	}
		                                                   }
		) as GameObject;
		
		if (go == null) { return null; }
		// Without a synchronous load, null is returned even when the object is available; the clip
		// reaches later calls only through the cache.
		if (!_b_sync_resload) { return null; }
		
		// オーディオクリップ.
		AudioClip audioclip = go.GetComponent<AudioSource>().clip;
		
		// 登録.
		GenericDictionaryExtention.Add( gr.audioClip, clip_name, audioclip );
		
		return audioclip;
	}


	/// <summary>
	/// Coroutine that reports through obj as (error, clip), with (null, null) for an empty name; a
	/// cache hit reports at once without going through the loader.
	/// </summary>
	public static IEnumerator LoadAudioClipAsync( Action<string, AudioClip> obj, string clip_name, AssetBundleManager.LOAD_PRIORITY priority = AssetBundleManager.LOAD_PRIORITY.NORMAL )
	{
		// クリップ名が空.
		if( string.IsNullOrEmpty( clip_name ) )
		{
			if( obj != null) obj( null, null );
			yield break;
		}

		GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;

		string errorString = null;
		AudioClip clip = null;

		// 登録済.
		if( GenericDictionaryExtention.ContainsKey( gr.audioClip, clip_name ) )
		{
			if( GenericDictionaryExtention.TryGetValue( gr.audioClip, clip_name, out clip ) )
			{
				if( obj != null) obj( null, clip );
				yield break;
			}
		}
		
		yield return AssetBundleManager.inst.loadResourceTask(		// リソース取得.
			( errStr, gameObj ) =>
			{
				errorString = errStr;
				if( gameObj != null )
				{
					// 読み込んだクリップ.
					clip = ( gameObj as GameObject ).GetComponent<AudioSource>().clip;
				}
			},
			
			clip_name,
			AssetBundleManager.UnloadTiming.FewSecondsLater,
			false,
			priority
		);

		if( clip != null )
		{
			// 登録.
			gr.audioClip[clip_name] = clip;
			if( obj != null) obj( null, clip );
			yield break;
		}

		if( obj != null) obj( errorString, null );
	}

	/// <summary>
	/// プレハブで作成したマップパーツ用＿サウンド再生オブジェクトをチェック.
	/// </summary>
	void SoundUpdate()
	{
		if(this.m_SoundCtrlList.Count <= 0) { return; }

		// Walking from the end keeps the indexes of unvisited entries valid when one is removed;
		// destroyed controllers compare equal to null and are removed too.
		int cnm = this.m_SoundCtrlList.Count -1;
		while (0 <= cnm)
		{
			if (
					(this.m_SoundCtrlList[cnm] == null)	||
					(this.m_SoundCtrlList[cnm].IsSePlaying == false) 
				)
			{
				if (this.m_SoundCtrlList[cnm] != null)
				{
					GameObject.Destroy(this.m_SoundCtrlList[cnm].gameObject);
				}
				this.m_SoundCtrlList.Remove(this.m_SoundCtrlList[cnm]);
			}
			cnm--;
		}
	}
	
	/// <summary>
	/// Fixed limits shared by both AddSound overloads; the distance is in world units.
	/// </summary>
	private readonly int MAX_SE_NUM = 10;						// SE音の最大数.
	private readonly int MAX_SOME_SE_NUM = 3;					// 同じ総SE音の最大数.
	private readonly float MAX_SE_DISTANCE_HEAR = 25.0f;		// 距離が離れていれば消す.
	private float m_BgmFadeStartTime;
	private float m_BgmFadeTime;
	private string m_BgmCallingName = string.Empty;
	/// <summary>
	/// Defaults to Wait, the first enum value, so BgmUpdate stays idle until a BGM method sets a
	/// state.
	/// </summary>
	private BgmState m_BgmState;
	
	private GameObject m_AudioSourcePrefab;						// サウンド音のクローン用プレハブ.
	private List<SoundController> m_SoundCtrlList;				// サウンド音再生用ログ.
	
	private AudioSource m_BgmAudioSource;
	private AudioSource m_BgmAudioSource2;
	
	/// <summary>
	/// BGM状態.
	/// </summary>
	private enum BgmState : byte
	{
		Wait,
		FadeIn,
		FadeOut,
		Playing,
	}
}
