// Stand-in for the Unity engine's player loop, input, physics, camera and scene loading (Unity is
// not to be had here). The host calls Engine.Click and Engine.RunFrame; the rest is Unity's surface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static int? sceneToLoad;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(double at, MonoBehaviour owner, IEnumerator routine)> waiting =
            new List<(double, MonoBehaviour, IEnumerator)>();
        static HashSet<(SphereCollider trigger, SphereCollider other)> touching =
            new HashSet<(SphereCollider, SphereCollider)>();
        static double now;

        internal static IEnumerable<Component> ActiveComponents =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        /// <summary>A left click at a screen point, seen by Input in the next frame.</summary>
        public static void Click(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.clicked = true;
        }

        public static void RunFrame(float step)
        {
            Time.deltaTime = step;
            now += step;
            var components = ActiveComponents.ToList();
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours)
                if (started.Add(behaviour))
                    Send(behaviour, "Start");
            foreach (var behaviour in behaviours)
                Send(behaviour, "Update");
            foreach (var wait in waiting.Where(w => w.at <= now + 1e-6).ToList())
            {
                waiting.Remove(wait);
                // Only destruction ends a waiting coroutine here, unlike Unity, which also stops
                // an object's coroutines when its GameObject is deactivated.
                if (wait.owner)
                    Resume(wait.owner, wait.routine);
            }
            foreach (var animator in components.OfType<Animator>())
                animator.Tick();
            Triggers(components.OfType<SphereCollider>().ToList());
            Input.clicked = false;
            foreach (var obj in doomed.ToList())
                Kill(obj);
            doomed.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                foreach (var obj in objects.ToList())
                    Kill(obj);
                SceneManagement.SceneManager.scenes[index]();
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Anything but WaitForSeconds is due at once, so a routine started in Start or Update
            // that yields null resumes in that same frame, unlike Unity, which resumes it after
            // the next Update.
            if (routine.MoveNext())
                waiting.Add((now + ((routine.Current as WaitForSeconds)?.seconds ?? 0), owner, routine));
        }

        internal static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void Kill(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform)
                    Kill(child.gameObject);
                foreach (var component in gameObject.components.ToList())
                    Kill(component);
                gameObject.transform.parent = null;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour && started.Remove(behaviour))
                    Send(behaviour, "OnDestroy");
            }
            obj.destroyed = true;
        }

        /// <summary>Each trigger sphere hears of spheres that start or stop touching it; a destroyed one sends no exit.</summary>
        static void Triggers(List<SphereCollider> spheres)
        {
            var touchingNow = new HashSet<(SphereCollider, SphereCollider)>();
            foreach (var trigger in spheres.Where(s => s.isTrigger))
                foreach (var other in spheres.Where(s => s.gameObject != trigger.gameObject))
                    if (Vector3.Distance(trigger.worldCenter, other.worldCenter) <= trigger.radius + other.radius)
                        touchingNow.Add((trigger, other));
            foreach (var (trigger, other) in touchingNow.Except(touching))
                SendAll(trigger, "OnTriggerEnter", other);
            foreach (var (trigger, other) in touching.Except(touchingNow))
                if (trigger && other)
                    SendAll(trigger, "OnTriggerExit", other);
            touching = touchingNow;
        }

        /// <summary>
        /// Only the trigger's own object is told, and neither side needs a Rigidbody, unlike Unity,
        /// which needs one and messages both objects.
        /// </summary>
        static void SendAll(Component trigger, string message, Collider other)
        {
            foreach (var behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, message, other);
        }
    }

    public static class Input
    {
        internal static bool clicked;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && clicked;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 worldCenter => transform.position + transform.rotation * center;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest sphere on a layer of the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            direction = direction * (1 / direction.magnitude);
            foreach (var sphere in Engine.ActiveComponents.OfType<SphereCollider>()
                         .Where(s => (layerMask >> s.gameObject.layer & 1) == 1))
            {
                if (sphere.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                    continue;
                var offset = origin - sphere.worldCenter;
                var b = Vector3.Dot(offset, direction);
                var discriminant = b * b - Vector3.Dot(offset, offset) + sphere.radius * sphere.radius;
                var distance = -b - MathF.Sqrt(discriminant);
                if (discriminant < 0 || distance < 0 || distance > maxDistance)
                    continue;
                maxDistance = distance;
                hitInfo.transform = sphere.transform;
            }
            return hitInfo.transform != null;
        }
    }

    /// <summary>Orthographic, one world unit a pixel.</summary>
    public class Camera : Component
    {
        public float farClipPlane = 1000;

        /// <summary>
        /// Screen (0, 0) lands on the camera's own position and position.z is ignored, unlike
        /// Unity, where (0, 0) is the screen's lower left corner and z sets the distance from the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * new Vector3(position.x, position.y, 0);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host registers each scene's builder under its build index.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        /// <summary>At the end of the frame the loaded scene's objects are destroyed and the new one is built.</summary>
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
