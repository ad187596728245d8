namespace DragonBones {
    /** 
     * 帧之间的补间类型。
     * @version DragonBones 3.0
     */
    public enum TweenType
    {
        /** 
         * 无。
         * @version DragonBones 3.0
         */
        None = 0,

        /** 
         * 线性。
         * @version DragonBones 3.0
         */
        Line = 1,

        /** 
         * 曲线。
         * 曲线描述了曲线的索引，而不是补间的类型，曲线的类型被存储于 "curve" 属性中。
         * @see #curve
		 * @version DragonBones 3.0
         */
        Curve = 2,

        /** 
         * 根据两个关键帧之间的值使用二次缓动函数的速率在时间段内为关键帧设置动画。
         * 默认为 -1 开始时缓慢缓动，2 为完成时缓慢缓动。
         * @version DragonBones 4.5
         */
        QuadIn = 3,

        /** 
         * 根据两个关键帧之间的值使用二次缓动函数的速率在时间段内为关键帧设置动画。
         * 默认为 -1 开始缓慢缓动，2 为完成时缓慢缓动。
         * @version DragonBones 4.5
         */
        QuadOut = 4,

        /** 
         * 根据两个关键帧之间的值使用二次缓动函数的速率在时间段内为关键帧设置动画。
         * 默认为 -1 开始时缓慢缓动，2 为完成时缓慢缓动。
         * @version DragonBones 4.5
         */
        QuadInOut = 5
    }
}
