namespace GameItem
{
    /// <summary>
    /// UNKNOWN is last, so Dress (0) is the default, not UNKNOWN.
    /// </summary>
    public enum GameItemClassType
    {
        Dress,  //衣服类型
        Character,  //角色类型
        KnifeLight,  //切割道具
        UNKNOWN
    }
}
