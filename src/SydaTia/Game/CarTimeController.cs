/*
 * Counts a duration down in half-second steps through the shared Timer. It reports the remaining
 * time to a tick callback and calls a finish callback at the end, but only while FarmMgr's current
 * group equals GroupId.
 */
using System;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class CarTimeController 
	{
		public bool TimerRunning;
		
		private int _nGroupId;
		
		private bool _bIsShowing;

		private float _nTimeCounter;
		
		private float _nTimeTotal;
		
		private int _nTimer;
        private float _fDelay = 0.5f;
        
		private Action<float> _callbackTick;
		private Action _callbackFinish;

		public int GroupId
		{
			get { return _nGroupId; }
			set { _nGroupId = value; }
		}

        public float TimeCounter
        {
            get { return _nTimeCounter; }
        }

        public void StartCount(float time, Action<float> cbTick, Action cbFinish)
        {
            _nTimeCounter = _nTimeTotal = time;

            // Cancels the earlier timer so a restart doesn't leave two timers driving the same
            // counter; zero means no timer is held.
            if (_nTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(_nTimer);
            }

            _nTimer = TMonoSingleton<Timer>.S.Post2Scale(OnTimerTick, _fDelay, (int)(time * 2));
            
            _callbackTick = cbTick;
            _callbackFinish = cbFinish;
            
            TimerRunning = true;
        }

        private void OnTimerTick(int count)
        {
            // Example: with time 3, tick count 4 gives 3 - 0.5 * 4 = 1 second left, and count 6
            // reaches zero and takes the finish branch.
            _nTimeCounter = _nTimeTotal - _fDelay * count;
            if(count < _nTimeTotal / _fDelay)
            {
                if (TSingleton<FarmMgr>.S.CurGroupIndex == _nGroupId && _callbackTick != null)
                {
                    _callbackTick(_nTimeCounter);
                }
            }
            else if(count >= _nTimeTotal / _fDelay)
            {
                if (TSingleton<FarmMgr>.S.CurGroupIndex == _nGroupId && _callbackFinish != null)
                {
                    _callbackFinish();
                }
                // The timer is stopped and TimerRunning cleared even when another group is shown
                // and the finish callback is skipped.
                TimerRunning = false;
                TMonoSingleton<Timer>.S.Cancel(_nTimer);
            }
            
        }

    }
}
