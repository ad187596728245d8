using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work handed to it on the main thread: queued actions run from Update, after their delay
/// in unscaled seconds, and Current hosts coroutines for code that has no MonoBehaviour of its own.
/// </summary>
public class Loom : MonoBehaviour
{
    private class DelayedAction
    {
        public Action action;
        public float delay;
    }

    private static Loom _current;
    private readonly List<DelayedAction> _queued = new List<DelayedAction>();
    private readonly List<DelayedAction> _running = new List<DelayedAction>();

    public static Loom Current
    {
        get
        {
            if (_current == null)
            {
                GameObject go = new GameObject("Loom");
                DontDestroyOnLoad(go);
                _current = go.AddComponent<Loom>();
            }
            return _current;
        }
    }

    /// <summary>
    /// The action runs on the first Update after the delay has passed; with no delay, on the next
    /// Update.
    /// </summary>
    public static void QueueOnMainThreadDelayCall(Action action, float delay = 0f)
    {
        Loom loom = Current;
        lock (loom._queued)
        {
            loom._queued.Add(new DelayedAction { action = action, delay = delay });
        }
    }

    private void Update()
    {
        lock (_queued)
        {
            _running.AddRange(_queued);
            _queued.Clear();
        }
        // Runs from a copy, so actions queued by a running action wait for the next frame.
        DelayedAction[] pending = _running.ToArray();
        foreach (DelayedAction item in pending)
        {
            item.delay -= Time.unscaledDeltaTime;
            if (item.delay <= 0f)
            {
                _running.Remove(item);
                if (item.action != null)
                {
                    item.action();
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
        }
    }
}
