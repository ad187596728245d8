using UnityEngine;

/// <summary>
/// Moves a blade along a figure eight in the dressing preview; mul is the size of the 8. The engine
/// stand-in draws nothing, so the size is held alone.
/// </summary>
public class Test_8 : MonoBehaviour
{
    public float mul = 1f;
}
