// Stand-in for DragonBones' UnityFactory: loading skeleton and atlas data only records their names, building an armature gives a UnityArmatureComponent that holds names, and replacing a slot display puts the display name in the slot.
using UnityEngine;

namespace DragonBones
{
    public class DragonBonesData
    {
        public string name;
    }

    public class UnityTextureAtlasData
    {
        public string name;
    }

    public class UnityFactory
    {
        private static UnityFactory _factory;

        public static UnityFactory factory
        {
            get
            {
                if (_factory == null)
                {
                    _factory = new UnityFactory();
                }
                return _factory;
            }
        }

        /// <summary>Named as given, else after the file ("Cat_ske" gives "Cat").</summary>
        public DragonBonesData LoadDragonBonesData(string dragonBonesJSONPath, string name = null, float scale = 0.01f)
        {
            return new DragonBonesData { name = name ?? NameOf(dragonBonesJSONPath, "_ske") };
        }

        public UnityTextureAtlasData LoadTextureAtlasData(string textureAtlasJSONPath, string name = null, float scale = 1.0f, bool isUGUI = false)
        {
            return new UnityTextureAtlasData { name = name ?? NameOf(textureAtlasJSONPath, "_tex") };
        }

        /// <summary>Adds (or reuses) a UnityArmatureComponent on the given object, else on a new one named after the armature.</summary>
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = "", string skinName = "",
            string textureAtlasName = "", GameObject gameObject = null, bool isUGUI = false)
        {
            if (gameObject == null)
            {
                gameObject = new GameObject(armatureName);
            }
            UnityArmatureComponent component = gameObject.GetComponent<UnityArmatureComponent>();
            if (component == null)
            {
                component = gameObject.AddComponent<UnityArmatureComponent>();
            }
            component.armatureName = armatureName;
            return component;
        }

        /// <summary>Puts the display name at displayIndex (-1: the slot's current index) of the slot's display list.</summary>
        public bool ReplaceSlotDisplay(string dragonBonesName, string armatureName, string slotName, string displayName, Slot slot, int displayIndex = -1)
        {
            if (slot == null) return false;
            int index = displayIndex >= 0 ? displayIndex : Mathf.Max(0, slot.displayIndex);
            while (slot.displayList.Count <= index)
            {
                slot.displayList.Add(null);
            }
            slot.displayList[index] = displayName;
            return true;
        }

        private static string NameOf(string path, string suffix)
        {
            string file = path == null ? "" : path.Substring(path.LastIndexOf('/') + 1);
            return file.EndsWith(suffix) ? file.Substring(0, file.Length - suffix.Length) : file;
        }
    }
}
