namespace DragonBones {
    /** 
     * 边界框类型。
     * @version DragonBones 5.0
     */
    public enum BoundingBoxType
    {
        /** 
         * @private
         */
        None = -1,

        /** 
         * 边界框类型。
         * @version DragonBones 5.0
         */
        Rectangle = 0,

        /** 
         * 边界框类型。
         * @version DragonBones 5.0
         */
        Ellipse = 1,

        /** 
         * 边界框类型。
         * @version DragonBones 5.0
         */
        Polygon = 2
    }
}
