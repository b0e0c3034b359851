// Stand-in for Unity's particle module: systems emit and age particles by time (counted, not drawn) and stop after their duration.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component, IFrameTicked
    {
        private readonly List<float> particles = new List<float>();
        private bool playing;
        private bool emitting;
        private float emitCarry;

        public float duration = 5f;
        public bool loop = true;
        public float startDelay;
        public float startLifetime = 5f;
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public int maxParticles = 1000;
        public float time;

        public bool isPlaying => playing;
        public int particleCount => particles.Count;

        private IEnumerable<ParticleSystem> Family(bool withChildren)
            => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        /// <summary>Plays this system and those below it.</summary>
        public void Play()
        {
            foreach (ParticleSystem p in Family(true))
            {
                if (!p.playing) p.time = 0f;
                p.playing = true;
                p.emitting = true;
                FrameTicker.Add(p);
            }
        }

        /// <summary>Emission stops (here and below); the systems play on until their particles have died.</summary>
        public void Stop()
        {
            foreach (ParticleSystem p in Family(true)) p.emitting = false;
        }

        public void Clear()
        {
            foreach (ParticleSystem p in Family(true)) p.particles.Clear();
        }

        public void Emit(int count)
        {
            // A particle here is only its remaining lifetime, counted down by Tick; Unity also
            // gives each emitted particle a position, velocity, size and colour.
            for (int i = 0; i < count && particles.Count < maxParticles; i++) particles.Add(startLifetime);
            FrameTicker.Add(this);
        }

        bool IFrameTicked.Tick(float dt)
        {
            if (this == null) return false;
            if (!gameObject.activeInHierarchy) return playing || particles.Count > 0;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                particles[i] -= dt;
                if (particles[i] <= 0f) particles.RemoveAt(i);
            }
            if (playing)
            {
                time += dt;
                float active = time - startDelay;
                if (emitting && active >= 0f)
                {
                    if (!loop && active >= duration) emitting = false;
                    else if (enableEmission)
                    {
                        emitCarry += emissionRate * dt;
                        int n = (int)emitCarry;
                        emitCarry -= n;
                        for (int i = 0; i < n && particles.Count < maxParticles; i++) particles.Add(startLifetime);
                    }
                    if (loop && active >= duration) time = startDelay + (active - duration);
                }
                if (!emitting && particles.Count == 0) playing = false;
            }
            return playing || particles.Count > 0;
        }
    }
}
