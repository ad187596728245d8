/*
 * On each left mouse press, builds a dictionary holding one BundlePush list of five numeric
 * strings, serializes it to JSON with JsonTools and logs the text. It then deserializes that text
 * back into the same dictionary shape and logs each value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class Test : MonoBehaviour
{
    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            string jsonString = string.Empty;
            Dictionary<string, List<string>> list = new Dictionary<string, List<string>>();
            list.Add("BundlePush", new List<string>());
            list["BundlePush"].Add("21");
            list["BundlePush"].Add("51");
            list["BundlePush"].Add("81");
            list["BundlePush"].Add("111");
            list["BundlePush"].Add("141");
            jsonString = JsonTools.Serialize(list);
            Debug.LogError(jsonString);
            Dictionary<string, List<string>> parsed = JsonTools.Deserialize<Dictionary<string, List<string>>>(jsonString);
            if (parsed != null)
                foreach (var entry in parsed)
                {
                    // Each key's list is logged value by value, so the single BundlePush entry
                    // prints its five strings in turn.
                    foreach (var value in entry.Value)
                    {
                        Debug.LogError(value);
                    }
                } 

        }
    }
}
