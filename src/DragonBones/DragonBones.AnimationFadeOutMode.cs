namespace DragonBones {
    /**
     * @language zh_CN
     * 播放动画时淡出动画的模式。
     * @version DragonBones 4.5
     */
    public enum AnimationFadeOutMode
    {
        /**
         * @language zh_CN
         * 不淡出动画。
         * 在允许相同动画混合的情况下，新的动画混合权重继承自淡出的动画。
         * 例如：动画 A 在 0 s 时混合权重为 0.5，此时淡出动画 A，在 0.1 s 时动画 A 的实际混合权重为 0.45，如果此时混合一个新的同名动画 B，则动画 B 的初始混合权重也为 0.45。
         */
        None,
        /**
         * @language zh_CN
         * 淡出同层的动画。
         */
        SameLayer,
        /**
         * @language zh_CN
         * 淡出同组的动画。
         */
        SameGroup,
        /**
         * @language zh_CN
         * 淡出同层并且同组的动画。
         */
        SameLayerAndGroup,
        /**
         * @language zh_CN
         * 淡出所有动画。
         */
        All,
        /**
         * @language zh_CN
         * 不淡出动画，并且不继承混合权重。
         * @version DragonBones 4.7
         */
        Single
    }
}
