namespace com.puzzle.minigame.constants
{
    /// <summary>
    /// Names of sound clips under Resources/music, as AudioManager keys them.
    /// </summary>
    public class AudioSourceData
    {
        public static class AudioSouceName
        {
            public const string GetSkin = "GetSkin";
            public const string SPIN = "SPIN";
        }
    }
}
