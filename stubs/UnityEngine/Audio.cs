// A stand-in for the Unity engine: audio clips, sources and the mixer (UnityEngine, UnityEngine.Audio).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also offers Triangle, Hamming, Hanning, Blackman and BlackmanHarris windows. Only
    /// Rectangular exists here, and GetSpectrumData ignores its window argument anyway.
    /// </summary>
    public enum FFTWindow
    {
        Rectangular
    }

    public sealed class AudioClip : Object
    {
        float[] data;

        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        /// <summary>
        /// The stream argument is ignored, and the clip always keeps every sample in one array. In
        /// Unity, a streamed clip gets its data through reader callbacks as it plays.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                data = new float[lengthSamples * channels]
            };
        }

        // Interleaved samples from the sample frame offsetSamples on, wrapping at the clip end.
        public bool SetData(float[] values, int offsetSamples)
        {
            for (int i = 0; i < values.Length; i++)
            {
                data[(offsetSamples * channels + i) % data.Length] = values[i];
            }
            return true;
        }

        internal float Sample(int frame, int channel)
        {
            return data[frame * channels + Math.Min(channel, channels - 1)];
        }
    }

    public class AudioSource : Behaviour
    {
        // Play position and start times in double seconds; Eps lets a pass end and a scheduled
        // start that fall on the same instant happen in the same frame despite rounding.
        const double Eps = 1e-4;
        bool playing;
        double pos, scheduledStart = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time { get => (float)pos; set => pos = value; }

        // True from Play or PlayScheduled until Stop or the end of a non-looping clip.
        public bool isPlaying => playing;

        public void Play()
        {
            if (playing)
            {
                pos = 0;
            }
            playing = clip != null;
            scheduledStart = -1;
        }

        public void PlayScheduled(double dspTime)
        {
            playing = clip != null;
            scheduledStart = dspTime;
        }

        public void Stop()
        {
            playing = false;
            scheduledStart = -1;
            pos = 0;
        }

        // Plays out the stretch from AudioSettings.dspTime to dspTime + unscaledDt.
        internal static void EngineStep(float unscaledDt)
        {
            double end = AudioSettings.dspTime + unscaledDt;
            foreach (var source in FindObjectsOfType<AudioSource>())
            {
                if (!source.playing || source.clip == null || !source.isActiveAndEnabled)
                {
                    continue;
                }
                if (source.scheduledStart >= 0)
                {
                    if (end < source.scheduledStart - Eps)
                    {
                        continue;
                    }
                    source.pos = Math.Max(0, end - source.scheduledStart);
                    source.scheduledStart = -1;
                }
                else
                {
                    source.pos += unscaledDt;
                }
                double length = source.clip.length;
                if (source.pos >= length - Eps)
                {
                    if (source.loop)
                    {
                        source.pos = Math.Max(0, source.pos - length) % length;
                    }
                    else
                    {
                        source.Stop();
                    }
                }
            }
        }

        // Magnitudes of a DFT over samples.Length * 2 output samples centred on the play position.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples);
            if (!playing || scheduledStart >= 0 || clip == null)
            {
                return;
            }
            // Unity requires a power-of-two length from 64 to 8192 and uses an FFT. This stub
            // accepts any length and computes a direct DFT, so its cost grows with the square of
            // the length.
            int n = samples.Length, m = n * 2, frames = clip.samples;
            int start = (int)(pos * clip.frequency) - n;
            var x = new double[m];
            bool silent = true;
            for (int i = 0; i < m; i++)
            {
                int f = start + i;
                if (loop)
                {
                    f = (f % frames + frames) % frames;
                }
                if (f >= 0 && f < frames)
                {
                    x[i] = clip.Sample(f, channel) * volume;
                    silent &= x[i] == 0;
                }
            }
            if (silent)
            {
                return;
            }
            var cos = new double[m];
            var sin = new double[m];
            for (int i = 0; i < m; i++)
            {
                cos[i] = Math.Cos(2 * Math.PI * i / m);
                sin[i] = Math.Sin(2 * Math.PI * i / m);
            }
            for (int k = 0; k < n; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < m; i++)
                {
                    int a = (int)((long)k * i % m);
                    re += x[i] * cos[a];
                    im -= x[i] * sin[a];
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / m);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Unity returns false for a name that is not an exposed mixer parameter. This stub stores
        /// any name and always returns true.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
