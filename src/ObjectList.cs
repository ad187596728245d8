using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shared list of objects under one name; RedPointTools instances register in the "RedPoints"
/// list while they live.
/// </summary>
public class ObjectList : ScriptableObject
{
    public List<Object> Objects = new List<Object>();
}
