namespace DragonBones
{
    /** 
     * 刷新时间接口。
     * @version DragonBones 4.5
     */
    public interface IAnimatable
    {
        /** 
         * 更新方法。
         * @param passedTime 前进的时间。 (以秒为单位)
         * @version DragonBones 4.5
         */
        void AdvanceTime(float passedTime);

        /** 
         * 用于管理 IAnimatable 的时钟实例。
         * @see dragonBones.WorldClock
         * @version DragonBones 4.5
         */
        WorldClock clock { get; set; }
    }
}
