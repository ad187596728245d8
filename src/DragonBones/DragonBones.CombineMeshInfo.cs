using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// As a struct it is copied on assignment, yet copies share the same two lists.
    /// </summary>
    public struct CombineMeshInfo
    {
        /// <summary>
        /// 代理插槽
        /// </summary>
        public UnitySlot proxySlot;
        /// <summary>
        /// 合批网格
        /// </summary>
        public List<CombineInstance> combines;
        /// <summary>
        /// 实例插槽
        /// </summary>
        public List<UnitySlot> slots;
    }
}
