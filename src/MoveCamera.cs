/*
 * Moves the main camera along one axis from a slider value scaled across the Map sprite's bounds.
 * A static method places the object recorded in Start.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public SpriteRenderer Map;
    private static MoveCamera _instance;

    // Start is called before the first frame update
    void Start()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private Vector3 Check(float value, bool applyX, bool applyY)
    {
        // Maps a 0..1 slider to -1..1: for example, 0.75 gives 0.5, or half the vector's offset
        // from the map centre.
        float sliderVal = (value - 0.5f) * 2;
        Vector3 cur = Camera.main.transform.position;
        var vector = new Vector3(Map.bounds.max.x, Map.bounds.min.y);
        var result = Map.bounds.center + vector * sliderVal;
        // Only the requested axis moves; the other keeps the camera's current coordinate.
        if (!applyX)
        {
            result.x = cur.x;
        }
        if (!applyY)
        {
            result.y = cur.y;
        }
        result.z = -10;

        return result;
    }

    public void SetCameraPosX(float value)
    {
        Camera.main.transform.position = Check(value, true, false);
    }

    public void SetCameraPosY(float value)
    {
        Camera.main.transform.position = Check(value, false, true);
    }

    public static void SetCameraPos(Vector3 pos)
    {
        pos.z = -10;
        // Start must have run first; z is pinned to -10 as in Check.
        _instance.transform.position = pos;
    }
}
