/*
 * Chooses the localization language and saves the player's choice as UTF-8 text in Language.ini
 * under the persistent data path. Awake fixes the file path. AwakeLanguage loads the localization
 * data, then the choice: from the saved file when present, otherwise a default from the system
 * language.
 */
using Assets.SimpleLocalization;
using com.puzzle.minigame.bases;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

namespace com.puzzle.minigame.manager
{
    public class LanguageManager : MonoSingleton<LanguageManager>
    {
        string LocalINIFilePath;
        protected override void Init()
        {

        }

        protected override void DisInit()
        {
        }

        void Awake()
        {
            LocalINIFilePath = Application.persistentDataPath + "/" + "Language.ini";
        }

        public void AwakeLanguage()
        {
            LocalizationManager.Read("Localization");
            ReadUserLanguage();
        }

        public void SetLocalization(string localization)//设置本地语言
        {
            LocalizationManager.Language = localization;
            // FileMode.Create truncates an existing file, so only the latest choice is kept.
            FileStream file = new FileStream(LocalINIFilePath, FileMode.Create);
            byte[] languageBytes = new UTF8Encoding().GetBytes(localization);
            file.Write(languageBytes, 0, languageBytes.Length);
            file.Close();
        }

        public void ReadUserLanguage() //读取本地用户选择的语言
        {
            if (!File.Exists(LocalINIFilePath))
            {
                // Only Portuguese and Spanish map to their own names; every other system language
                // falls back to English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Portuguese:
                        LocalizationManager.Language = "Portuguese";
                        break;
                    case SystemLanguage.Spanish:
                        LocalizationManager.Language = "Spanish";
                        break;
                    default:
                        LocalizationManager.Language = "English";
                        break;
                }
            }
            else
            {
                // The file is read in a coroutine, so the language changes only after the load
                // completes, not when this method returns.
                StartCoroutine(LoadINIFile());
            }
        }

        IEnumerator LoadINIFile()
        {
            string filepath = Utils.GetUrl(LocalINIFilePath);
            using (WWW loaduserdata = new WWW(filepath))
            {
                yield return loaduserdata;
                LocalizationManager.Language = loaduserdata.text;
            }
        }

    }
}
