// Stand-in for Sliceroids' collider outline renderer (Slicer2D asset): holds its values, draws nothing.
using UnityEngine;

public class SliceroidsColliderLineRenderer2D : MonoBehaviour
{
    public Color color = Color.white;
}
