using UnityEngine;

public class Adaptation : MonoBehaviour
{
    public static int screenPer = 1;


    /// <summary>
    /// Only aspect ratios (height/width) above 1.8 change anything. Ratios in (1.8, 2) give
    /// screenPer 2 and ratios of 2 or more give screenPer 3; both set the main camera's
    /// orthographic size to 6. Anything else leaves screenPer at 1.
    /// </summary>
    public static void StartApaptation()
    {
        float x1 = (float)(Screen.height);
        float x2 = (float)(Screen.width);
        float x3 = x1 / x2;

        Camera[] cams = Camera.allCameras;
        if (x3 > 1.8 && x3 < 2)
        {
            Camera.main.orthographicSize = 6f;
            screenPer = 2;
        }
        else if (x3 >= 2)
        {
            screenPer = 3;
            Camera.main.orthographicSize = 6f;
        }
    }

    void Update()
    {

    }
}
