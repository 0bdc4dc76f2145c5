// Stand-in for the Unity engine: audio, camera, animator, renderers, colliders, canvas (state only; nothing is rendered or simulated but the triggers of a dragged 2D collider, EngineHost.Drag).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        double m_EndsAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        // A clip plays for its length of game time (a looping one until stopped).
        public bool isPlaying => m_Playing && !m_Paused && (loop || clip == null || Time.s_Time < m_EndsAt);

        public void Play() { m_Playing = true; m_Paused = false; m_EndsAt = Time.s_Time + (clip != null ? clip.length : 0f); }
        public void PlayDelayed(float delay) { Play(); m_EndsAt += delay; }
        public void PlayScheduled(double time) => Play();
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }


    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject tagged = Life.FindWithTag("MainCamera");
                Camera c = tagged != null ? tagged.GetComponent<Camera>() : null;
                if (c == null) c = (Camera)Object.FindObjectOfType(typeof(Camera));
                if (c == null && Life.PlaceholderChildren)
                {
                    // Every scene has its main camera; one is made at the lookup when no code made it.
                    GameObject go = new GameObject("Main Camera", false, null) { m_Placeholder = true, tag = "MainCamera" };
                    go.transform.position = new Vector3(0f, 0f, -10f);
                    c = go.AddComponent<Camera>();
                }
                return c;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        public float fieldOfView { get; set; } = 60f;

        // Orthographic projection with the camera looking along +z.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            return new Vector3(l.x / unitsPerPixel + Screen.width / 2f, l.y / unitsPerPixel + Screen.height / 2f, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * unitsPerPixel, (s.y - Screen.height / 2f) * unitsPerPixel, s.z));
        }

    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, object> m_Params = new System.Collections.Generic.Dictionary<string, object>();

        public void SetInteger(string name, int value) => m_Params[name] = value;
        public void StopPlayback() { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        Material m_Material;

        // Reading the material gives the renderer a material of its own, as in Unity.
        public Material material { get => m_Material ?? (m_Material = new Material((Shader)null) { name = "Default-Material (Instance)" }); set => m_Material = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = sprite.bounds;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }
    }

    public class Collider2D : Behaviour
    {
        // the box the collider covers, in its object's units (a circle's radius is not kept: it covers its point)
        internal virtual Vector2 Box => Vector2.zero;

        // the two colliders' boxes, placed and scaled with their objects, overlap (rotation is left out)
        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector2 sa = Vector2.Scale(Box, transform.lossyScale), sb = Vector2.Scale(other.Box, other.transform.lossyScale);
            return Math.Abs(a.x - b.x) * 2 < Math.Abs(sa.x) + Math.Abs(sb.x) && Math.Abs(a.y - b.y) * 2 < Math.Abs(sa.y) + Math.Abs(sb.y);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Box => size;
    }

    public sealed class CircleCollider2D : Collider2D
    {
    }


    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value) => true;
    }
}
