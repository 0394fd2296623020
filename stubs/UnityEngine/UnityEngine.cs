// A plain stand-in for the Unity engine: only the members that the scripts in src/ call, and the few
// that the example needs to do the engine's part (time, input, scene loading, what was played, quit).
// It draws, plays and loads nothing itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>The first component that is a T, else null.</summary>
        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Adds first what the type's [RequireComponent] names and this object lacks.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in Attribute.GetCustomAttributes(type, typeof(RequireComponent)))
            {
                if (!components.Exists(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool isActiveAndEnabled => gameObject.activeSelf && enabled;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>In degrees.</summary>
        public Vector3 eulerAngles { get; set; }

        /// <summary>Of the quaternion that turns by eulerAngles (about z, then x, then y), x alone is read.</summary>
        public Quaternion rotation
        {
            get
            {
                double x = eulerAngles.x * Math.PI / 360, y = eulerAngles.y * Math.PI / 360, z = eulerAngles.z * Math.PI / 360;
                return new Quaternion { x = (float)(Math.Cos(y) * Math.Sin(x) * Math.Cos(z) + Math.Sin(y) * Math.Cos(x) * Math.Sin(z)) };
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public float x;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>Each scene builds one camera, so the newest is the loaded scene's.</summary>
        public Camera() => main = this;

        public static Camera main { get; private set; }
    }

    public class Light : Behaviour
    {
        public float intensity;
    }

    public class CapsuleCollider : Component
    {
        public bool isTrigger;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioClip : Object
    {
        /// <summary>In seconds.</summary>
        public float length;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played by any source, with its pitch, for the host to read and clear.</summary>
        public static readonly List<(AudioClip clip, float pitch)> played = new List<(AudioClip, float)>();

        public float pitch = 1;
        float playingUntil;

        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add((clip, pitch));
            playingUntil = Math.Max(playingUntil, Time.time + clip.length);
        }
    }

    /// <summary>Set by the host's frame loop.</summary>
    public static class Time
    {
        public static float time, deltaTime;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Input
    {
        /// <summary>What the host moved each axis by in this frame.</summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Application
    {
        /// <summary>The host's loop ends once this is set.</summary>
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scenes in the build settings, each with what loads it; the host registers them.</summary>
        public static readonly Dictionary<string, Action> scenesInBuild = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            if (!scenesInBuild.TryGetValue(sceneName, out var load))
            {
                throw new ArgumentException($"Scene '{sceneName}' can't be loaded: it is not in the build settings");
            }
            load();
        }
    }
}
