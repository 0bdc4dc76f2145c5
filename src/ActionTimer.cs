/*
 * Counts down whole seconds on a System.Threading.Timer and invokes the supplied callback once,
 * when the count reaches zero; Start restarts the countdown and Stop cancels it.
 */
using System.Threading;
using UnityEngine;

class ActionTimer
{
    public delegate void TimeOutCallback();
    private int timeout;
    private Timer timer;
    private bool isRunnig = false;
    private TimeOutCallback _timeOutCallback;
    public ActionTimer(TimeOutCallback func)
    {
        _timeOutCallback = func;
    }
    public void Start(int timeout)
    {
        Stop();
        this.timeout = timeout;
        Spice_Game.Instance().DebugLog("倒计时开始 timeout:" + timeout);
        isRunnig = true;
        // The first tick comes after one second, then one every second after that, on a
        // thread-pool thread rather than Unity's main thread.
        timer = new Timer(OnTimeoutRepeatCallback, null, 1000, 1000);
    }

    private void OnTimeoutRepeatCallback(object o)
    {
        if (isRunnig)
        {
            timeout--;
            Spice_Game.Instance().DebugLog("倒计时更新 timeout：" + timeout);
            // Start(3) ticks to 2, 1, then 0 and fires at three seconds; Start(0) ticks once to -1
            // and fires after one second.
            if (timeout <= 0)
            {
                // Stopping first lets the callback call Start again without its new timer being
                // disposed.
                Stop();
                if (_timeOutCallback != null)
                {
                    _timeOutCallback();
                    Spice_Game.Instance().DebugLog("倒计时停止 回调触发");
                }
            }
        }
    }

    public void Stop()
    {
        isRunnig = false;
        timeout = 0;
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }
        Spice_Game.Instance().DebugLog("倒计时停止");
    }

    public int GetCurrentTimeout()
    {
        return timeout;
    }
}
