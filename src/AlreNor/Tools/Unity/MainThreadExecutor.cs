using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace AlreNor.Tools.Unity
{
    /// <summary>
    /// Runs coroutines on a hidden object kept across scenes, created on first use. Callable from
    /// any thread: on the main thread the coroutine starts at once, from another thread it is
    /// queued and started by the next Update. The thread that creates the object, or that last
    /// ran its Update, is the main thread; with no live object the caller is taken as main.
    /// </summary>
    public class MainThreadExecutor : MonoBehaviour
    {
        private static readonly Queue<IEnumerator> Queued = new Queue<IEnumerator>();
        private static MainThreadExecutor _instance;
        private static volatile int _mainThreadId;

        public static void ExecuteCoroutine(IEnumerator routine)
        {
            if (Thread.CurrentThread.ManagedThreadId == _mainThreadId || _instance == null)
            {
                GetInstance().StartCoroutine(routine);
                return;
            }
            lock (Queued)
            {
                Queued.Enqueue(routine);
            }
        }

        private static MainThreadExecutor GetInstance()
        {
            if (_instance == null)
            {
                var holder = new GameObject("MainThreadExecutor");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<MainThreadExecutor>();
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            }
            return _instance;
        }

        private void Update()
        {
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            while (true)
            {
                IEnumerator routine;
                lock (Queued)
                {
                    if (Queued.Count == 0)
                    {
                        return;
                    }
                    routine = Queued.Dequeue();
                }
                StartCoroutine(routine);
            }
        }
    }
}
