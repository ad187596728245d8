using System;
using System.Collections.Generic;

namespace ChapterConfig
{
    /// <summary>
    /// One row of NewItemConfig.csv: the items placed in a level.
    /// </summary>
    public class GameItemConfig : IConfig
    {
        /// <summary>
        /// The name is also the prefab folder under Resources/prefabs/goods.
        /// </summary>
        public enum ItemType
        {
            Player = 0,
            Enemy = 1,
            Item = 2,
            JointParent = 3,
            Decorate = 4,
        }

        public List<ItemInfoConfig> ItemsInfo = new List<ItemInfoConfig>();

        /// <summary>
        /// One placed item; AttachItemID lists the scene ids a rope item holds.
        /// </summary>
        [Serializable]
        public class ItemInfoConfig : ICloneable
        {
            public int ItemIdInScene;
            public string ItemName = string.Empty;
            public ItemType Type;
            public string LayerName = string.Empty;
            public int SortInLayer;
            public float PositionX;
            public float PositionY;
            public float AngleZ;
            public float LocalScaleX = 1;
            public float LocalScaleY = 1;
            public int IsAttacker;
            public float PatrolAttackPower;
            public float PatrolAttackAngle;
            public bool PatrolEnable;
            public float PatrolToX;
            public float PatrolToY;
            public float PatrolCompleteTime;
            public float PatrolDelay;
            public bool PatrolLoop;
            public float SelfRotateSpeed;
            public bool FixedPosition;
            public List<int> AttachItemID = new List<int>();

            /// <summary>
            /// The copy has its own AttachItemID list.
            /// </summary>
            public object Clone()
            {
                ItemInfoConfig copy = (ItemInfoConfig)MemberwiseClone();
                copy.AttachItemID = new List<int>(AttachItemID);
                return copy;
            }
        }
    }
}
