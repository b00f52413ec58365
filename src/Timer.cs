/*
 * Polled countdown. StartTimer records the start time and interval, and the owner must call Update
 * regularly. Once the interval has passed, Update calls StopTimer, which resets the state and then
 * fires the callback. Cancel resets without firing.
 */
using UnityEngine;

public class Timer {

    // TYPES -------------------------

    protected enum State
    {
        STOP,
        RUN
    };

    public delegate void OnTimerEvent();
    
    // CONSTRUCTOR -------------------
    
    public Timer()
    {   
		_state = State.STOP;
    }

    // PUBLIC ------------------------

    public bool IsActive()
    {
        return _state == State.RUN;
    }

    public float GetStartTime()
    {
        return _startTime;
    }

    public float GetInterval()
    {
        return _interval;
    }

    public float GetProgress()
    {
        // A stopped timer reports 1. Running from 10 with interval 2, time 11 gives 0.5, and
        // values above 1 can appear until Update stops the timer.
        return (_state == State.STOP) ? 1.0f : (Time.time - _startTime) / _interval;
    }

    public void Update()
    {
        if (!IsActive())
            return;

        if (Time.time > _startTime + _interval)
        {
            StopTimer();
        }
    }

    public void StartTimer(OnTimerEvent callBackFunction, float interval, float startTime = -1)
    {
        _interval = interval;
        _state = State.RUN;
        // A negative startTime, the default, starts the timer now; a given time can place the
        // start in the past or future.
        _startTime = (startTime < 0) ? Time.time : startTime;
        _callBackFunction = callBackFunction;
    }

    public void StopTimer()
    {
        // State is reset before the callback, so the callback can start the timer again.
        Cancel();

        if (_callBackFunction != null)
        {
            _callBackFunction();
        }
    }

    public void Cancel()
    {
        // Does not fire the callback.
        _state = State.STOP;
        _startTime = 0;
        _interval = 0;
    }


    // PRIVATE ----------------------------

    float                   _startTime;
    float                   _interval;
    State                   _state = State.STOP;
    OnTimerEvent            _callBackFunction;
}
