// Stand-in for the Unity engine: time, input, logging, rendering, lights, animation, audio, assets
// and attributes, each plain.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.time; }
        }

        public static float unscaledTime
        {
            get { return (float)Engine.unscaledTime; }
        }

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    /// <summary>A key is down in the first frame it is held.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keys.Contains(key) && !Engine.lastKeys.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(Engine.Key(name));
        }
    }

    /// <summary>Writes to standard error, the stand-in's player log.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; }
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static Color subtractiveShadowColor { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : default;
        }

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.colors.Clear();
            foreach (var pair in colors)
            {
                other.colors[pair.Key] = pair.Value;
            }
        }
    }

    public class Material : Object
    {
        private readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();

        public void SetColor(string name, Color value)
        {
            properties.SetColor(name, value);
        }

        public Color GetColor(string name)
        {
            return properties.GetColor(name);
        }
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public Material material { get; set; }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyTo(block);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            block.CopyTo(dest);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>A track plays until Stop; time is how long it has played, in real time.</summary>
    public class AudioSource : Behaviour
    {
        private float startedAt;

        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Stand-in only: every clip PlayOneShot played, for the screen and the tests.</summary>
        public List<AudioClip> OneShotsPlayed { get; } = new List<AudioClip>();

        public float time
        {
            get { return isPlaying ? Time.unscaledTime - startedAt : 0f; }
        }

        public void Play()
        {
            isPlaying = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            OneShotsPlayed.Add(clip);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Linear between keys, clamped at the ends.</summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4,
    }
}
