/*
 * Builder calls append step factories, and each factory makes its enumerator only when its step is
 * reached. Run hands a Steps enumerator to MainThreadExecutor. The _run counter, shared by Begin,
 * StopNow and each running Steps, marks the current run, so older runs end themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlreNor.Tools.Unity;
using UnityEngine;

namespace AlreNor.Services.DevTools
{
    /// <summary>
    /// Steps (actions, coroutines, delays, nested sequences) run one after the other on the main
    /// thread, through MainThreadExecutor. Nothing runs before Run(); steps before the first delay
    /// run inside Run(). StopNow ends the run before its next step.
    /// </summary>
    public class Sequence
    {
        private readonly List<Func<IEnumerator>> _steps = new List<Func<IEnumerator>>();
        private int _run;

        public bool IsRunning { get; private set; }

        public static Sequence Create()
        {
            return new Sequence();
        }

        /// <summary>
        /// Runs action after delay seconds of game time.
        /// </summary>
        public static Sequence Run(Action action, float delay)
        {
            return Create().AddDelay(delay).AddAction(action).Run();
        }

        public Sequence AddAction(Action action)
        {
            _steps.Add(() => Call(action));
            return this;
        }

        public Sequence AddAction(IEnumerator routine)
        {
            _steps.Add(() => routine);
            return this;
        }

        /// <summary>
        /// Game time: slowed or stopped by Time.timeScale.
        /// </summary>
        public Sequence AddDelay(float seconds)
        {
            _steps.Add(() => Wait(new WaitForSeconds(seconds)));
            return this;
        }

        public Sequence AddRealTimeDelay(float seconds)
        {
            _steps.Add(() => Wait(new WaitForSecondsRealtime(seconds)));
            return this;
        }

        public Sequence AddSequence(Sequence sequence)
        {
            _steps.Add(sequence.Begin);
            return this;
        }

        public Sequence Run()
        {
            // A running sequence is not started twice.
            if (!IsRunning)
            {
                MainThreadExecutor.ExecuteCoroutine(Begin());
            }
            return this;
        }

        public void StopNow()
        {
            // Bumping the counter makes the running Steps end before its next MoveNext.
            _run++;
            IsRunning = false;
        }

        private IEnumerator Begin()
        {
            IsRunning = true;
            return Steps(++_run);
        }

        private IEnumerator Steps(int run)
        {
            try
            {
                // The steps are copied first, so steps added during a run wait for the next run.
                foreach (Func<IEnumerator> step in _steps.ToArray())
                {
                    IEnumerator routine = step();
                    try
                    {
                        // The run number is checked before each MoveNext, so a stopped step is not
                        // advanced again; the step's yields go straight to Unity.
                        while (run == _run && routine.MoveNext())
                        {
                            yield return routine.Current;
                        }
                    }
                    finally
                    {
                        (routine as IDisposable)?.Dispose();
                    }
                    // The routine was disposed either way, which runs its finally blocks; a
                    // stopped run leaves before the next step.
                    if (run != _run)
                    {
                        yield break;
                    }
                }
            }
            finally
            {
                // After Run (run 1), StopNow (_run 2) and Run (run 3), run 1 ending sees 1 != 3
                // and leaves IsRunning true for run 3.
                if (run == _run)
                {
                    IsRunning = false;
                }
            }
        }

        /// <summary>
        /// The action runs on the first MoveNext and nothing is yielded, so an action step takes no
        /// frame.
        /// </summary>
        private static IEnumerator Call(Action action)
        {
            action();
            yield break;
        }

        private static IEnumerator Wait(object instruction)
        {
            yield return instruction;
        }
    }
}
