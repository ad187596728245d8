/*
 * Shows one knife prefab as a UI preview under a given parent. ChangeWear replaces any current
 * preview with a new "knife_show" wrapper object that holds an instance of the prefab.
 * GetCurrentWear hands back that wrapper, and ClearWear destroys it.
 */
using UnityEngine;
using GameItem;

namespace Controller.Dressing
{
    public class ChangeKnifeCtr : IChangeWearHander
    {
        public ChangeKnifeCtr(Transform knifeParent)
        {
            m_curKnife = null;
            m_knifeParent = knifeParent;
        }

        public void ChangeWear<T>(T knifeData)
        {
            // A null item returns early and leaves the current preview in place.
            if (null == knifeData)
                return;
            // The old wrapper is removed first so that only one preview sits under the parent.
            ClearWear();

            GameObject baseKnife = KnifeLightData.LoadPrefab(knifeData as KnifeLightData);
            m_curKnife = new GameObject("knife_show");
            m_curKnife.transform.SetParent(m_knifeParent);
            m_curKnife.transform.localPosition = Vector3.zero;
            m_curKnife.transform.localScale = Vector3.one;

            GameObject curKnfe = Object.Instantiate(baseKnife, m_curKnife.transform);
            curKnfe.transform.localScale = Vector3.one;
            // The prefab root and its first child move to the UI layer. Local particle scaling
            // makes the effect follow the wrapper's scale instead of the world scale.
            curKnfe.layer = LayerMask.NameToLayer("UI");
            curKnfe.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
            curKnfe.GetComponent<ParticleSystem>().scalingMode = ParticleSystemScalingMode.Local;

            Test_8 figureEight = m_curKnife.AddComponent<Test_8>();
            figureEight.mul = 16;
        }


        public T GetCurrentWear<T>()
        {
            T currentWear;
            // The type is matched by name, and only a GameObject request returns the wrapper. It
            // is null if nothing has been shown yet.
            if (typeof(T).Name.Equals("GameObject"))
            {
                currentWear = (T)(object)m_curKnife;
            }
            else
            {
                currentWear = (T)new object();
            }

            return currentWear;
        }

        public void ClearWear()
        {
            if (null != m_curKnife)
            {
                Object.DestroyImmediate(m_curKnife);
            }
        }

        private GameObject m_curKnife;
        private Transform m_knifeParent;
    }
}
