/*
 * Routes logging through Unity's Debug. Every method here except LogError is marked Conditional on
 * VERBOSE, so without that symbol the compiler removes those calls and the evaluation of their
 * arguments. LogColorful turns a Color into a six-digit hex string for Unity's rich-text color
 * tag.
 */
using System.Diagnostics;
using UnityEngine;
using System.Text;
using Debug = UnityEngine.Debug;

/// <summary>
/// 
/// 替换uniyt的DebugTools.Log  名称空间
/// 可以给DebugTools.Log核心添加功能
/// 
/// 可以options打log，默认不打log 
/// 
/// </summary>
public class DebugTools
{
    [Conditional("VERBOSE")]
    public static void Log(object message, UnityEngine.Object obj = null)
    {
        Debug.Log(message, obj);
    }

    [Conditional("VERBOSE")]
    public static void LogWarning(object message, UnityEngine.Object obj = null)
    {
        Debug.LogWarning(message, obj);
    }

    /// <summary>
    /// Not conditional, so errors reach the log in every build.
    /// </summary>
    public static void LogError(object message, UnityEngine.Object obj = null)
    {
        Debug.LogError(message, obj);
    }

    /// <summary>
    /// Although this writes through Debug.LogError, it is conditional, so the [Catch] message
    /// appears only in VERBOSE builds.
    /// </summary>
    [Conditional("VERBOSE")]
    public static void LogCatch(object message, UnityEngine.Object obj = null)
    {
        Debug.LogError(string.Format("[Catch]{0}", message), obj);
    }

    [Conditional("VERBOSE")]
    public static void LogWithTopic(string topic, object message, UnityEngine.Object obj = null)
    {
    }

    [Conditional("VERBOSE")]
    public static void LogWithTopic(string topic, object message, UnityEngine.Color setColor, UnityEngine.Object obj = null)
    {
        Debug.Log(string.Format("[{0}]{1}", topic, message), obj);
    }

    [Conditional("VERBOSE")]

    public static void DebugTest(params object[] infos)
    {
        var debugString = new StringBuilder();

        foreach (var info in infos)
        {
            debugString.Append(info);
            debugString.Append(',');
        }
    }

    [Conditional("VERBOSE")]
    public static void LogColorful(object message, Color set)
    {
        Debug.Log(string.Format("<Color=#{0}>{1}</color>", ColorTo16(set), message));
    }

    private static string ColorTo16(Color color)
    {
        // Alpha is dropped and red, green and blue are joined in that order, so pure red gives
        // FF0000.
        return ColorTo16(color.r, true) + ColorTo16(color.g, true) + ColorTo16(color.b, true);
    }

    /// <summary>
    /// Scales a channel in 0 to 1 up to 0 to 255, truncates toward zero and prints uppercase hex.
    /// With two set, a single digit gets a leading zero: 0.5 gives 127.5, then 127, then 7F, and
    /// 0.02 gives 5.1, then 5, then 05. A channel above 1 can give more than two digits.
    /// </summary>
    private static string ColorTo16(float value, bool two = true)
    {
        var f_255 = value * 255;

        var to16 = ((int)f_255).ToString("X");
        if (two)
        {
            if (to16.Length < 2)
                return '0' + to16;
            return to16;
        }
        return to16;
    }

    private static readonly Color _defalutLogColor;

    static DebugTools()
    {
        _defalutLogColor = ColorRgb255(166, 166, 166, 255);
    }

    /// <summary>
    /// Takes channels in 0 to 255 and divides each by 255 to get Unity's 0 to 1 range, so 166
    /// becomes about 0.651.
    /// </summary>
    private static Color ColorRgb255(float r, float g, float b, float a = 255f)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);

    }

}
