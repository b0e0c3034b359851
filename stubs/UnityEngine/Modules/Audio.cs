// Stand-in for Unity's audio module: sources play clips by time (isPlaying until the clip's length has passed); nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An audio clip. The project ships no sound files, so a clip is a placeholder of fixed length unless given one.</summary>
    public class AudioClip : Object
    {
        public const float PlaceholderLength = 1f;

        /// <summary>
        /// Unity's AudioClip.length is a read-only property taken from the loaded sound data; here
        /// it is a plain field, one second unless a caller sets it.
        /// </summary>
        public float length = PlaceholderLength;
    }

    public class AudioSource : Behaviour, IFrameTicked
    {
        private readonly List<float> oneShots = new List<float>();
        private bool playing;
        private bool paused;
        private float delay;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public float time;

        public bool isPlaying => !paused && (playing || oneShots.Count > 0);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            delay = 0f;
            time = 0f;
            FrameTicker.Add(this);
        }

        public void PlayDelayed(float delay)
        {
            Play();
            if (playing) this.delay = Mathf.Max(0f, delay);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
            oneShots.Clear();
        }

        public void Pause() => paused = true;

        bool IFrameTicked.Tick(float dt)
        {
            if (this == null) return false;
            if (paused || !isActiveAndEnabled) return playing || oneShots.Count > 0;
            float step = dt * Mathf.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= step;
                if (oneShots[i] <= 0f) oneShots.RemoveAt(i);
            }
            if (playing)
            {
                if (delay > 0f) delay -= dt;
                else
                {
                    float len = clip != null ? clip.length : 0f;
                    time += step;
                    if (time >= len)
                    {
                        if (loop && len > 0f) time %= len;
                        else { playing = false; time = 0f; }
                    }
                }
            }
            return playing || oneShots.Count > 0;
        }
    }
}
