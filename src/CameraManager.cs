/*
 * Renders the main camera into a small off-screen texture with the UI layer culled, and saves it
 * as a PNG named after the user's current chapter. Init builds the culling mask once. The
 * SaveGameScreenShot coroutine swaps that mask onto the main camera, waits for the end of the
 * frame, captures and writes the file, then restores the original mask.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;
using System.Collections;
using System.IO;
using UnityEngine;

public class CameraManager : MonoSingleton<CameraManager>
{
    /// <summary>
    /// 游戏窗口ui层名字
    /// </summary>
    public string GameViewLayerName { get { return "GameView"; } }
    /// <summary>
    /// 游戏窗口ui层编号
    /// </summary>
    public int GameViewLayerNameToInt { get { return LayerMask.NameToLayer(GameViewLayerName); } }
    protected override void Init()
    {
        // Everything except the UI layer: GetMask gives the UI bit and ~ inverts it, so the
        // capture leaves out UI.
        _gameViewMask = ~LayerMask.GetMask(new[] { "UI" });
    }

    protected override void DisInit()
    {
    }

    public static Camera getMain
    {
        get { return Camera.main; }
    }

    public static Camera getUICamera
    {
        get { return Camera.main; }
    }

    LayerMask _gameViewMask;

    public IEnumerator SaveGameScreenShot()
    {
        var mainCam = getMain;
        GameObject faker = new GameObject("CameraAnother");
        var fakerCamera = faker.AddComponent<Camera>();
        fakerCamera.clearFlags = CameraClearFlags.Depth;
        fakerCamera.depth = -5;
        int cullingMask = mainCam.cullingMask;
        // The original mask is kept in cullingMask and put back near the end of the coroutine,
        // after the file is written.
        mainCam.cullingMask = _gameViewMask;
        yield return new WaitForEndOfFrame();
        float screenScale = 0.4f;
        Rect rect = new Rect(0, 0, 768 * screenScale, 1368 * screenScale);
        // With screenScale 0.4 the rect is 307.2 by 547.2, and the int casts make a 307 by 547
        // texture.
        RenderTexture rt = new RenderTexture((int)(rect.width), (int)(rect.height), 0);
        mainCam.targetTexture = rt;
        mainCam.Render();
        RenderTexture.active = rt;
        Texture2D ScreenShot = new Texture2D((int)(rect.width), (int)(rect.height), TextureFormat.RGB24, false);
        ScreenShot.ReadPixels(rect, 0, 0);
        ScreenShot.Apply();
        byte[] bytes = ScreenShot.EncodeToPNG();
        // There is one file per chapter index; index 3 gives onMobileSavedScreen3.png, and a later
        // save of that chapter overwrites it.
        string path = Application.persistentDataPath + "/onMobileSavedScreen" + Model<MyUserData>.Instance.UserNowChapterIndex + ".png";
        mainCam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(ScreenShot);
        File.WriteAllBytes(path, bytes);
        mainCam.cullingMask = cullingMask;
        Destroy(faker.gameObject);
    }
}
