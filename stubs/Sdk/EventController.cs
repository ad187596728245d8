// Stand-in for the maker's analytics SDK controller: ready at once, each call is logged with UnityEngine.Debug.Log.
using System;
using UnityEngine;

public class EventController : MonoBehaviour
{
    public bool IsInitSuccessful()
    {
        return true;
    }

    public void LogEvent(string eventName, string parameters, double value = 0)
    {
        Debug.Log("[Analytics] LogEvent " + eventName + " " + parameters + (value != 0 ? " " + value : string.Empty));
    }

    public void SetCustomDimension(int slot, string dimension)
    {
        Debug.Log("[Analytics] SetCustomDimension " + slot + " " + dimension);
    }

    public void AddProgressionEventWithProgressionStatus(int status, string progression1, string progression2, string progression3, double score = 0)
    {
        Debug.Log("[Analytics] Progression " + status + " " + progression1 + ":" + progression2 + ":" + progression3 + " " + score);
    }

    public void AddResourceSourceEventWithFlowType(string currency, float amount, string itemType, string itemId)
    {
        Debug.Log("[Analytics] ResourceSource " + currency + " " + amount + " " + itemType + " " + itemId);
    }

    public void AddResourceSinkEventWithFlowType(string currency, float amount, string itemType, string itemId)
    {
        Debug.Log("[Analytics] ResourceSink " + currency + " " + amount + " " + itemType + " " + itemId);
    }

    public void LogPurchaseEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string store, string signature)
    {
        Debug.Log("[Analytics] Purchase " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType + " " + store);
    }
}
