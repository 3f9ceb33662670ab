// Stand-in for the Unity engine (ParticleSystem, ParticleSystem.Particle): not Unity itself, written from what src/ calls.
// Nothing is simulated: a system that does not loop stops playing after its duration; Emit adds particles at the system's position, Get/SetParticles read and replace them, Clear empties them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float rotation, lifetime;
		}

		const int maxParticles = 1000;
		readonly List<Particle> particles = new List<Particle>();
		bool playing;
		float startedAt;

		public bool enableEmission = true, playOnAwake = true, loop = true;
		public float emissionRate = 10f, duration = 5f;
		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
		public int particleCount { get { return particles.Count; } }

		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
		public void Clear() { particles.Clear(); }
		public void Emit(int count)
		{
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
				particles.Add(new Particle { position = transform.position, lifetime = 5f });
		}
		public int GetParticles(Particle[] buffer)
		{
			int n = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size)
		{
			particles.Clear();
			for (int i = 0; i < size && i < buffer.Length; i++) particles.Add(buffer[i]);
		}
	}
}
