namespace Controller.Dressing
{
    /// <summary>
    /// 是否有角色
    /// 返回角色0没有角色时使用默认展示物体1有角色
    /// </summary>
    public delegate bool CheckCharacter();
}
