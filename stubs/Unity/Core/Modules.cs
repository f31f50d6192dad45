// Stand-in for UnityEngine's rendering, animation and audio components and small helpers: plain value holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the Camera of the first active object tagged MainCamera, or null if that object
        /// has none; Unity searches the enabled cameras that carry the tag.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public RenderTexture targetTexture;
        /// <summary>
        /// Only divides x and y by the screen size, so (960, 540, 5) on a 1920 by 1080 screen gives
        /// (0.5, 0.5, 5); Unity projects the point through the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        public readonly List<string> Triggers = new List<string>();
        public string CurrentState { get; private set; }
        public float speed { get; set; } = 1;
        public void SetTrigger(string name) => Triggers.Add(name);
        public void ResetTrigger(string name) => Triggers.Remove(name);
        public void SetBool(string name, bool value) => _params[name] = value;
        public void SetFloat(string name, float value) => _params[name] = value;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => CurrentState = stateName;
        /// The stand-in plays no frames: the current state counts as played to its end.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(CurrentState, 1);
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        internal AnimatorStateInfo(string name, float normalizedTime) { _name = name; this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
        public bool IsName(string name) => _name == name;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        public bool isPlaying { get; private set; }
        public AnimationState this[string name] => _states.TryGetValue(name, out var s) ? s : _states[name] = new AnimationState { name = name };
        public bool Play(string animation) { var s = this[animation]; s.time = s.speed < 0 ? 0 : s.length; return isPlaying = true; }
    }
    public class AnimationState
    {
        public string name;
        public float speed = 1, time, length;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }
    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class ReflectionProbe : Behaviour { public float intensity = 1; }
    public class Light : Behaviour { public float intensity = 1; }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    [Serializable]
    public class AnimationCurve { }

    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
