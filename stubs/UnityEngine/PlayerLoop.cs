// A stand-in for Unity: the frame loop, MonoBehaviour with Invoke and coroutines, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's part in a frame: Start, Update, due Invokes, coroutines, LateUpdate, then the
    /// destroys and scene loads of the frame. The host and the tests call Step.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 0.05f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float time)> _destroys = new List<(Object, float)>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>Exceptions that Unity would have logged, in the order they came.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static void AddObject(GameObject go) { _objects.Add(go); }
        internal static void RemoveObject(GameObject go) { _objects.Remove(go); }
        internal static void Register(Behaviour b) { _behaviours.Add(b); }
        internal static void Unregister(Behaviour b) { _behaviours.Remove(b); }

        /// <summary>Live scene objects (not loaded assets), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(o => !o._destroyed).ToArray();
        }

        public static IEnumerable<GameObject> Roots()
        {
            return SceneObjects().Where(o => o.transform.parent == null);
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            _destroys.Add((obj, time));
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            _invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                StepOne();
        }

        static void StepOne()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * FrameTime;

            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (b._started || !b.isActiveAndEnabled) continue;
                b._started = true;
                Messages.Send(b, "Start");
            }
            ForActive("Update");

            foreach (Invocation inv in _invokes.Where(x => x.time <= Time.time + 1e-4f).ToArray())
            {
                if (!_invokes.Contains(inv)) continue;
                _invokes.Remove(inv);
                if (!inv.target) continue;
                MethodInfo m = Messages.Find(inv.target.GetType(), inv.method);
                if (m != null) Messages.Send(inv.target, inv.method);
            }

            foreach (Coroutine c in _coroutines.ToArray())
                c.Tick();

            ForActive("LateUpdate");

            foreach (var d in _destroys.Where(x => x.time <= Time.time + 1e-4f).ToArray())
            {
                _destroys.Remove(d);
                if (d.obj) d.obj.DestroyNow();
            }

            Input.EndOfFrame();
            SceneManagement.SceneManager.EndOfFrame();
        }

        static void ForActive(string message)
        {
            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (!b._started || !b.isActiveAndEnabled) continue;
                if (b is MonoBehaviour) Messages.Send(b, message);
                else if (message == "Update") b.EngineUpdate();
            }
        }

        /// <summary>A fresh start of the program: no objects, nothing pending, time at 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots().ToArray()) go.DestroyNow();
            _destroys.Clear();
            _invokes.Clear();
            _coroutines.Clear();
            Errors.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Input.SetPointer(Vector3.zero, false);
            Input.EndOfFrame();
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>Destroys every scene root that is not kept by DontDestroyOnLoad.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in Roots().ToArray())
            {
                if (!go._keepOnLoad) go.DestroyNow();
            }
            _destroys.RemoveAll(d => !d.obj);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return PlayerLoop.FrameTime; } }
        public static int frameCount { get; internal set; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            PlayerLoop._coroutines.Add(c);
            c.Tick();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop._coroutines.Where(c => c._owner == this).ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            PlayerLoop.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvoke(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        float _waitUntil = -1f;
        object _waitFor;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _done = true;
            PlayerLoop._coroutines.Remove(this);
        }

        /// <summary>Runs the routine up to its next yield, unless it still waits.</summary>
        internal void Tick()
        {
            if (_done) return;
            if (!_owner) { Stop(); return; }
            if (_waitUntil >= 0f && Time.time + 1e-4f < _waitUntil) return;
            _waitUntil = -1f;
            if (_waitFor is Coroutine && !((Coroutine)_waitFor)._done) return;
            if (_waitFor is AsyncOperation && !((AsyncOperation)_waitFor).isDone) return;
            _waitFor = null;

            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (_done) return;
                if (!more) { _stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { _stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) _waitUntil = Time.time + ((WaitForSeconds)y)._seconds;
                else _waitFor = y;
                return;
            }
            Stop();
        }
    }
}
