using System;
using AlreNor.Services.DevTools;
using UnityEngine;

namespace AlreNor.Tools.Class
{
    /// <summary>
    /// Retries after failures with a doubling delay: each Failed schedules one retry (unless one is
    /// already waiting) after the current delay in real seconds, then doubles the delay up to
    /// maxDelay. Succeded and Reset cancel a waiting retry and restore the initial delay.
    /// </summary>
    public class ExponentialBackOff
    {
        private readonly Action _retry;
        private readonly float _initialDelay;
        private readonly float _maxDelay;
        private float _delay;
        private Sequence _scheduled;

        public ExponentialBackOff(Action retry, float initialDelay = 1f, float maxDelay = 64f)
        {
            _retry = retry;
            _initialDelay = initialDelay;
            _maxDelay = maxDelay;
            _delay = initialDelay;
        }

        public void Reset()
        {
            if (_scheduled != null)
            {
                _scheduled.StopNow();
                _scheduled = null;
            }
            _delay = _initialDelay;
        }

        public void Succeded()
        {
            Reset();
        }

        public void Failed()
        {
            if (_scheduled != null)
            {
                return;
            }
            // Real time, so a slowed or paused game does not hold the retry back.
            _scheduled = Sequence.Create().AddRealTimeDelay(_delay).AddAction(() =>
            {
                _scheduled = null;
                _retry();
            }).Run();
            _delay = Mathf.Min(_delay * 2f, _maxDelay);
        }
    }
}
