using System.Collections.Generic;
using com.puzzle.minigame.bases;
using UnityEngine;

/// <summary>
/// Named shared objects (ScriptableObjects) such as the red point states and the "RedPoints"
/// list. Get returns one instance per name: the asset at Resources/scriptObjects/&lt;name&gt; when
/// there is one, so prefabs that point at that asset share it, otherwise a new empty object kept
/// for the rest of the run.
/// </summary>
public class ScriptObjectTools : CSharpSingletion<ScriptObjectTools>
{
    public const string ResourcesFold = "scriptObjects/";

    private Dictionary<string, ScriptableObject> _objects = new Dictionary<string, ScriptableObject>();

    public T Get<T>(string objectName) where T : ScriptableObject
    {
        ScriptableObject cached;
        if (_objects.TryGetValue(objectName, out cached) && null != cached)
        {
            // A name already in use by another type gives null.
            return cached as T;
        }

        T obj = Resources.Load<T>(ResourcesFold + objectName);
        if (null == obj)
        {
            obj = ScriptableObject.CreateInstance<T>();
            obj.name = objectName;
        }
        _objects[objectName] = obj;
        return obj;
    }
}
