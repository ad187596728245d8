/*
 * Static wrappers that pass objects and JSON strings straight to Newtonsoft.Json's JsonConvert
 * with default settings.
 */
using Newtonsoft.Json;
using UnityEngine;

public class JsonTools {
    public static T Deserialize<T>(string json) {
        return JsonConvert.DeserializeObject<T>(json);
    }
    public static string Serialize(object obj) {
        return JsonConvert.SerializeObject(obj);
    }
}
