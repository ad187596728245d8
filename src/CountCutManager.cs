/*
 * Counts the cuts made against a cut limit through a singleton, keeping the count and the level's
 * limit in a GameItem.CountCutData model. Every change to the count or the live limit raises
 * NewEventManager.OnCountChangeEvent. Init sets the limit and the handler, AddCut counts a cut and
 * tells the handler, and IsCutOver compares the count with the live limit. ExtendMaxCount raises
 * only the live limit, so Reset can go back to the level's limit. CutCountPurchaseHandler reacts
 * to running out of cuts by opening a notification on every second report.
 */
using UnityEngine;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.views;

/// <summary>
/// 切割次数统计管理器
/// </summary>
public class CountCutManager : CSharpSingletion<CountCutManager>
{
    /// <summary>
    /// Holds m_count, the cuts made, and m_total, the level's limit that Reset goes back to.
    /// </summary>
    GameItem.CountCutData m_cutData;
    /// <summary>
    /// The live limit returned by TotalCount; it is larger than m_cutData.m_total after
    /// ExtendMaxCount.
    /// </summary>
    int m_totalBuffer;
    ICutCountHandler m_handler;
    public int TotalCount
    {
        get { return m_totalBuffer; }
        // Writes both the model and the live limit, so a caller that wants to keep the model's
        // limit must restore it afterwards.
        set
        {
            m_cutData.m_total = value;
            m_totalBuffer = value;
            NewEventManager.OnCountChangeEvent();
        }
    }

    public int CountBuffer {
        get { return m_cutData.m_count; }
        set {
            m_cutData.m_count = value;
            NewEventManager.OnCountChangeEvent();
        }
    }
    /// <summary>
    /// Takes the model from Model&lt;GameItem.CountCutData&gt;.Instance and starts the live limit
    /// at zero until Init.
    /// </summary>
    public CountCutManager()
    {
        if (m_cutData == null)
        {
            m_cutData = Model<GameItem.CountCutData>.Instance;
        }else
        {
            m_cutData.Reset();
        }
        m_totalBuffer = 0;
    }
   
    /// <summary>
    /// Sets the level's limit in both places and raises the change event once; AddCut checks for a
    /// null handler before calling it.
    /// </summary>
    public void Init(int count, ICutCountHandler handler)
    {
        m_cutData.m_total = count;
        TotalCount = count;

        m_handler = handler;
    }
    public void AddCut()
    {
        CountBuffer++;
        if (m_handler != null)
        {
            m_handler.OnCountEvent();
        }
    }
    /// <summary>
    /// 追加刀数
    /// </summary>
    /// <param name="addedNum"></param>
    public void ExtendMaxCount(int addedNum)
    {
        // The model keeps the level's own limit for Reset; only the live limit grows.
        int origin = m_cutData.m_total;
        // Example: limit 5, ExtendMaxCount(3) makes TotalCount 8 while the model keeps 5, so a
        // later Reset returns to 5.
        TotalCount += addedNum;
        m_cutData.m_total = origin;
    }
    /// <summary>
    /// 刀数是否切完
    /// </summary>
    /// <returns></returns>
    public bool IsCutOver()
    {
        // A limit of zero means none has been set, so it never counts as over; with limit 5, the
        // fifth cut makes this true.
        return TotalCount == 0 ? false : CountBuffer >= TotalCount;
    }
    /// <summary>
    /// 任务刀数用完
    /// </summary>
    public void OnCutNumOverMax()
    {
        m_handler.OnCountOutOfMaxEvent();
    }
    /// <summary>
    /// 重置刀数
    /// </summary>
    public void ResetCut()
    {
        CountBuffer = 0;
    }
    /// <summary>
    /// 重置游戏
    /// </summary>
    public void Reset()
    {
        // Clears the count first, then sets the live limit back to the model's limit, raising the
        // change event each time.
        CountBuffer = 0;
        // Restores the limit kept in the model, which ExtendMaxCount leaves as it was.
        TotalCount = m_cutData.m_total;
       
    }
    
   

}
/// <summary>
/// Ignores single cuts and counts each time the limit runs out, showing the OverSliceCount
/// notification on every second time.
/// </summary>
public class CutCountPurchaseHandler : ICutCountHandler
{
    int m_count;
    int m_maxCount;
    public CutCountPurchaseHandler()
    {
        m_count = 0;
        m_maxCount = 2;
    }
    public void OnCountEvent()
    {
        
    }

    public void OnCountOutOfMaxEvent()
    {
        m_count++;
        // Example: the first report leaves m_count at 1; the second reaches m_maxCount 2, opens
        // the notification and starts counting from 0 again.
        if (m_count >= m_maxCount)
        {
            EventManager.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.OverSliceCount), new object[0]);
            m_count = 0;
        }
    }
}
