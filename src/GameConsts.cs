class GameConsts
{
    
    /// <summary>
    /// Gets the image path.
    /// </summary>
    /// <returns>The image path.</returns>
    /// <param name="imgType">Image type.</param>
    public static string GetImgPath(E_imgPathType imgType)
    {

        // Each path ends in a slash so a resource name can be appended directly.
        switch (imgType)
        {
            case E_imgPathType.spineSkin:
                return "animator/UI/skin/";
            case E_imgPathType.uiSkin:
                return "animator/UI/skin_ui/";
            case E_imgPathType.headIcon:
                return "animator/UI/ActorHead/";
            case E_imgPathType.hint:
                return "views/UI_GAME_01/";
        }
        // Any type not listed above returns string.Empty.
        return string.Empty;
    }

    /// <summary>
    /// The target distance.
    /// </summary>
    public static float DistanceBetweenTarget = 0.3f;

    public static float DistanceBetweenfemale = 0.3f;

    /// <summary>
    /// The cat scale.
    /// </summary>
    public static float PlayerAnimationScale = 0.42f;

    /// <summary>
    /// The door position.
    /// </summary>
    public static UnityEngine.Vector3 DoorOffset = new UnityEngine.Vector3(1.44f, 1f);

    /// <summary>
    /// The character begin animation playing time.
    /// </summary>
    public static float CharacterBeginAnimationPlayingTime = 3f;

    /// <summary>
    /// This shares the 0.3 value used by DistanceBetweenTarget and DistanceBetweenfemale, but each
    /// can be changed on its own.
    /// </summary>
    public static float DistanceBetweenDoor = 0.3f;

    public static float DoorScale = 1.3f;
}
