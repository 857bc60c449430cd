// Stands in for the Unity engine: ParticleSystem and its modules. Nothing is simulated; the
// system keeps its settings and its play state.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps particle-system settings and play flags on the ParticleSystem itself. MainModule and
	/// EmissionModule are structs built afresh on each read of main or emission, and most of their
	/// properties forward to that system. Play, Stop, Pause, Clear and Simulate pass down to child
	/// systems when asked.
	/// </summary>
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
	public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

	public struct ParticleSystemMinMaxCurve
	{
		public ParticleSystemCurveMode mode { get; set; }
		public float constant { get; set; }
		public float constantMin { get; set; }
		public float constantMax { get; set; }
		public float curveMultiplier { get; set; }
		public AnimationCurve curve { get; set; }
		public ParticleSystemMinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
		public ParticleSystemMinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
		/// <summary>
		/// Time and curve are ignored, so Curve mode gives constant here, where Unity samples curve
		/// times curveMultiplier.
		/// </summary>
		public float Evaluate(float time) => mode == ParticleSystemCurveMode.TwoConstants ? constantMax : constant;
		public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve(constant);
	}
	public struct ParticleSystemMinMaxGradient
	{
		public ParticleSystemGradientMode mode { get; set; }
		public Color color { get; set; }
		public Color colorMin { get; set; }
		public Color colorMax { get; set; }
		public ParticleSystemMinMaxGradient(Color color) : this() { this.color = color; colorMax = color; }
		public static implicit operator ParticleSystemMinMaxGradient(Color color) => new ParticleSystemMinMaxGradient(color);
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
		public float lengthScale { get; set; } = 2;
		public float maxParticleSize { get; set; } = 0.5f;
		public Material trailMaterial { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
		bool m_Playing, m_Paused;
		float m_Time;
		Particle[] m_Particles = Array.Empty<Particle>();
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Vector3 startSize3D { get; set; }
			public float rotation { get; set; }
			public Vector3 rotation3D { get; set; }
			public Color32 startColor { get; set; }
			public uint randomSeed { get; set; }
			public float lifetime { get => remainingLifetime; set => remainingLifetime = value; }
			public Color32 color { get => startColor; set => startColor = value; }
			public float size { get => startSize; set => startSize = value; }
			public Color32 GetCurrentColor(ParticleSystem system) => startColor;
			public float GetCurrentSize(ParticleSystem system) => startSize;
		}
		public struct EmitParams
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
		}
		public struct Burst
		{
			public float time { get; set; }
			public short minCount { get; set; }
			public short maxCount { get; set; }
			public Burst(float time, short count) { this.time = time; minCount = maxCount = count; }
			public Burst(float time, short min, short max) { this.time = time; minCount = min; maxCount = max; }
		}
		public struct MainModule
		{
			readonly ParticleSystem m_Owner;
			internal MainModule(ParticleSystem ps) { m_Owner = ps; }
			public float duration { get => m_Owner.duration; set => m_Owner.duration = value; }
			public bool loop { get => m_Owner.loop; set => m_Owner.loop = value; }
			/// <summary>
			/// Unlike Unity's modules, which write through to the system, this auto-property and
			/// the others like it here live only in the struct copy, so a value set is gone on the
			/// next read of main.
			/// </summary>
			public bool prewarm { get; set; }
			public ParticleSystemMinMaxCurve startDelay { get; set; }
			/// <summary>
			/// Keeps only constantMax and reads back as a Constant curve: setting (2, 4) reads back
			/// as 4, where Unity keeps the mode and both ends.
			/// </summary>
			public ParticleSystemMinMaxCurve startLifetime { get => m_Owner.startLifetime; set => m_Owner.startLifetime = value.constantMax; }
			public ParticleSystemMinMaxCurve startSpeed { get => m_Owner.startSpeed; set => m_Owner.startSpeed = value.constantMax; }
			public ParticleSystemMinMaxCurve startSize { get => m_Owner.startSize; set => m_Owner.startSize = value.constantMax; }
			public ParticleSystemMinMaxCurve startRotation { get => m_Owner.startRotation; set => m_Owner.startRotation = value.constantMax; }
			public bool startRotation3D { get; set; }
			public ParticleSystemMinMaxCurve startRotationX { get; set; }
			public ParticleSystemMinMaxCurve startRotationY { get; set; }
			public ParticleSystemMinMaxCurve startRotationZ { get; set; }
			public ParticleSystemMinMaxGradient startColor { get => m_Owner.startColor; set => m_Owner.startColor = value.color; }
			public ParticleSystemMinMaxCurve gravityModifier { get => m_Owner.gravityModifier; set => m_Owner.gravityModifier = value.constantMax; }
			public float simulationSpeed { get => m_Owner.playbackSpeed; set => m_Owner.playbackSpeed = value; }
			public ParticleSystemSimulationSpace simulationSpace { get => m_Owner.simulationSpace; set => m_Owner.simulationSpace = value; }
			public ParticleSystemScalingMode scalingMode { get; set; }
			public bool playOnAwake { get => m_Owner.playOnAwake; set => m_Owner.playOnAwake = value; }
			public int maxParticles { get => m_Owner.maxParticles; set => m_Owner.maxParticles = value; }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem m_Owner;
			internal EmissionModule(ParticleSystem ps) { m_Owner = ps; }
			public bool enabled { get => m_Owner.enableEmission; set => m_Owner.enableEmission = value; }
			public ParticleSystemMinMaxCurve rateOverTime { get => m_Owner.emissionRate; set => m_Owner.emissionRate = value.constantMax; }
			public ParticleSystemMinMaxCurve rate { get => rateOverTime; set => rateOverTime = value; }
			/// <summary>
			/// Bursts are dropped here, while Unity stores them and burstCount counts them.
			/// </summary>
			public int burstCount => 0;
			public void SetBursts(Burst[] bursts) { }
		}
		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public float duration { get; set; } = 5;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5;
		public float startSpeed { get; set; } = 5;
		public float startSize { get; set; } = 1;
		public float startRotation { get; set; }
		public Vector3 startRotation3D { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float playbackSpeed { get; set; } = 1;
		public float emissionRate { get; set; } = 10;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public uint randomSeed { get; set; }
		public bool useAutoRandomSeed { get; set; } = true;
		public float time { get => m_Time; set => m_Time = value; }
		public bool isPlaying => m_Playing && !m_Paused;
		public bool isPaused => m_Paused;
		public bool isStopped => !m_Playing;
		public bool isEmitting => m_Playing && !m_Paused && enableEmission;
		public int particleCount => m_Particles.Length;
		public void Play() => Play(true);
		public void Play(bool withChildren) { m_Playing = true; m_Paused = false; ForChildren(withChildren, p => p.Play(false)); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { m_Playing = false; m_Time = 0; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_Particles = Array.Empty<Particle>(); ForChildren(withChildren, p => p.Stop(false, stopBehavior)); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { m_Paused = true; ForChildren(withChildren, p => p.Pause(false)); }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { m_Particles = Array.Empty<Particle>(); ForChildren(withChildren, p => p.Clear(false)); }
		public void Simulate(float t) => Simulate(t, true, true);
		public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
		public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { m_Time = restart ? t : m_Time + t; m_Paused = true; ForChildren(withChildren, p => p.Simulate(t, false, restart, fixedTimeStep)); }
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren) => m_Playing || m_Particles.Length > 0;
		/// <summary>
		/// Adds no particles, so particleCount is unchanged, where Unity spawns count particles.
		/// </summary>
		public void Emit(int count) { }
		public void Emit(EmitParams emitParams, int count) { }
		public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, m_Particles.Length); Array.Copy(m_Particles, particles, n); return n; }
		public void SetParticles(Particle[] particles, int size) { m_Particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))]; Array.Copy(particles, m_Particles, m_Particles.Length); }
		public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);
		void ForChildren(bool withChildren, Action<ParticleSystem> a)
		{
			if (!withChildren) return;
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
		}
	}
}
