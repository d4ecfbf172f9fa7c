// Stand-in for the Unity engine (not Unity itself): the frame loop and coroutines. The host (the
// example) calls PlayerLoop.RunFrame once per frame with that frame's delta time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool inEndPhase;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class WaitForEndOfFrame { }

    public static class PlayerLoop
    {
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static bool endPhase;

        /// <summary>Runs at the start of every frame, before Start and Update (the network's turn).</summary>
        internal static event Action BeforeFrame;

        /// <summary>
        /// One frame: the network, Start for components that have not started, Update for enabled
        /// components on active objects, then coroutines, then those waiting for the frame's end.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input.NextFrame();
            BeforeFrame?.Invoke();
            foreach (var mb in behaviours.ToArray())
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    mb.Call("Start");
                }
            foreach (var mb in behaviours.ToArray())
                if (Runs(mb) && mb.started) mb.Call("Update");
            foreach (var co in coroutines.ToArray())
                if (!co.done && !(co.wait is WaitForEndOfFrame) && Ready(co)) Step(co);
            endPhase = true;
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame && (co.frame < Time.frameCount || !co.inEndPhase)) Step(co);
            endPhase = false;
            coroutines.RemoveAll(co => co.done);
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        static bool Ready(Coroutine co)
        {
            if (co.frame >= Time.frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case WaitUntil w:
                    try { return w.predicate(); }
                    catch (Exception e)
                    {
                        co.done = true;
                        Debug.LogException(e);
                        return false;
                    }
                // Any other yielded value resumes on the next frame. This includes a Coroutine, so
                // a routine that yields StartCoroutine(...) does not wait for the inner routine to
                // finish, unlike in Unity.
                default: return true;
            }
        }

        internal static void Add(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (!SceneManager.building && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            mb.Call("Awake");
        }

        /// <summary>Wakes, in creation order, the components of a freshly built scene that are active.</summary>
        internal static void WakeAll()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Clear()
        {
            foreach (var mb in behaviours) mb.destroyed = true;
            foreach (var co in coroutines) co.done = true;
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours => behaviours.ToArray();

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines)
                if (co.owner == mb) co.done = true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            co.wait = co.routine.Current;
            co.frame = Time.frameCount;
            co.inEndPhase = endPhase;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }
    }
}
