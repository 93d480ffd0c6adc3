// Stand-ins for the engine's standard assets that the scripts use: the cross-platform input that
// on-screen buttons and sticks feed, the third-person character scripts (switched on and off
// only) and the SmoothFollow camera.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Buttons are held from SetButtonDown to SetButtonUp; Down and Up each last the frame
    /// that follows.</summary>
    public static class CrossPlatformInputManager
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly Dictionary<string, int> down = new Dictionary<string, int>(), up = new Dictionary<string, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.TryGetValue(name, out var f) && f == Time.frameCount;
        public static bool GetButtonUp(string name) => up.TryGetValue(name, out var f) && f == Time.frameCount;
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetButtonDown(string name)
        {
            held.Add(name);
            down[name] = Time.frameCount + 1;
        }

        public static void SetButtonUp(string name)
        {
            if (held.Remove(name)) up[name] = Time.frameCount + 1;
        }

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
        }
    }

    public class ButtonHandler : MonoBehaviour
    {
        public string Name;

        public void SetUpState() => CrossPlatformInputManager.SetButtonUp(Name);
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonUserControl : MonoBehaviour { }

    public class ThirdPersonCharacter : MonoBehaviour { }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>Keeps the camera distance behind and height above its target, turning with it.</summary>
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 10;
        public float height = 5;
        public float rotationDamping;
        public float heightDamping;

        void Update()
        {
            if (!target) return;
            float angle = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * Time.deltaTime);
            float y = transform.position.y + (target.position.y + height - transform.position.y) * Mathf.Clamp01(heightDamping * Time.deltaTime);
            var behind = target.position - Quaternion.Euler(0, angle, 0) * Vector3.forward * distance;
            transform.position = new Vector3(behind.x, y, behind.z);
            transform.LookAt(target);
        }
    }
}
