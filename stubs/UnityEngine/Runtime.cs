// Stand-in for Unity's runtime services (Debug, Application, Time, Input, JsonUtility, SceneManager),
// its math types and a ground-plane physics. Not Unity: only what the game's scripts call.
using System;
using System.IO;
using System.Text.Json;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum KeyCode { Backspace = 8, Escape = 27, Slash = 47 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message, LogType.Log);
        public static void LogWarning(object message) => Write("Warning", message, LogType.Warning);
        public static void LogError(object message) => Write("Error", message, LogType.Error);
        public static void LogException(Exception exception) => Write("Exception", exception.GetType().Name + ": " + exception.Message, LogType.Exception);

        private static void Write(string label, object message, LogType type)
        {
            Console.WriteLine(label + ": " + message);
            Application.Raise(message?.ToString(), type);
        }
    }

    public static class Application
    {
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        /// <summary>
        /// Always true in this stub, while Unity reports whether the player window has focus.
        /// </summary>
        public static bool isFocused => true;

        /// <summary>The setting UNITY_PERSISTENT_DATA_PATH, else a folder under the temp dir.</summary>
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "DungeonDelvers")).FullName;

        public static void Quit()
        {
            quitting?.Invoke();
            Engine.HasQuit = true;
        }

        internal static void Raise(string condition, LogType type) => logMessageReceived?.Invoke(condition, "", type);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s in this stub; in Unity it is the measured duration of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Serializes through System.Text.Json, so public properties are written too, which Unity's
        /// JsonUtility skips.
        /// </summary>
        private static readonly JsonSerializerOptions options = new() { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => MathF.Sqrt(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public Vector2 normalized { get { Vector3 n = new Vector3(x, y, 0).normalized; return new(n.x, n.y); } }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public Vector3 normalized => N.Length() > 1e-5f ? From(Numerics.Vector3.Normalize(N)) : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.N + b.N);
        public static Vector3 operator *(Vector3 a, float d) => From(a.N * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a.N - b.N).Length() < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        internal Numerics.Vector3 N => new(x, y, z);
        internal static Vector3 From(Numerics.Vector3 v) => new(v.X, v.Y, v.Z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal Numerics.Quaternion q;
        public static Quaternion identity => new() { q = Numerics.Quaternion.Identity };

        /// <summary>The rotation that turns the z axis to forward, with y toward upwards.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var z = Numerics.Vector3.Normalize(forward.N);
            var x = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(upwards.N, z));
            var y = Numerics.Vector3.Cross(z, x);
            return new() { q = Numerics.Quaternion.CreateFromRotationMatrix(new(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)) };
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new() { q = Numerics.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)) };
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(Numerics.Vector3.Transform(point.N, rotation.q));
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new(1, 0, 0);
        public static Color green => new(0, 1, 0);
        public static Color white => new(1, 1, 1);
        public override string ToString() => Equals(red) ? "red" : Equals(green) ? "green" : $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    /// <summary>The ground is the plane y = 0.</summary>
    public static class Physics
    {
        /// <summary>
        /// Ignores the layer mask and trigger setting and only tests the sphere against the plane y
        /// = 0, unlike Unity, which tests colliders.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) => position.y - radius <= 0;
    }

    public class CharacterController : Component
    {
        /// <summary>
        /// Returns nothing and only keeps y at or above 0, where Unity's Move returns
        /// CollisionFlags and collides with scene geometry.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 target = transform.position + motion;
            transform.position = new(target.x, Math.Max(0f, target.y), target.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // Loads at once and raises sceneLoaded before returning, whereas Unity completes the
            // load in the next frame.
            Engine.LoadScene(sceneName);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, mode);
        }
    }
}
