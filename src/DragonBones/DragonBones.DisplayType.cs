namespace DragonBones {
    /** 
     * 显示对象类型。
     * @version DragonBones 3.0
     */
    public enum DisplayType
    {
        /** 
         * 无效。
         * @version DragonBones 3.0
         */
        None = -1,

        /** 
         * 图片 (通常用来显示插槽的显示对象类型)。
         * @version DragonBones 3.0
         */
        Image = 0,

        /** 
         * 骨架 (通常用来显示子骨架的显示对象类型)。
         * @version DragonBones 3.0
         */
        Armature = 1,

        /** 
         * 网格 (通常用来显示模型)。
         * @version DragonBones 3.0
         */
        Mesh = 2,

        /** 
         * 边界框。
         * @version DragonBones 4.5
         */
        BoundingBox = 3,

        /** 
         * 路径。
         * @version DragonBones 5.0
         */
        Path = 4
    }
}
