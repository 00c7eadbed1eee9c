// Stand-in for the Unity engine (not Unity's code): placeholders for what has no output here. Nothing
// is drawn or heard; sources and emitters only keep the state the host prints.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float until = -1;
        /// <summary>The last clip given to PlayOneShot and when it ends.</summary>
        public AudioClip shot;
        public float shotUntil = -1;

        public void Play() => until = clip == null ? -1 : loop ? float.MaxValue : Time.time + clip.length;
        public void Stop() => until = -1;
        public bool isPlaying => Time.time < until;
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            shot = c;
            shotUntil = Time.time + (c?.length ?? 0);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Material : Object
    {
        public Color color;
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material("Default");
    }

    public class Mesh : Object
    {
        public Vector2[] uv;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh own;
        /// <summary>Each filter gets its own copy of the shared mesh, as in Unity.</summary>
        public Mesh mesh => own ??= new Mesh { name = sharedMesh?.name, uv = sharedMesh?.uv };
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name) { this.name = name; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }
}
