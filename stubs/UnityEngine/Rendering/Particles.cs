// Stands in for UnityEngine.ParticleSystem with its modules and Particle (inert: no particles are simulated; play state is timed).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores module settings in fields that the module structs read and write, and times the play
	/// state with Time.time. No particles exist, so GetParticles always returns 0, SetParticles and
	/// Clear do nothing, and Simulate ignores its time and restart arguments.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float duration = 5f;
		[SerializeField] bool loop = true;
		[SerializeField] MinMaxGradient startColor = new MinMaxGradient(Color.white);
		[SerializeField] int maxParticles = 1000;
		[SerializeField] float simulationSpeed = 1f;
		[SerializeField] bool emissionEnabled = true;
		[SerializeField] MinMaxGradient colorOverLifetimeColor = new MinMaxGradient(Color.white);
		[NoClone] bool playing, paused;
		[NoClone] float playStart;

		public uint randomSeed { get; set; }
		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

		// A played system plays until its duration has passed (scaled by simulationSpeed) unless it loops.
		public bool isPlaying => playing && (loop || (Time.time - playStart) * simulationSpeed < duration);
		public bool isPaused => paused;
		public bool isStopped => !isPlaying && !paused;

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (!p.isPlaying) p.playStart = Time.time;
				p.playing = true;
				p.paused = false;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren)) p.playing = p.paused = false;
		}

		public void Clear(bool withChildren = true) { }

		// Simulating leaves the system paused, as Unity does.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.playing = false;
				p.paused = true;
			}
		}

		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public Color32 startColor { get; set; }
		}

		public struct MinMaxGradient
		{
			public Color color;
			public Gradient gradient;
			public MinMaxGradient(Color color) { this.color = color; gradient = null; }
			public MinMaxGradient(Gradient gradient) { color = Color.white; this.gradient = gradient; }
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
			public override string ToString() => gradient != null ? "Gradient" : color.ToString();
		}

		public struct MainModule
		{
			readonly ParticleSystem s;
			internal MainModule(ParticleSystem s) { this.s = s; }
			public float duration { get => s.duration; set => s.duration = value; }
			public bool loop { get => s.loop; set => s.loop = value; }
			public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
			public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
			public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem s;
			internal EmissionModule(ParticleSystem s) { this.s = s; }
			public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem s;
			internal ColorOverLifetimeModule(ParticleSystem s) { this.s = s; }
			public MinMaxGradient color { get => s.colorOverLifetimeColor; set => s.colorOverLifetimeColor = value; }
		}
	}
}
