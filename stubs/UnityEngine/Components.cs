// Stand-in for the Unity engine: the built-in components and services that the scripts call. Sound,
// vibration and links are printed to the console; nothing is drawn and no body moves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        // Each renderer draws with its own copy of the material.
        internal override Component Copy(GameObject owner)
        {
            Renderer copy = (Renderer)base.Copy(owner);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        /// <summary>No physics is simulated, so a force moves nothing.</summary>
        public void AddForce(Vector3 force, ForceMode2D mode)
        {
        }
    }

    public class Collider2D : Component
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("PlayOneShot " + clip.name + " at " + volumeScale);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>Integers kept in a plain file, so that they survive a restart.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";

        static Dictionary<string, int> Read()
        {
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    /// <summary>The app as built for Android at version 1.0.</summary>
    public static class Application
    {
        public static string version => "1.0";

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
