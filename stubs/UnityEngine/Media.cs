// Stand-in for the Unity engine's renderers, assets, particles, sound, camera and input. Assets
// (sprites, materials, clips) are named blank placeholders; sources and mixers keep what they are
// told so that the start can show it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Material : Object { public Material(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial { get => material; set => material = value; }
        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public int plays;
        public void Play() => plays++;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>Each clip played with PlayOneShot, for the start to show.</summary>
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => oneShots.Add(c);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        public Rect pixelRect { get => rect; set => rect = value; }
        public int pixelWidth => (int)rect.width;
        public int pixelHeight => (int)rect.height;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float halfHeight = v.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfWidth = halfHeight * rect.width / rect.height;
            var local = new Vector3((v.x * 2 - 1) * halfWidth, (v.y * 2 - 1) * halfHeight, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            ViewportToWorldPoint(new Vector3((p.x - rect.x) / rect.width, (p.y - rect.y) / rect.height, p.z));
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Keys, tilt and touches are fed in by the start, one frame at a time.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly List<Touch> current = new List<Touch>();
        public static Vector3 acceleration;
        public static Touch[] touches => current.ToArray();
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        /// <summary>The key counts as released during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);

        /// <summary>One finger's state for the next frame.</summary>
        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            current.Clear();
            current.Add(new Touch { fingerId = 0, position = position, phase = phase });
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
        }

        internal static void Clear() { keysUp.Clear(); current.Clear(); acceleration = Vector3.zero; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>The exposed parameters as last set.</summary>
        public readonly System.Collections.Generic.Dictionary<string, float> values = new System.Collections.Generic.Dictionary<string, float>();
        public AudioMixer(string name) { this.name = name; }
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }
}
