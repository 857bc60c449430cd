// Stands in for the Unity engine: Animation (legacy), AnimationClip, AnimationState, Animator,
// AnimationCurve. Clips don't move anything; playing states advance their time each frame and
// stop at the clip's end unless looping, so IsPlaying and normalizedTime behave.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public class Motion : Object { }
	public sealed class AnimationClip : Motion
	{
		public float length { get; set; } = 1;
		public float frameRate { get; set; } = 60;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public bool isLooping => wrapMode == WrapMode.Loop;
		public Bounds localBounds { get; set; }
		/// <summary>
		/// Events are only stored here: Update never calls their functions, unlike Unity, which
		/// calls each event's function on the object's scripts when playback passes its time.
		/// </summary>
		public AnimationEvent[] events { get; set; } = Array.Empty<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) => events = events.Append(evt).ToArray();
		/// <summary>
		/// SetCurve keeps nothing in this stub, so a clip animates no property, unlike Unity, which
		/// adds the curve to the clip.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
		public void ClearCurves() { }
		/// <summary>
		/// Sampling does nothing here, where Unity poses the object's animated properties at the
		/// given time.
		/// </summary>
		public void SampleAnimation(GameObject go, float time) { }
		public void EnsureQuaternionContinuity() { }
	}
	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationState
	{
		internal bool m_Playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get => m_Playing; set => m_Playing = value; }
		public float weight { get; set; } = 1;
		public static implicit operator bool(AnimationState s) => s != null;
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		public float speed { get; set; } = 1;
		public float normalizedSpeed { get => length > 0 ? speed / length : 0; set => speed = value * length; }
		public float length => clip != null ? clip.length : 0;
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }
		public bool isPlaying => m_States.Any(s => s.m_Playing);
		public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name) ?? (clip != null && clip.name == name ? AddState(clip, name) : null);
		public IEnumerator GetEnumerator() => m_States.ToList().GetEnumerator();
		public int GetClipCount() => m_States.Count;
		public AnimationClip GetClip(string name) => this[name]?.clip;
		AnimationState AddState(AnimationClip c, string name)
		{
			var s = new AnimationState { clip = c, name = name, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
			m_States.Add(s);
			return s;
		}
		public void AddClip(AnimationClip clip, string newName) { RemoveClip(newName); AddState(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => AddClip(clip, newName);
		public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);
		public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);
		public bool IsPlaying(string name) => this[name]?.m_Playing ?? false;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(PlayMode mode) => Play();
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) return false;
			foreach (var o in m_States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.m_Playing = false; o.time = 0; }
			s.m_Playing = true;
			if (s.time >= s.length && s.speed > 0) s.time = 0;
			return true;
		}
		/// <summary>
		/// Crossfades here start the state at once with no fade, unlike Unity, which blends the
		/// weights over fadeLength.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength) => PlayQueued(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) => PlayQueued(animation, queue);
		public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			var s = this[animation];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation); else m_Queued.Enqueue(animation);
			return s;
		}
		readonly Queue<string> m_Queued = new Queue<string>();
		public void Stop() { foreach (var s in m_States) { s.m_Playing = false; s.time = 0; } m_Queued.Clear(); }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.m_Playing = false; s.time = 0; } }
		public void Rewind() { foreach (var s in m_States) s.time = 0; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		/// <summary>
		/// Sample and Blend have empty bodies in this stub; in Unity, Sample applies the current
		/// states to the object and Blend fades a state's weight toward targetWeight.
		/// </summary>
		public void Sample() { }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }

		void Awake() { if (clip != null && this[clip.name] == null) AddState(clip, clip.name); }
		void OnEnable() { if (playAutomatically && clip != null) Play(); }
		// Advances the playing states; called by the frame loop through Update.
		void Update()
		{
			foreach (var s in m_States.ToList())
			{
				if (!s.m_Playing) continue;
				s.time += Time.deltaTime * s.speed;
				var wm = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (wm == WrapMode.Loop || wm == WrapMode.PingPong || wm == WrapMode.ClampForever) { if (wm != WrapMode.ClampForever && s.length > 0 && s.time > s.length) s.time %= s.length; continue; }
				if (s.time >= s.length || s.time < 0) { s.m_Playing = false; s.time = 0; }
			}
			if (!isPlaying && m_Queued.Count > 0) Play(m_Queued.Dequeue());
		}
	}

	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = Array.Empty<AnimationClip>(); }
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name] { get => m_Overrides.TryGetValue(name, out var c) ? c : null; set => m_Overrides[name] = value; }
	}
	public sealed class Avatar : Object { public bool isValid => true; public bool isHuman => true; }

	public struct AnimatorStateInfo
	{
		internal int m_Hash; internal float m_Time, m_Length;
		public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
		/// <summary>
		/// IsTag always gives false here, and all three hashes below are the same state-name hash,
		/// unlike Unity, where fullPathHash includes the layer name.
		/// </summary>
		public bool IsTag(string tag) => false;
		public int fullPathHash => m_Hash;
		public int shortNameHash => m_Hash;
		public int nameHash => m_Hash;
		public float normalizedTime => m_Length > 0 ? m_Time / m_Length : 0;
		public float length => m_Length;
		public float speed => 1;
		public bool loop => false;
	}

	// Keeps the parameters and the state the code asks for; there are no state machines to run.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		int m_State; float m_StateTime;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public float speed { get; set; } = 1;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized => true;
		public bool hasBoundPlayables => false;
		public int layerCount => 1;
		/// <summary>
		/// These values differ from those Unity gives for the same name, so they match only other
		/// hashes made by this method.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name ?? "") h = h * 31 + c; return h; } }
		T Get<T>(int id) => m_Params.TryGetValue(id, out var v) && v is T t ? t : default;
		public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => m_Params[id] = value;
		public bool GetBool(string name) => Get<bool>(StringToHash(name));
		public bool GetBool(int id) => Get<bool>(id);
		public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => m_Params[id] = value;
		/// <summary>
		/// The damped overload sets the value at once and ignores dampTime and deltaTime, where
		/// Unity moves toward the value over time.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
		public float GetFloat(string name) => Get<float>(StringToHash(name));
		public float GetFloat(int id) => Get<float>(id);
		public void SetInteger(string name, int value) => m_Params[StringToHash(name)] = value;
		public void SetInteger(int id, int value) => m_Params[id] = value;
		public int GetInteger(string name) => Get<int>(StringToHash(name));
		public int GetInteger(int id) => Get<int>(id);
		/// <summary>
		/// A trigger stays set until ResetTrigger, since no transition here consumes it as Unity's
		/// state machine does.
		/// </summary>
		public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
		public void SetTrigger(int id) => m_Params[id] = true;
		public void ResetTrigger(string name) => m_Params.Remove(StringToHash(name));
		public void ResetTrigger(int id) => m_Params.Remove(id);
		public void Play(string stateName) => Play(StringToHash(stateName), -1, 0);
		public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0);
		public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) { m_State = stateNameHash; m_StateTime = normalizedTime; }
		public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName);
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Hash = m_State, m_Time = m_StateTime, m_Length = 1 };
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
		public bool IsInTransition(int layerIndex) => false;
		/// <summary>
		/// Layer weights are ignored and read back as 1, and GetLayerIndex gives 0 for any name,
		/// unlike Unity, which gives -1 for a layer it lacks.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight) { }
		public float GetLayerWeight(int layerIndex) => 1;
		public int GetLayerIndex(string layerName) => 0;
		public void Rebind() { m_Params.Clear(); m_State = 0; }
		public void Update(float deltaTime) { m_StateTime += deltaTime * speed; }
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
	}
	public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18, LastBone = 55 }

	[Serializable]
	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// Evaluates with cubic Hermite interpolation between keys, as the engine's curves do.
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = (keys ?? Array.Empty<Keyframe>()).OrderBy(k => k.time).ToList(); }
		public AnimationCurve() : this(Array.Empty<Keyframe>()) { }
		public Keyframe[] keys { get => m_Keys.ToArray(); set => m_Keys = value.OrderBy(k => k.time).ToList(); }
		public Keyframe this[int index] => m_Keys[index];
		public int length => m_Keys.Count;
		/// <summary>
		/// Evaluate ignores both wrap modes and holds the first or last key's value outside the
		/// keys, unlike Unity, which loops or ping-pongs the curve for those modes.
		/// </summary>
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }
		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
		public int AddKey(Keyframe key) { m_Keys.Add(key); m_Keys = m_Keys.OrderBy(k => k.time).ToList(); return m_Keys.IndexOf(key); }
		public int MoveKey(int index, Keyframe key) { m_Keys.RemoveAt(index); return AddKey(key); }
		public void RemoveKey(int index) => m_Keys.RemoveAt(index);
		public void SmoothTangents(int index, float weight) { }
		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0) return 0;
			if (m_Keys.Count == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
			var last = m_Keys[m_Keys.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_Keys[i].time < time) i++;
			var a = m_Keys[i - 1]; var b = m_Keys[i];
			float dt = b.time - a.time, t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
	}
}
