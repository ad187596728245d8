namespace DragonBones {
    /** 
     * 动作类型。
     * @version DragonBones 3.0
     */
    public enum ActionType
    {
        /** 
         * 动画类型，动作到孙级对象或动画数据上，可以用来播放动画，或者胶着等待动画播放完毕再继续播放动作。
         * @version DragonBones 3.0
         */
        Play = 0,

        /** 
         * 帧标签类型，动作到动画数据上，可以用来抛出帧标签事件。
         * @version DragonBones 3.0
         */
        Frame = 10,

        /** 
         * 声音类型，动作到桢上，是可以抛出声音事件（该类型数据暂未使用）。
         * @version DragonBones 3.0
         */
        Sound = 11
    }
}
