/*
 * TimeManager.Update polls registered timers once per frame and, in the game screen, also sends
 * the frame's delta time as a time-elapsed event. A timer counts from its creation but calls back
 * only after Start, passing the seconds since creation. A termination callback returning true
 * stops the timer.
 */
using UnityEngine;
using System.Collections.Generic;


public class Timer
{
    float interval;
    IntervalCallback callback;
    TerminationCallback terminationCallback;

    private float startTime;
    private float lastTime;
    private float targetTime;

    private bool running;

    public Timer(float interval, IntervalCallback callback, TerminationCallback terminationCallback = null)
    {
        this.interval = interval;
        this.callback = callback;
        this.terminationCallback = terminationCallback;
        this.startTime = Time.time;
        this.lastTime = this.startTime;
        this.targetTime = lastTime + this.interval;
        this.running = false;
    }

    public void Update()
    {
        float thisTime = Time.time;
        // Advances at most one interval per poll, even while stopped. Example: created at 10.0
        // with interval 0.5, a poll at 10.6 calls back with 0.6 and sets the next target to 11.0.
        if (thisTime > targetTime)
        {
            lastTime = targetTime;
            targetTime = targetTime + interval;

            if (running)
            {
                callback(thisTime - startTime);
                if (terminationCallback != null && terminationCallback())
                    this.Stop();
            }
        }
    }

    public void Start()
    {
        this.running = true;
    }

    public void Stop()
    {
        this.running = false;
    }
}

public class TimeManager
{
    List<Timer> registeredTimers;

    public TimeManager()
    {
        this.registeredTimers = new List<Timer>();
    }

    public Timer ObtainTimer(float interval, IntervalCallback callback, TerminationCallback terminationCallback = null)
    {
        var timer = new Timer(interval, callback, terminationCallback);
        this.registeredTimers.Add(timer);
        return timer;
    }

    public void DestroyTimer(Timer timer)
    {
        timer.Stop();
        this.registeredTimers.Remove(timer);
    }

    public void Update()
    {
        // Abstract timelapse events
        if (GameStateManager.InGameScreen)
            GameEvents.SignalTimeElapsed(Time.deltaTime);

        // Update registered timers
        foreach (var timer in this.registeredTimers)
        {
            timer.Update();
        }
    }
}
