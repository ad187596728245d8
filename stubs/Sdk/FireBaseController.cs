// Stand-in for the maker's Firebase wrapper (remote config): values come from the JSON file named by the
// env var GAME_REMOTE_CONFIG (none when unset); GetInitConfig is that file's "init" entry, handed once a start,
// as a push opens the app once.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class FireBaseController
{
    private static FireBaseController s_instance;
    private static bool s_resetHooked;

    private readonly JObject m_values;
    private bool m_initHanded;

    private FireBaseController(JObject values)
    {
        m_values = values;
    }

    public static FireBaseController GetInstance()
    {
        if (!s_resetHooked)
        {
            s_resetHooked = true;
            Engine.Resetting += () => s_instance = null;
        }
        if (s_instance == null)
        {
            s_instance = new FireBaseController(ReadFile());
        }
        return s_instance;
    }

    public bool IsRemoteConfigInitSuccessful()
    {
        return true;
    }

    /// <summary>
    /// The value as text (objects and arrays as compact JSON); string.Empty when the key is absent.
    /// </summary>
    public string GetRemoteConfig(string key)
    {
        return TokenText(key);
    }

    /// <summary>
    /// The "init" entry as a JSON object text (the launch's notification data) on the first call of a
    /// start; string.Empty when absent and on every later call.
    /// </summary>
    public string GetInitConfig()
    {
        if (m_initHanded)
        {
            return string.Empty;
        }
        m_initHanded = true;
        return TokenText("init");
    }

    private string TokenText(string key)
    {
        JToken token;
        if (m_values == null || key == null || !m_values.TryGetValue(key, out token) || token.Type == JTokenType.Null)
        {
            return string.Empty;
        }
        if (token is JValue)
        {
            var value = (JValue)token;
            return Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        return token.ToString(Formatting.None);
    }

    private static JObject ReadFile()
    {
        string path = Environment.GetEnvironmentVariable("GAME_REMOTE_CONFIG");
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (!File.Exists(path))
        {
            Debug.LogWarning("[Firebase] remote config file not found: " + path);
            return null;
        }
        try
        {
            return JObject.Parse(File.ReadAllText(path));
        }
        catch (JsonException e)
        {
            Debug.LogWarning("[Firebase] remote config file unreadable: " + e.Message);
            return null;
        }
    }
}
