// Stand-in for the Unity engine, not the engine: input, cursor, log, attributes, cameras, renderers,
// meshes, particles and UI text, just what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space = 32, LeftShift = 304, Mouse0 = 323, Mouse1 }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// The value set stays until set again, so a Mouse X of 2 turns the view every frame; in
        /// Unity a mouse axis is that frame's movement and keyboard axes are smoothed.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }

        // Stand-in only: the start feeds the keys and axes here.
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        internal static void EndFrame() { heldBefore = new HashSet<KeyCode>(held); }
        internal static void Reset() { held.Clear(); heldBefore.Clear(); axes.Clear(); }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        // Stand-in only: the start ends once this is set.
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SerializeField : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Mesh
    {
        public Vector3[] vertices = new Vector3[0];
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    // Alive for its duration after it starts.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float startTime;

        void Awake() { startTime = Time.time; }
        public bool IsAlive() { return Time.time - startTime < duration; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
