// A stand-in for Unity's player loop that lets the game's scripts run without the engine: the host (example/)
// registers its scenes, then calls Frame once a frame. Game time advances by a fixed step a frame, so that
// the same input plays the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const double step = 1.0 / 64; // a power of two, so that game time adds up exactly
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>(); // the loaded scenes' objects
        public static string scene;
        public static bool quit;
        public static double time;
        internal static List<Object> destroying = new List<Object>();
        internal static string loading;
        static List<Coroutine> coroutines = new List<Coroutine>();

        internal class Coroutine
        {
            internal MonoBehaviour owner;
            internal IEnumerator routine;
            internal double resume_at;
        }

        // Clears every object and state, as a new start of the game does.
        public static void Reset()
        {
            objects = new List<GameObject>();
            destroying = new List<Object>();
            coroutines = new List<Coroutine>();
            loading = scene = null;
            quit = false;
            time = 0;
        }

        // One frame: Start on the scripts that have not started, the host's input, Update, the coroutines
        // that are due, then Destroy and LoadScene take effect.
        public static void Frame(Action input = null)
        {
            time += step;
            foreach (MonoBehaviour script in ActiveScripts())
            {
                if (!script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            if (input != null) Call(input);
            foreach (MonoBehaviour script in ActiveScripts())
            {
                if (script.started && script.gameObject.activeInHierarchy) Call(script, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null) coroutines.Remove(coroutine);
                else if (time >= coroutine.resume_at) Resume(coroutine);
            }
            Input.pressed = null;
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object obj in destroying) DestroyNow(obj);
            destroying.Clear();
            if (loading == null) return;
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.transform.parent is null && !obj.kept) DestroyNow(obj);
            }
            scene = loading;
            loading = null;
            scenes[scene]();
        }

        static void DestroyNow(Object obj)
        {
            obj.destroyed = true;
            if (obj is not GameObject game_object) return;
            objects.Remove(game_object);
            game_object.components.ForEach(component => component.destroyed = true);
            game_object.transform.SetParent(null);
            foreach (Transform child in game_object.transform.children.ToArray()) DestroyNow(child.gameObject);
        }

        static List<MonoBehaviour> ActiveScripts()
        {
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject obj in objects)
            {
                if (obj.activeInHierarchy) scripts.AddRange(obj.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c));
            }
            return scripts;
        }

        // Runs a routine to its next yield, and sets when it goes on.
        internal static void Resume(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            bool more = false;
            Call(() => more = coroutine.routine.MoveNext());
            if (!more) return;
            coroutine.resume_at = time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : step);
            coroutines.Add(coroutine);
        }

        static void Call(MonoBehaviour script, string method_name)
        {
            MethodInfo method = script.GetType().GetMethod(method_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Call(() => method.Invoke(script, null));
        }

        // An exception in a script's callback is logged and the game goes on.
        static void Call(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException { InnerException: not null } invocation) e = invocation.InnerException;
                Debug.LogError($"{e.GetType().Name}: {e.Message}");
            }
        }
    }
}
