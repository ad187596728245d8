using UnityEngine;

/// <summary>
/// Moves its object along a figure eight around where it started, so a blade's trail draws an 8 in
/// the dressing preview. mul is the size of the 8 in local units; one loop takes period seconds.
/// </summary>
public class Test_8 : MonoBehaviour
{
    public float mul = 1f;
    public float period = 2f;

    private Vector3 _origin;
    private float _time;

    private void Start()
    {
        _origin = transform.localPosition;
    }

    private void Update()
    {
        _time += Time.deltaTime;
        float angle = _time / period * Mathf.PI * 2f;
        // Lemniscate of Gerono: x = sin a, y = sin a * cos a.
        float x = Mathf.Sin(angle);
        float y = Mathf.Sin(angle) * Mathf.Cos(angle);
        transform.localPosition = _origin + new Vector3(x, y, 0) * mul;
    }
}
