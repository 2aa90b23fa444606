// Unity engine stand-in: audio, animation, particles, lines, sprites, textures (real blank PNGs),
// AnimationCurve (cubic Hermite) and Gizmos; each keeps the state the code sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // The stand-in's clips are silent; a clip lasts this many seconds of game time.
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        private bool playing, paused;
        private float startedAt, pausedAt;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            // Pitch is only stored here: isPlaying ends a clip after length seconds at any pitch,
            // while Unity plays a clip faster and ends it sooner at a higher pitch.
            set { m_Pitch = value; }
        }

        // Playing and not paused, until a clip that does not loop has played to its end.
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || m_Clip == null)
                    return false;
                return m_Loop || Time.time - startedAt < m_Clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            pausedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (paused)
                return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            paused = false;
            startedAt += Time.time - pausedAt;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class Animator : Behaviour
    {
        // The state last asked for by Play or CrossFade (stand-in: for tests and the host).
        public string stateName { get; private set; }

        /// <summary>
        /// Only the name is kept here: layer and normalizedTime are ignored and no state machine
        /// runs. An unknown state name is accepted, where Unity warns that the state could not be
        /// found.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            this.stateName = stateName;
        }

        /// <summary>
        /// The switch is immediate, since the transition duration and offset are ignored, unlike
        /// Unity's blend over time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            this.stateName = stateName;
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>
        /// withChildren is ignored and no particles are made. isPlaying stays true until Stop,
        /// whereas in Unity a system that does not loop stops playing by itself once it is done.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            playing = false;
        }
    }

    public class LineRenderer : Component
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3>();

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                value = Math.Max(0, value);
                if (value < m_Positions.Count)
                    m_Positions.RemoveRange(value, m_Positions.Count - value);
                while (m_Positions.Count < value)
                    m_Positions.Add(Vector3.zero);
            }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++)
                m_Positions[i] = positions[i];
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Count);
            m_Positions.CopyTo(0, positions, 0, n);
            return n;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped, so the sprite keeps only the texture and the rect, unlike Unity,
        /// whose sprite keeps its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active { get; set; }

        public int width { get; }
        public int height { get; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        /// <summary>
        /// This copies nothing, unlike Unity, which reads from the active render target, so a later
        /// EncodeToPNG still gives a blank image.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        // A valid PNG of the texture's size; every pixel is blank (black, and transparent with alpha).
        public byte[] EncodeToPNG()
        {
            bool rgb = format == TextureFormat.RGB24;
            int channels = rgb ? 3 : 4;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, (byte)(rgb ? 2 : 6), 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * channels];
                for (int y = 0; y < height; y++)
                    z.Write(row, 0, row.Length);
            }
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24));
            s.WriteByte((byte)(v >> 16));
            s.WriteByte((byte)(v >> 8));
            s.WriteByte((byte)v);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            WriteInt(s, data.Length);
            s.Write(body, 0, body.Length);
            WriteInt(s, (int)Crc32(body));
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0, 0)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set
            {
                list.Clear();
                list.AddRange(value ?? new Keyframe[0]);
                list.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return list.Count; }
        }

        // Sets both tangents to the slope through the neighbouring keys (one-sided at the ends);
        // weight 0 is the full smooth slope, weight 1 flattens it.
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= list.Count)
                return;
            var k = list[index];
            float slope = 0;
            if (list.Count > 1)
            {
                var prev = list[Math.Max(0, index - 1)];
                var next = list[Math.Min(list.Count - 1, index + 1)];
                if (next.time != prev.time)
                    slope = (next.value - prev.value) / (next.time - prev.time);
            }
            k.inTangent = k.outTangent = slope * (1 - weight);
            list[index] = k;
        }

        // Cubic Hermite between the keys around time; clamped to the first and last value outside.
        public float Evaluate(float time)
        {
            if (list.Count == 0)
                return 0;
            if (time <= list[0].time)
                return list[0].value;
            if (time >= list[list.Count - 1].time)
                return list[list.Count - 1].value;
            int i = 0;
            while (list[i + 1].time < time)
                i++;
            Keyframe a = list[i], b = list[i + 1];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
