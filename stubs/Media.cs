// Stand-in for Unity's renderers, text, cameras, 2D colliders, pointer input, audio and animation
// (UnityEngine). Nothing is drawn or heard: renderers keep their colours, audio sources record what
// plays, and animations send their clips' events to the object's scripts on simulated time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class Material
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material shared = new Material();
        public Material material { get { return shared; } set { shared = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color { get { return material.color; } set { material.color = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 60f, Width = 800f, Height = 600f;

        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3((p.x - Width / 2) / PixelsPerUnit, (p.y - Height / 2) / PixelsPerUnit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Width / 2, d.y * PixelsPerUnit + Height / 2);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool Contains(Vector2 point)
        {
            var c = transform.position;
            return Math.Abs(point.x - c.x) <= size.x / 2 && Math.Abs(point.y - c.y) <= size.y / 2;
        }
    }

    public static class Physics2D
    {
        /// <summary>The collider nearest to the camera (lowest z) under the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.Contains(point))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }

    public static class Input
    {
        internal static bool held, wasHeld;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) { return held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return !held && wasHeld; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>What every source played, in order, for the host to read.</summary>
        public static readonly List<string> Played = new List<string>();
        public AudioClip clip;
        public bool mute;
        float end;

        public bool isPlaying { get { return Time.time < end; } }

        public void Play()
        {
            end = Time.time + clip.length;
            Record(clip);
        }

        public void PlayOneShot(AudioClip oneShot) { Record(oneShot); }

        void Record(AudioClip played) { Played.Add(name + ": " + played.name + (mute ? " (muted)" : "")); }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent e)
        {
            events.Add(e);
            events.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    /// <summary>What Animation and Animator share here: playing a clip sends its events at their times.</summary>
    public class AnimationPlayer : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];
        public float speed = 1f;
        float time;
        int next, played;

        public AnimationClip playing { get; private set; }

        internal void PlayClip(AnimationClip clip, float start)
        {
            playing = clip;
            time = start;
            next = 0;
            played++;
        }

        void Update()
        {
            if (playing == null) return;
            var clip = playing;
            var turn = played;
            time += Time.deltaTime * speed;
            while (turn == played && next < clip.events.Count && clip.events[next].time <= time)
                SendMessage(clip.events[next++].functionName);
        }
    }

    public class Animation : AnimationPlayer
    {
        public void Play() { PlayClip(clips[0], 0f); }
        public void Play(string name) { PlayClip(clips.First(c => c.name == name), 0f); }
    }

    public class Animator : AnimationPlayer
    {
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (var c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void Play(int hash, int layer = -1, float normalizedTime = 0f)
        {
            var clip = clips.FirstOrDefault(c => StringToHash(c.name) == hash);
            PlayClip(clip, clip == null ? 0f : normalizedTime * clip.length);
        }
    }
}
