/*
 * Builds and removes a display copy of the player's character under a given parent transform, and
 * passes skins on to that copy. ChangeCharacterCtr.ChangeWear destroys any earlier doll and
 * instantiates a character prefab: the current character for -1, otherwise the item with that ID.
 * It strips the copy's gameplay components, raises its sorting order above the UI group and queues
 * each equipped skin ID in the user data. GetCurrentWear gives callers the doll and its data.
 * ChangeItemCtr dresses a character only after its callback confirms that one exists.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using GameItem;
using System.Collections.Generic;
using UnityEngine;

namespace Controller.Dressing
{
    #region 角色换装功能
    /// <summary>
    ///  换装商店的控制器
    /// </summary>
    class ChangeCharacterCtr : IChangeWearHander
    {
        #region 模型部分
        // 角色模型
        GameObject m_characterDoll;
        // 挂载货物的父节点
        Transform m_parent;
        // 角色的信息数据
        CharacterData m_currentdata;
        #endregion

        #region 构造
        /// <summary>
        /// The parent is both the doll's container and the position it is placed at. With a null
        /// parent, ChangeWear logs and returns without building a doll.
        /// </summary>
        public ChangeCharacterCtr(Transform parent)
        {
            m_parent = parent;
        }
        #endregion

        #region 换装功能

        /// <summary>
        /// 换界面
        /// </summary>
        /// <param name="data">界面数据</param>
        public void ChangeWear<T>(T data)
        {
            //只是为了兼容接口
            int dataID = -1;
            // Only an int argument selects a character by ID. Any other type leaves dataID at -1
            // and shows the user's current character.
            if (data is int)
            {
                dataID = (int)(object)data;
            }

            // The old doll is destroyed before a new one is made, so at most one doll sits under
            // the parent.
            ClearWear();
            m_characterDoll = null;

            CharacterData cData = Model<MyUserData>.Instance.Character;
            GameObject prefab = null;
            if (-1 == dataID)
            {
                // 沒有數據, 就是當前情況...
                prefab = cData.LoadPrefab();
            }
            else
            {
                // 搜尋
                cData = Utils.ItemDataBase.FirstOrDefault(x => { return x.ID == dataID; }) as CharacterData;
                // If the ID is unknown, prefab stays null and Instantiate fails. m_currentdata
                // also stays unchanged on the -1 path.
                if (null != cData)
                {
                    prefab = CharacterData.LoadPrefab(cData);
                }
                m_currentdata = cData;
            }
            if (null == m_parent)
            {
                // 不應該沒有的
                Debug.LogError("not find mat");
                return;
            }
            m_characterDoll = Object.Instantiate<GameObject>(prefab, m_parent);
            // Removing these components leaves the copy without Rigidbody2D physics. Destroy takes
            // effect at the end of the frame.
            Object.Destroy(m_characterDoll.GetComponent<VanishGameGoods>());
            Object.Destroy(m_characterDoll.GetComponent<Rigidbody2D>());
            m_characterDoll.layer = LayerMask.NameToLayer("UI");
            StartSetObjLayer(m_characterDoll);

            m_characterDoll.transform.position = m_parent.transform.position;
            m_characterDoll.transform.localScale = Vector3.one * 0.5f;
            List<SkinData> skins = new List<SkinData>();
            if (null != Model<MyUserData>.Instance.EquippingSkins)
            {
                foreach (KeyValuePair<GameItem.SkinSlot, GameItem.SkinData> each in Model<MyUserData>.Instance.EquippingSkins)
                {
                    skins.Add(each.Value);
                }
                foreach (SkinData each in skins)
                {
                    WearInDressingView(each);
                }
            }
        }

        void StartSetObjLayer(GameObject cat)
        {
            if (null == cat) { return; }
            LayerGroup layer = LayerGroup.UILayer;
            // The sorting order is raised by the UI group's highest order plus 10. For example, a
            // maxOrder of 20 and a renderer order of 3 give 33.
            int orderInLayer = Model<LayerManager>.Instance.layerGroup[LayerGroup.UILayer].maxOrder + 10;
            SetGameObjectLayer(cat.transform, layer, orderInLayer);
        }

        void SetGameObjectLayer(Transform trans, LayerGroup layer, int orderInLayer)
        {
            if (null == trans)
            {
                return;
            }

            // Only the Renderer on the given transform changes; child renderers keep their orders.
            Renderer myrender = trans.GetComponent<Renderer>();
            Model<LayerManager>.Instance.SetLayer(myrender, layer, myrender.sortingOrder + orderInLayer);
        }

        private void WearInDressingView(BasicGameItemsData data)
        {
            SkinData skinData = data as SkinData;
            if (null == skinData)
            {
                return;
            }

            // The skin is not put on the doll here. Its ID goes into EquippingBuffer and
            // EquitInShotTime is set for other code to apply. Data that is not a SkinData is
            // ignored.
            Model<MyUserData>.Instance.EquitInShotTime = true;
            Model<MyUserData>.Instance.EquippingBuffer.Add(skinData.ID);
        }

        /// <summary>
        /// 清除届届面
        /// </summary>
        public void ClearWear()
        {
            if (null != m_characterDoll)
            {
                // Skins are taken off first. DestroyImmediate then removes the doll at once, so a
                // doll built right after in the same frame never sits beside it.
                com.puzzle.minigame.CatActor.Character aCat = m_characterDoll.GetComponent<com.puzzle.minigame.CatActor.Character>();
                aCat.GetOffAll();
                Object.DestroyImmediate(m_characterDoll);
            }
        }
        #endregion

        #region 获得当前属性
        public T GetCurrentWear<T>()
        {
            T currentWear;
            // The type is matched by its simple name. CharacterData returns the data of the last
            // character chosen by ID, and GameObject returns the doll, or null when none is built.
            // For any other T, casting a plain object throws unless T is object.
            if (typeof(T).Name.Equals("CharacterData"))
            {
                currentWear = (T)(object)m_currentdata;
            }
            else if (typeof(T).Name.Equals("GameObject"))
            {
                currentWear = (T)(object)m_characterDoll;
            }
            else
            {
                currentWear = (T)new object();
            }
            return currentWear;
        }
        #endregion

    }

    #endregion
    
    #region 道具换装功能
    public class ChangeItemCtr
    {
        private CheckCharacter m_checkCharactionAction;
        public ChangeItemCtr(CheckCharacter checkCharacterCallback)
        {
            m_checkCharactionAction = checkCharacterCallback;
        }

        public void ChangeWear(SkinData skinData, com.puzzle.minigame.CatActor.Character character)
        {
            // The callback runs first; when it returns false, the skin is not put on.
            bool successCheckCharacter = m_checkCharactionAction();
            if (successCheckCharacter)
            {
                character.DressIn(skinData.ID);
            }
        }
        
    }

    #endregion
}
