namespace DragonBones {
    /** 
     * 骨架类型。
     * @version DragonBones 3.0
     */
    public enum ArmatureType
    {
        /** 
         * 无效。
         * @version DragonBones 3.0
         */
        None = -1,

        /** 
         * 骨架。
         * @version DragonBones 3.0
         */
        Armature = 0,

        /** 
         * 影片剪辑。
         * @version DragonBones 3.0
         */
        MovieClip = 1,

        /** 
         * 舞台。
         * @version DragonBones 3.0
         */
        Stage = 2
    }
}
