/*
 * Counts a timeout down once per second with a System.Threading.Timer and calls the stored
 * callback when it reaches zero; Start replaces any running timer.
 */
using System.Threading;
using UnityEngine;

class Cita_ActionTimer
{
    public delegate void TimeOutCallback();

    private TimeOutCallback _timeOutCallback;

    private int timeout;

    private Timer timer;

    public Cita_ActionTimer(TimeOutCallback func)
    {
        _timeOutCallback = func;
    }


    public void Start(int timeout)
    {
        Stop();

        this.timeout = timeout;
        // First tick comes after one second, then every second, on a thread-pool thread; Start(3)
        // fires the callback on the third tick.
        timer = new Timer(new TimerCallback(OnTimeoutRepeatCallback), null, 1000, 1000);
    }

    private void OnTimeoutRepeatCallback(object o)
    {
        --timeout;
        if (timeout <= 0)
        {
            Stop();

            if (null != _timeOutCallback)
            {
                _timeOutCallback();
            }
        }
    }


    public void Stop()
    {
        timeout = 0;
        if (null != timer)
        {
            timer.Dispose();
            timer = null;
        }
    }

    public int GetCurrentTimeout()
    {
        return timeout;
    }
}
