namespace DragonBones
{
    /// <exclude/>
    public delegate void ListenerDelegate<T>(string type, T eventObject);
}
