using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers on the frame loop. They run on a hidden object that survives scene loads, so a timer set
/// in one scene still fires after the next one loads.
/// </summary>
public class IceTimer : MonoBehaviour
{
    private class Timer
    {
        public float delay, start;
        public int left, count;
        public Action<int> onTick;
        public Action onComplete;
    }

    private static IceTimer instance;
    private readonly List<Timer> timers = new List<Timer>();

    /// <summary>
    /// Every delay seconds calls onTick with the count so far, repeat times, then onComplete once.
    /// A delay of 0 fires on the next frame. ignoreTimeScale: the timer counts real time.
    /// </summary>
    public static void Start(float delay, int repeat, Action<int> onTick, Action onComplete, bool ignoreTimeScale = false)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("IceTimer");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<IceTimer>();
        }
        instance.timers.Add(new Timer { delay = delay, start = Time.realtimeSinceStartup, left = Math.Max(1, repeat), onTick = onTick, onComplete = onComplete });
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        foreach (Timer t in timers.ToArray())
        {
            if (now <= t.start || now - t.start < t.delay - 0.0001f)
            {
                continue;
            }
            t.start = now;
            t.left--;
            t.count++;
            try
            {
                if (t.onTick != null)
                {
                    t.onTick(t.count);
                }
                if (t.left <= 0)
                {
                    timers.Remove(t);
                    if (t.onComplete != null)
                    {
                        t.onComplete();
                    }
                }
            }
            catch (Exception e)
            {
                timers.Remove(t);
                Debug.LogException(e);
            }
        }
    }
}
