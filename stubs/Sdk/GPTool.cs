// Stand-in for the maker's Google Play Games wrapper: authorisation succeeds, scores are kept in memory,
// ShowLeaderboard prints them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GPTool
{
    private static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();
    private static bool s_resetHooked;

    public static void InitGPServer()
    {
        if (!s_resetHooked)
        {
            s_resetHooked = true;
            Engine.Resetting += () => s_scores.Clear();
        }
    }

    public static void Authorization(Action<bool> callback)
    {
        Debug.Log("[PlayGames] authorised");
        if (callback != null)
        {
            callback(true);
        }
    }

    /// <summary>
    /// Keeps the best score of each leaderboard, as Play Games does.
    /// </summary>
    public static void UploadScore(long score, string leaderboardId, Action<bool> callback)
    {
        long best;
        if (!s_scores.TryGetValue(leaderboardId, out best) || score > best)
        {
            s_scores[leaderboardId] = score;
        }
        Debug.Log("[PlayGames] score " + score + " uploaded to " + leaderboardId);
        if (callback != null)
        {
            callback(true);
        }
    }

    public static void ShowLeaderboard()
    {
        Debug.Log("[PlayGames] leaderboard:");
        foreach (var pair in s_scores)
        {
            Debug.Log("[PlayGames]   " + pair.Key + ": " + pair.Value);
        }
    }
}
