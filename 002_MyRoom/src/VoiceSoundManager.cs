/*
 * Caches voice AudioSources loaded from asset bundles and plays them through a pool of child
 * AudioSources under one persistent GameObject. Each cache entry is keyed by file name without
 * extension and tagged with a pack id. Downloads finish in AssetBundleManager callbacks that feed
 * _LoadVoice. _Play looks up the entry, applies mute, listener-filter and earshot checks, then
 * borrows a pooled source through GetAudioSource and calls PlayDelayed. Entries marked SHORT have
 * their expiry pushed forward on each play and are pruned by _DeleteResourceCheck at most once per
 * interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// ボイス再生 + 管理
/// </summary>
public class VoiceSoundManager
{
	static VoiceSoundManager m_Instance = null;

	public static VoiceSoundManager GetInstance()
	{
		// The instance is built once on first call and never rebuilt, so whether it is usable
		// depends on the state of voiceSettingsData at that first moment.
		return m_Instance == null ? m_Instance = new VoiceSoundManager() : m_Instance;
	}

	/// <summary>
	/// Only SHORT is pruned by _DeleteResourceCheck; entries of any other type stay until unloaded
	/// explicitly.
	/// </summary>
	public enum DELETE_TYPE
	{
		NONE,
		SHORT,
		LONG
	}

	/// <summary>生成した音源の保持用構造体</summary>
	public struct ResourceData
	{
		/// <summary>
		/// The AudioSource on the loaded bundle object; its clip is what gets copied into pooled
		/// sources.
		/// </summary>
		public AudioSource source;
		/// <summary>
		/// Expiry compared with DateTime.Now, only consulted for SHORT entries.
		/// </summary>
		public DateTime lifeTime;
		public DELETE_TYPE deleteType;
		public string key;
		public string packId;
		/// <summary>
		/// Default delay in seconds passed to PlayDelayed unless the caller sets isDelaySet.
		/// </summary>
		public float delay;
		public ResourceData(AudioSource _source, DateTime _lifetime, 
			DELETE_TYPE _deleteType, string _key, string _packId, float _delay)
		{
			source = _source;
			lifeTime = _lifetime;
			deleteType = _deleteType;
			key = _key;
			packId = _packId;
			delay = _delay;
		}
	}

	/// <summary>再生中の音源データ構造体</summary>
	public struct PlayData
	{
		public GameObject gameObject;
		public AudioSource source;
		public int characterId;
		/// <summary>
		/// Creates an unnamed child GameObject with its own AudioSource; _Play later renames it to
		/// the voice key, which _IsVoicePlaying matches on.
		/// </summary>
		public PlayData(Transform transform, int _characterID)
		{
			gameObject = new GameObject();
			gameObject.transform.parent = transform;
			source = gameObject.AddComponent<AudioSource>();
			characterId = _characterID;
		}
	}

	private       bool       m_isAvailable = false;
	public  bool IsAvailable { get { return m_isAvailable; } }

	/// <summary>
	/// A characterId of -1 skips both the listener filter and the distance check in _Play.
	/// </summary>
	public const int          EXCEPTION_PLAYER_NUMBER = -1;//OPCのみ-1
	/// <summary>
	/// Pack id for which _DownloadResourceCoroutine does nothing; also the fallback written by
	/// VoiceIdSetting.
	/// </summary>
	public const string       NONE_VOICEPACK = "NONE_VOICE";
	private static SoundManager m_SoundCtrl;
	private GameObject        m_VoiceObject;
	private List<string>      m_LoadedPackId;
	private List<ResourceData> m_Resource;
	private List<PlayData>     m_PlayList;
	private DateTime           m_DeleteCheckTime;
	/// <summary>
	/// Caps the pool size and is also the cache count below which new downloads are kept as NONE
	/// instead of SHORT.
	/// </summary>
	private int                MAX_PLAY_COUNT      = 100;
	/// <summary>
	/// Checked before each coroutine download starts; more than 300 cached entries stops new
	/// downloads.
	/// </summary>
	private int                MAX_RESOURCE_COUNT  = 300;
	private float              DELETE_SHORT_TIME   = 200;
	/// <summary>
	/// Minimum seconds between prune passes in _DeleteResourceCheck.
	/// </summary>
	private float              DELETE_INTERVAL     = 200;
	/// <summary>
	/// Network voice ids carry the delay in hundredths of a second in their low 8 bits, so delays
	/// must stay within 0 to 2.55 s.
	/// </summary>
	private byte               DELAY_BITSHIFT      = 8;
	private int                MASKBIT             = 0b11111111;
	private float              DOWNLOAD_TIMEOUT    = 10f;
	private bool               is_use_VoiceAccountList = false;
	public bool IS_USE_VOICEACCOUNTLIST
	{
		get
		{
			return is_use_VoiceAccountList;
		}
	}

	/// <summary>
	/// Returns the stored per-player pack id, choosing and saving a default the first time the pref
	/// is empty.
	/// </summary>
	public string VoiceIdSetting(FieldPlayer player)
	{
		string temp = PlayerPrefs.GetString(player.playerNo + GlobalDefine.KEY_PREFS_VOICE_ID, string.Empty);
		if(string.IsNullOrEmpty(temp))
		{
			// A missing version pref reads as 1 here, so this branch also covers players with no
			// stored version.
			if(PlayerPrefs.GetInt(GlobalDefine.KEY_PREFS_ENGLISH_DATA_VERSION, 1) == 1)
			{
				ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DEFAULT_VOICE_PACK);
				if (constElement != null)
				{
					// The constant's value array is indexed by the avatar's sex_no to pick the
					// default pack.
					temp = constElement.value[player.FieldPlayerCtrl.GetAvatar.sex_no];
				}
				else
				{
					temp = NONE_VOICEPACK;
				}
			}
			else
			{
				temp = "v_en0000";
			}
			PlayerPrefs.SetString(player.playerNo + GlobalDefine.KEY_PREFS_VOICE_ID, temp);
			// Deleting the key makes later calls read the default 1, so they take the first
			// branch.
			if(PlayerPrefs.HasKey(GlobalDefine.KEY_PREFS_ENGLISH_DATA_VERSION))
			{
				PlayerPrefs.DeleteKey(GlobalDefine.KEY_PREFS_ENGLISH_DATA_VERSION);
			}
		}
		return temp;
	}

	/// <summary>
	/// Set to true once the account voice list callback in SettingReleaseVoiceList has run.
	/// </summary>
	private bool _isAlreadyGet = false;
	public bool isAlreadyGet
	{
		get
		{
			return _isAlreadyGet;
		}
	}

	private VoiceConfig voiceConfig
	{
		get
		{
			return GameSystem.inst.voiceConfig;
		}
	}

	/// <summary>
	/// Indexed by (int)voiceConfig.earshot in _Play, giving 0, 10 or 50 units; range 0 drops every
	/// other character's voice unless it comes from exactly the listener's position.
	/// </summary>
	private float[] earshotRanges = {
		0,
		10.0f,
		50.0f
	}; 

	/// <summary>
	/// Setup happens only when voiceSettingsData exists; otherwise the lists are not created and
	/// m_isAvailable stays false. DontDestroyOnLoad keeps the pool across scene loads.
	/// </summary>
	private VoiceSoundManager()
	{
		if (GlobalResources.GLOBAL_RESOURCES.voiceSettingsData != null)
		{
			m_SoundCtrl = SoundManager.inst;
			m_isAvailable  = true;
			m_VoiceObject  = new GameObject("VoiceGameObject");
			GameObject.DontDestroyOnLoad(m_VoiceObject);
			m_Resource     = new List<ResourceData>();
			m_PlayList     = new List<PlayData>();
			m_LoadedPackId = new List<string>();
		}
	}

	public static void LoadVoice(AudioSource resource, DateTime lifetime, DELETE_TYPE deleteType, string key, string packId, float delay = 0)
	{
		GetInstance()._LoadVoice(resource, lifetime, deleteType, key, packId, delay);
	}

	private void _LoadVoice(AudioSource resource, DateTime lifetime, DELETE_TYPE deleteType, string key, string packId, float delay = 0)
	{
		// Normalizing means a full path with extension and its bare file name map to the same key.
		key = Path.GetFileNameWithoutExtension(key);
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData data = m_Resource[i];
			if (data.key == key)
			{
				// A key already present is only added again for a different pack,
				// so one key can hold an entry per pack but a repeat of the same pair is dropped.
				if (data.packId == packId)
				{
					return;
				}
				else if (!m_LoadedPackId.Contains(packId))
				{
					// A pack is recorded here only when its key collides with an entry of another
					// pack; _Play searches this list for redownload candidates.
					m_LoadedPackId.Add(packId);
				}
			}
		}
		m_Resource.Add(new ResourceData(resource, lifetime, deleteType, key, packId, delay));
	}

	public static void UnLoadVoice(string key)
	{
		GetInstance()._UnLoadVoice(key);
	}

	/// <summary>
	/// Removes only the first entry with the key, even if other packs hold the same key.
	/// </summary>
	private void _UnLoadVoice(string key)
	{
		key = Path.GetFileNameWithoutExtension(key);
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData data = m_Resource[i];
			if (data.key == key)
			{
				m_Resource.RemoveAt(i);
				break;
			}
		}
	}

	public static void UnLoadType(string packId)
	{
		GetInstance()._UnLoadType(packId);
	}

	private void _UnLoadType(string packId)
	{
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData data = m_Resource[i];
			if (data.packId == packId)
			{
				m_Resource.RemoveAt(i);
				// Stepping back after RemoveAt keeps the element that shifted into slot i from
				// being skipped.
				i--;
			}
		}
	}

	public static void AllUnLoad()
	{
		// Clears only the cache; pooled sources and m_LoadedPackId are left as they are.
		GetInstance().m_Resource.Clear();
	}

	public static bool IsVoicePlaying(string key, int characterId)
	{
		return GetInstance()._IsVoicePlaying(key, characterId);
	}

	/// <summary>
	/// Matches on the pool GameObject name, which _Play sets to the key, and on characterId; a
	/// source whose clip has ended counts as not playing.
	/// </summary>
	private bool _IsVoicePlaying(string key, int characterId)
	{
		var ret = false;
		for (int i = 0; i < m_PlayList.Count; i++)
		{
			var data = m_PlayList[i];
			if (key == data.gameObject.name)
			{
				if (characterId == data.characterId)
				{
					if (data.source.isPlaying)
					{
						ret = true;
						break;
					}
				}
			}
		}
		return ret;

	}

	/// <summary>
	/// ResourceData is copied out of the list, but source is a reference, so the volume change
	/// reaches the cached AudioSource. Pooled sources are not touched, and _Play resets their
	/// volume from voiceConfig on each play.
	/// </summary>
	public void SetVolume(float volume)
	{
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData resource = m_Resource[i];
			resource.source.volume = volume;
		}
	}

	public void SetVolume(string packId, float volume)
	{
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData resource = m_Resource[i];
			if (resource.packId == packId)
			{
				resource.source.volume = volume;
				// Every entry of the pack is changed.
			}
		}
	}

	/// <summary>
	/// Returns a pooled source loaded with the entry's clip, or null when the clip is unloaded, the
	/// same character is already playing that clip, or the pool is full.
	/// </summary>
	private AudioSource GetAudioSource(ResourceData resource, int characterId)
	{
		if (resource.source.clip.loadState == AudioDataLoadState.Unloaded)
		{
			// The unloaded entry is dropped and a download is started, so this play fails and
			// later plays can find the fresh entry.
			_UnLoadVoice(resource.key);
			CommonUtilBase.StartCoroutine(ReDownload(resource.packId, resource.key));
			return null;
		}
		int playCount = 0;
		string path = resource.source.clip.name;
		for (int i = 0; i < m_PlayList.Count; i++)
		{
			var data = m_PlayList[i];
			if (!data.source.isPlaying) { continue; }
			// Prevents one character from stacking the same clip on top of itself.
			if (characterId == data.characterId && path == data.source.clip.name)
			{
				return null;
			}
			playCount++;
		}
		if (playCount > MAX_PLAY_COUNT) { return null; }
		for (int i = 0; i < m_PlayList.Count; i++)
		{
			var data = m_PlayList[i];
			if (!data.source.isPlaying)
			{
				// PlayData is a struct, so the modified copy must be written back or the new
				// characterId would be lost.
				var temp = m_PlayList[i];
				temp.characterId = characterId;
				temp.source.clip = resource.source.clip;
				m_PlayList[i] = temp;
				return m_PlayList[i].source;
			}
		}
		if (m_PlayList.Count >= MAX_PLAY_COUNT) { return null; }
		var playData = new PlayData(m_VoiceObject.transform, characterId);
		m_PlayList.Add(playData);
		playData.source.clip = resource.source.clip;
		return playData.source;
	}

	/// <summary>指定したパックからボイス名を返す</summary>
	public static string PlayVoiceName(string packId, string type)
	{
		return GetInstance()._PlayVoiceName(packId, type);
	}

	/// <summary>
	/// Returns null when unavailable and an empty string on every other miss; several candidates of
	/// the type are chosen by weighted random.
	/// </summary>
	private string _PlayVoiceName(string packId, string type)
	{
		if (!m_isAvailable) { return null; }
		var voiceSettingsData = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData;
		if (voiceSettingsData == null) { return string.Empty; }
		if (!voiceSettingsData.CheckVoiceId(packId)) { return string.Empty; }
		if (!voiceSettingsData.CheckVoiceType(type)) { return string.Empty; }

		VoiceSettingsElement?[] elems = voiceSettingsData.FindPacks(packId);
		if (elems == null) { return string.Empty; }
		var list = new List<int>();
		for (int i = 0; i < elems.Length; i++)
		{
			VoiceSettingsElement elem = (VoiceSettingsElement)elems[i];
			if (elem.voiceType == type)
			{
				list.Add(i);
			}
		}
		if (list.Count == 0) { return string.Empty; }
		if (list.Count == 1)
		{
			VoiceSettingsElement elem = (VoiceSettingsElement)elems[list[0]];
			return voiceSettingsData.FindFilePath(packId, elem.voiceId);
		}
		else
		{
			int count = list.Count;
			VoiceSettingsData.ProbabilityData[] probability = new VoiceSettingsData.ProbabilityData[list.Count];
			int probabilityCount = 0;
			int index = 0;
			for (int i = 0; i < count; i++)
			{
				VoiceSettingsElement elem = (VoiceSettingsElement)elems[list[i]];
				// probability[i] holds the running total of weights up to entry i.
				probabilityCount = probabilityCount + elem.probability;
				probability[i].probability = probabilityCount;
				probability[i].excess = 0;
			}
			// Random.Range on ints excludes the upper bound, so index runs 0..probabilityCount-1 and
			// the first entry whose running total is > index wins. Example: weights 3 and 1 give
			// totals 3 and 4; index 0..2 picks the first, 3 picks the second.
			index = UnityEngine.Random.Range(0, probabilityCount);
			for (int i = 0; i < count; i++)
			{
				if(index >= probability[i].probability)
				{
					continue;
				}
				VoiceSettingsElement elem = (VoiceSettingsElement)elems[list[i]];
				return voiceSettingsData.FindFilePath(packId, elem.voiceId);
			}
		}
		return string.Empty;
	}

	/// <summary>指定したパックからランダムなボイス名を返す</summary>
	public static string PlayRandomVoiceName(string packId)
	{
		return GetInstance()._PlayRandomVoiceName(packId);
	}

	/// <summary>
	/// Picks uniformly among the pack's elements flagged random, using voiceData rather than
	/// voiceSettingsData.
	/// </summary>
	private string _PlayRandomVoiceName(string packId)
	{
		if (!m_isAvailable) { return string.Empty; }
		var voiceData = GlobalResources.GLOBAL_RESOURCES.voiceData;
		var voiceSettingsData = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData;
		if (voiceData == null) { return string.Empty; }
		if (!voiceSettingsData.CheckVoiceId(packId)) { return string.Empty; }
		VoiceElement?[] elems = voiceData.FindPacks(packId);
		if (elems == null) { return string.Empty; }
		List<int> list = new List<int>();
		for (int i = 0; i < elems.Length; i++)
		{
			var elem = (VoiceElement)elems[i];
			if (!elem.random) { continue; }
			list.Add(i);
		}
		if (list.Count == 0) { return string.Empty; }
		int index = UnityEngine.Random.Range(0, list.Count);
		var target = (VoiceElement)elems[list[index]];
		return voiceData.FindFilePath(packId, target.voiceId, true);
	}

	/// <summary>OPCのCEの有無管理</summary>
	public static void SendVoiceInfo(string packid ,string path, float delay)
	{
		GetInstance()._SendVoiceInfo(packid, path, delay);
	}

	private void _SendVoiceInfo(string packid, string path, float delay)
	{
		// Ids of 0 or below are never sent.
		int voiceId = GlobalResources.GLOBAL_RESOURCES.voiceData.GetVoiceId(packid, path);
		if(voiceId > 0)
		{
			// Example: id 5 with delay 0.3 gives 5 << 8 = 1280, OR 30 = 1310.
			voiceId <<= DELAY_BITSHIFT;
			int delayValue = (int)(delay * 100f);
			voiceId |= delayValue;
			CommonApi.SendPlayVoice(voiceId);
		}
	}

	//指定した席のOPCから再生
	public static void PlayOpc(SeatNo seatNo, int voiceId)
	{
		CommonUtilBase.StartCoroutine(GetInstance()._PlayOpc(seatNo, voiceId));
	}

	/// <summary>
	/// Decodes a received id, downloads the voice as SHORT if it is not cached, then plays it at
	/// the seat's character position.
	/// </summary>
	public IEnumerator _PlayOpc(SeatNo seatNo, int voiceId)
	{
		if (voiceConfig.isMuteVoice) { yield break; }
		if (Mathf.Abs(voiceConfig.voiceVolume) <= 0.001f) { yield break; }
		FieldPlayerController fieldPlayerCtrl = OPCManager.inst.GetOPCBySeatId(seatNo);
		if (fieldPlayerCtrl == null) { yield break; }
		if (!fieldPlayerCtrl.isRendering) { yield break; }
		// Reversing the encoding: 1310 & 255 = 30, giving 0.3 s; 1310 >> 8 = 5.
		int tmp = voiceId & MASKBIT;
		voiceId = voiceId >> DELAY_BITSHIFT;
		string path = null;
		string packid = null;
		GlobalResources.GLOBAL_RESOURCES.voiceData.GetVoicePathPackId(voiceId, (_path, _packid) => { path = _path; packid = _packid; });
		if (!IsResourceCheck(path))
		{
			yield return CommonUtilBase.StartCoroutine(_DownloadResourceCoroutine(path, packid, DELETE_TYPE.SHORT));
			// Rechecked after the wait because a destroyed Unity object compares equal to null.
			if (fieldPlayerCtrl == null) { yield break; }
		}
		float delay = (float)tmp / 100;
		// isDelaySet is true so the decoded delay overrides the entry's stored delay.
		_Play(path, fieldPlayerCtrl.fieldPlayer.playerNo, fieldPlayerCtrl.transform.position, delay, true);
	}

	public static bool Play(string key, int characterId, Vector3 pos, float delay = 0, bool isDelaySet = false)
	{
		return GetInstance()._Play(key, characterId, pos, delay, isDelaySet);
	}

	/// <summary>サンプル再生用</summary>
	public static bool Play_Sample(string key, int characterId, Vector3 pos, float delay = 0, bool isDelaySet = false)
	{
		return GetInstance()._Play(key, characterId, pos, delay, isDelaySet, true);
	}

	/// <summary>
	/// The callback receives the pooled source only when playback actually starts.
	/// </summary>
	public static bool Play_CallBack(Action<AudioSource> res, string key, int characterId, Vector3 pos, float delay = 0, bool isDelaySet = false, bool isSample = false)
	{
		return GetInstance()._Play(key, characterId, pos, delay, isDelaySet, isSample, res);
	}

	private bool _Play(string key, int characterId, Vector3 pos, float delay = 0, bool isDelaySet = false, bool isSample = false, Action<AudioSource> res = null)
	{
		if (!m_isAvailable) { return false; }
		// Sample plays bypass mute and zero volume.
		bool flag = voiceConfig.isMuteVoice || Mathf.Abs(voiceConfig.voiceVolume) <= 0.001f;
		if (flag && !isSample) { return false; }
		bool isFound = false;
		int resIndex = 0;
		key = Path.GetFileNameWithoutExtension(key);
		if (string.IsNullOrEmpty(key)) { return false; }
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData resource = m_Resource[i];
			if (resource.key == key)
			{
				resIndex = i;
				isFound = true;
				break;
			}
		}

		// On a miss, the first three text elements of the key serve as a prefix. Every recorded
		// pack ending with it gets a redownload that replays afterwards, and this call returns
		// false. Example: key "abc12" gives "abc", which matches pack "xabc".
		if (!isFound)
		{
			var temp = new StringInfo(key);
			var type = temp.SubstringByTextElements(0, 3);
			for (int i = 0; i < m_LoadedPackId.Count; i++)
			{
				if (m_LoadedPackId[i].EndsWith(type))
				{
					CommonUtilBase.StartCoroutine(ReDownload(m_LoadedPackId[i], key, characterId, pos, delay, isDelaySet));
				}
			}
			return false;
		}

		NetManager netManager = NetManager.inst;
		// ME admits only the main player's own voice and PARTY also admits party members; samples
		// are forced to ME. With no main player, neither filter rejects.
		if (characterId != EXCEPTION_PLAYER_NUMBER)
		{
			var limitData = voiceConfig.voiceLimitType;
			if (isSample)
			{
				limitData = OptionSoundSettingWindow.VoiceLimitType.ME;
			}
			if (limitData == OptionSoundSettingWindow.VoiceLimitType.ME)
			{
				if (netManager.mainPlayer != null && netManager.mainPlayer.playerNo != characterId) { return false; }
			}
			else if (limitData == OptionSoundSettingWindow.VoiceLimitType.PARTY)
			{
				if (!PartyManager.inst.IsPartyMember(characterId)
					&& netManager.mainPlayer != null
					&& netManager.mainPlayer.playerNo != characterId) { return false; }
			}
		}

		// May start a redownload as a side effect when the clip is unloaded.
		AudioSource resAudioSource = GetAudioSource(m_Resource[resIndex], characterId);
		if (resAudioSource == null) { return false; }
		float targetDist = earshotRanges[(int)voiceConfig.earshot];

		var oldData = m_Resource[resIndex];
		// Expiry is extended before the distance check, so a voice dropped for distance still
		// stays cached longer.
		if (oldData.deleteType == DELETE_TYPE.SHORT)
		{
			// Struct read-modify-write: the copy is stored back so the new lifeTime persists.
			var lifeTime = m_Resource[resIndex];
			lifeTime.lifeTime = DateTime.Now.AddSeconds(DELETE_SHORT_TIME);
			m_Resource[resIndex] = lifeTime;
		}

		if (characterId != EXCEPTION_PLAYER_NUMBER && netManager.mainPlayer != null && netManager.mainPlayer.playerNo != characterId)
		{
			Vector3 pos1 = netManager.mainPlayer.transform.localPosition;
			float x = pos1.x - pos.x;
			float y = pos1.y - pos.y;
			float z = pos1.z - pos.z;
			// Squared distances avoid a square root. Example: range 10 with offsets 6, 0, 8 gives
			// 100, which is not greater than 100, so it plays.
			if (x * x + y * y + z * z > targetDist * targetDist) { return false; }
		}

		// Linear rolloff reaches silence at the same earshot range used for the cut-off above.
		resAudioSource.rolloffMode = AudioRolloffMode.Linear;
		resAudioSource.maxDistance = targetDist;
		resAudioSource.transform.localPosition = pos;
		// The name lets _IsVoicePlaying find this source by key.
		resAudioSource.gameObject.name = key;

		float playDelay = m_Resource[resIndex].delay;
		if (isDelaySet)
		{
			playDelay = delay;
		}

		if (!isSample)
		{
			resAudioSource.volume = voiceConfig.voiceVolume;
		}
		else
		{
			// Samples play at a fixed 0.5 regardless of the configured volume.
			resAudioSource.volume = 0.5f;
		}
		resAudioSource.PlayDelayed(playDelay);
		if (res != null) { res(resAudioSource); }
		return true;
	}

	public static bool IsResourceCheck(string path)
	{
		return GetInstance()._IsResourceCheck(path);
	}

	private bool _IsResourceCheck(string path)
	{
		string key = Path.GetFileNameWithoutExtension(path);
		for (int i = 0; i < m_Resource.Count; i++)
		{
			ResourceData data = m_Resource[i];
			if (data.key == key)
			{
				return true;
			}
		}
		return false;
	}

	public static void DeleteResourceCheck()
	{
		// m_SoundCtrl is set only by a constructor that passed setup, so this never creates the
		// instance itself.
		if (m_SoundCtrl != null)
		{
			GetInstance()._DeleteResourceCheck();
		}
	}

	public void _DeleteResourceCheck()
	{
		// m_DeleteCheckTime starts at DateTime.MinValue, so the first call prunes immediately and
		// later calls wait DELETE_INTERVAL seconds.
		if (m_DeleteCheckTime < DateTime.Now)
		{
			m_Resource.RemoveAll((ResourceData date) =>
				date.deleteType == DELETE_TYPE.SHORT
				&& date.lifeTime < DateTime.Now);
			m_DeleteCheckTime = DateTime.Now.AddSeconds(DELETE_INTERVAL);
		}
	}

	/// <summary>
	/// Builds the bundle path from the key's first three text elements. Example: key "abc01" gives
	/// "Voice/abc.zipabc01".
	/// </summary>
	public IEnumerator ReDownload(string packID, string key)
	{
		VoiceSettingsData voiceSettingsData = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData;
		if (voiceSettingsData == null) yield break;
		var temp = new StringInfo(key);
		var path = temp.SubstringByTextElements(0, 3) + ".zip";
		var assetbundlePath = "Voice/" + path + key;
		yield return CommonUtilBase.StartCoroutine(DownloadResourceCoroutine(assetbundlePath, packID));
	}

	public IEnumerator ReDownload(string packID, string key, int characterId, Vector3 pos, float delay, bool isDelaySet)
	{
		VoiceSettingsData voiceSettingsData = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData;
		if (voiceSettingsData == null) yield break;
		var temp = new StringInfo(key);
		var path = temp.SubstringByTextElements(0, 3) + ".zip";
		var assetbundlePath = "Voice/" + path + key;
		yield return CommonUtilBase.StartCoroutine(DownloadResourceCoroutine(assetbundlePath, packID));
		// Replays through the public Play, so every mute, filter and distance check runs again
		// after the download.
		VoiceSoundManager.Play(key, characterId, pos, delay, isDelaySet);
	}

	/// <summary>
	/// Starts one loader call per file path without waiting for any of them.
	/// </summary>
	public void DownloadResourcePack(string packId)
	{
		VoiceSettingsData voiceSettingsData = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData;
		if (voiceSettingsData == null) return;
		var fileNames = voiceSettingsData.FindFilePaths(packId);
		if (fileNames == null) return;
		if (fileNames.Length == 0) return;
		for (int i = 0; i < fileNames.Length; i++)
		{
			DownloadResource(fileNames[i], packId);
		}
	}

	public void DownloadResource(string pathName, string id)
	{
		if (string.IsNullOrEmpty(pathName)) { return; }

		AssetBundleManager.LoadResourceCR(pathName, AssetBundleManager.UnloadTiming.FewSecondsLater, 
			(_obj) =>
			{
				GameObject obj = _obj as GameObject;
				if (obj != null)
				{
					AudioSource source = obj.GetComponent<AudioSource>();
					if (source != null)
					{
						// Storage type depends on the cache size when the load completes. Example:
						// 99 entries gives NONE and 100 gives SHORT.
						_LoadVoice(source, DateTime.Now.AddSeconds(DELETE_SHORT_TIME), m_Resource.Count < MAX_PLAY_COUNT ? DELETE_TYPE.NONE : DELETE_TYPE.SHORT, pathName, id);
					}
				}
			}
		);
	}

	public static IEnumerator DownloadResourcePackCoroutine(string packId)
	{
		yield return CommonUtilBase.StartCoroutine(GetInstance()._DownloadResourcePackCoroutine(packId));
	}

	/// <summary>
	/// Resident elements are forced to NONE; the others pass null so the type is decided by cache
	/// size when each load finishes. One frame passes between starts, but no download is awaited.
	/// </summary>
	private IEnumerator _DownloadResourcePackCoroutine(string packId)
	{
		VoiceData voiceData = GlobalResources.GLOBAL_RESOURCES.voiceData;
		if (voiceData == null) { yield break; }
		VoiceElement?[] elems = voiceData.FindPacks(packId);
		if (elems == null) { yield break; }
		for (int i = 0; i < elems.Length; i++)
		{
			VoiceElement elem = (VoiceElement)elems[i];
			DELETE_TYPE? delType;
			if (elem.resident)
			{
				delType = DELETE_TYPE.NONE;
			}
			else
			{
				delType = null;
			}
			CommonUtilBase.StartCoroutine(DownloadResourceCoroutine(elem.voicePath, packId, delType));
			yield return null;
		}
	}

	public static IEnumerator DownloadResourceCoroutine(string pathName, string id, DELETE_TYPE? delType = null)
	{
		yield return CommonUtilBase.StartCoroutine(GetInstance()._DownloadResourceCoroutine(pathName, id, delType));
	}

	private IEnumerator _DownloadResourceCoroutine(string pathName, string id, DELETE_TYPE? delType = null)
	{
		if (string.IsNullOrEmpty(pathName)) { yield break; }
		if (id == NONE_VOICEPACK) { yield break; }

		if (!m_isAvailable) { yield break; }
		// Checked once before the download, so parallel downloads started under the limit can
		// still push the count past it.
		if (m_Resource.Count > MAX_RESOURCE_COUNT) { yield break; }

		yield return AssetBundleManager.LoadResourceCacheOrDownload(
			(err, _obj) =>
			{
				GameObject obj = _obj as GameObject;
				if (obj != null)
				{
					AudioSource source = obj.GetComponent<AudioSource>();
					if (source != null)
					{
						if (!delType.HasValue)
						{
							// Resolved inside the callback, so the cache count at completion
							// decides the type.
							delType = (m_Resource.Count < MAX_PLAY_COUNT ? DELETE_TYPE.NONE : DELETE_TYPE.SHORT);
						}
						_LoadVoice(source, DateTime.Now.AddSeconds(DELETE_SHORT_TIME), delType.Value, pathName, id);
					}
				}
			}
			, pathName, DOWNLOAD_TIMEOUT, AssetBundleManager.UnloadTiming.FewSecondsLater);
	}

	/// <summary>
	/// Returns null without a request when the account list is off. Otherwise each received id goes
	/// to IsReleaseCheck by reference, and the flag read by isAlreadyGet is set.
	/// </summary>
	public UnityEngine.Coroutine SettingReleaseVoiceList()
	{
		if(!IS_USE_VOICEACCOUNTLIST)
		{
			return null;
		}
		return CommonApi.AccountVoiceList(
			(voiceid) =>
			{
				GlobalResources.GLOBAL_RESOURCES.voiceData.IsReleaseCheck(ref voiceid);
				_isAlreadyGet = true;
			});
	}
}
