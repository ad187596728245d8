/*
 * Runs one-shot delayed callbacks from a singleton MonoBehaviour. Callers queue a DelayData
 * through AddDelay. Each Update adds the frame's deltaTime to that entry's cache until the delay
 * is reached, then drops the entry and invokes its callback. Entries are keyed by callerId, so one
 * caller has at most one pending delay. The list exists only after Init has run.
 */
using System.Collections.Generic;
using System;
using com.puzzle.minigame.bases;
using UnityEngine;

public class DelayData
{
    public int callerId;

    public Action callback;

    public float delay;

    /// <summary>
    /// Seconds counted so far; the three-argument constructor chains to the parameterless one,
    /// which starts it at 0.
    /// </summary>
    public float cache;

    public DelayData(int id, Action call, float delay)
          : this()
    {
        this.callerId = id;
        this.callback = call;
        this.delay = delay;
    }

    public DelayData()
    {
        this.cache = 0f;
    }
}

class CoroutineMono : MonoBehaviour
{

}
public class CountDownMono : MonoSingleton<CountDownMono>
{
    private List<DelayData> m_delayList;

    public void AddDelay(DelayData data)
    {
        // A second request for a callerId that is still pending is ignored; it is neither merged
        // nor restarted.
        int pendingIndex = m_delayList.FindIndex((DelayData _d) => { return _d.callerId == data.callerId; });

        if (pendingIndex == -1)
        {
            m_delayList.Add(data);
        }
    }

    protected override void DisInit()
    {
    }

    protected override void Init()
    {
        m_delayList = new List<DelayData>();
    }

    private void Update()
    {
        if (m_delayList.Count > 0)
        {
            // Walks backward so RemoveAt does not shift entries not yet visited; entries a
            // callback adds land past i and wait for the next frame.
            for (int i = m_delayList.Count - 1; i >= 0; i--)
            {
                var data = m_delayList[i];
                // A delay of zero or less fires on the first Update. With delay 0.5 and frames of
                // 0.2 s, cache goes 0.2, 0.4, 0.6 and the callback runs on the fourth frame.
                if (data.delay > 0 && data.cache < data.delay)
                {
                    data.cache += Time.deltaTime;
                    m_delayList[i] = data;

                }
                else
                {
                    // Removed before the call, so a callback may schedule its own callerId again.
                    m_delayList.RemoveAt(i);
                    if (data.callback != null)
                    {
                        data.callback();
                    }

                }

            }
        }
    }

}
