/*
 * Makes the main camera's orthographic size 6 and raises the static tier screenPer on screens
 * taller than 1.8 times their width.
 */
using UnityEngine;

public class Adaptation : MonoBehaviour
{
    public static int screenPer = 1;


    public static void StartApaptation()
    {
        float screenHeight = (float)(Screen.height);
        float screenWidth = (float)(Screen.width);
        float aspectRatio = screenHeight / screenWidth;

        Camera[] cams = Camera.allCameras;
        // Height over width: 1080x2040 gives about 1.89 and tier 2, and 1080x2160 gives exactly 2
        // and tier 3.
        if (aspectRatio > 1.8 && aspectRatio < 2)
        {
            Camera.main.orthographicSize = 6f;
            screenPer = 2;
        }
        else if (aspectRatio >= 2)
        {
            screenPer = 3;
            Camera.main.orthographicSize = 6f;
        }
    }

    void Update()
    {

    }
}
