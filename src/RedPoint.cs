using UnityEngine;

/// <summary>
/// The shared state of one red point (a "something new here" marker). RedPointTools shows its
/// objects while Visible is set; EventManager.RedPointNotify sets it by name.
/// </summary>
public class RedPoint : ScriptableObject
{
    public bool Visible;
}
