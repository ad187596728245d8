// Stand-in for Simple Localization's LocalizedText: sets its Text from LocalizationKey in Start and again
// on every change of language.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleLocalization
{
    public class LocalizedText : MonoBehaviour
    {
        public string LocalizationKey;

        public void Start()
        {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize()
        {
            var text = GetComponent<Text>();
            if (text != null)
            {
                text.text = LocalizationManager.Localize(LocalizationKey);
            }
        }
    }
}
