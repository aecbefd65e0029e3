// Stand-in for the Unity engine: vectors, colours, maths, time, input, screen, PlayerPrefs, Resources and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 down { get { return new Vector2(0, -1); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return Distance(a, b) < 1e-5f;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2})", x, y);
        }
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

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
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

    public enum Space
    {
        World,
        Self
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    /// <summary>
    /// One frame of the player is 0.02 s, for Update as for FixedUpdate.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Unity measures deltaTime from the real time between rendered frames, so it varies; here
        /// it is always the player's fixed frame time, the same value fixedDeltaTime gives.
        /// </summary>
        public static float deltaTime { get { return Player.frameTime; } }
        public static float fixedDeltaTime { get { return Player.frameTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Player.now - Player.levelLoadTime); } }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Player.keysDown.Contains(key);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Player.quit = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the current window size through read-only properties; here width and
        /// height are writable fields that start at 1920 by 1080 and never follow any real window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Player.resources.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }

    /// <summary>
    /// Ints and strings kept in a JSON file: the path in the environment variable PLAYERPREFS, else playerprefs.json
    /// in the working directory. Read at first use, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)).ToDictionary(
                            item => item.Key, item => item.Value.ValueKind == JsonValueKind.Number ? (object)item.Value.GetInt32() : item.Value.GetString())
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is int intValue ? intValue : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is string stringValue ? stringValue : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The load completes at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>
        /// Returns nothing in this stub, whereas Unity's LoadSceneAsync returns an AsyncOperation
        /// that callers can poll or yield on to track progress and completion.
        /// </summary>
        public static void LoadSceneAsync(string sceneName)
        {
            Player.LoadScene(sceneName);
        }
    }
}
