/*
 * Holds the music and sound switches on the shared Model instance. InitConfig either turns both on
 * or copies both from a given GameSetting, and does nothing when that argument is null.
 */
using UnityEngine;
using com.puzzle.minigame.model ;

public class GameSetting : com.puzzle.minigame.framework.models.Model<GameSetting>
{
    public bool UseMusic;
    public bool UseSounds;
    public static void InitConfig()
    {
        GameSetting.Instance.UseMusic  = true;
        GameSetting.Instance.UseSounds = true;
    }
    public static void InitConfig(GameSetting config)
    {
        if(config == null)
        {return;}
        GameSetting.Instance.UseMusic  = config.UseMusic;
        GameSetting.Instance.UseSounds = config.UseSounds;
    }
}
