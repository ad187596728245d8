/*
 * Base for data files that exist both as an origin file and as a local file. LoadData first waits
 * for every loader in LoadUntilReady. It then reads the origin file when no local file exists,
 * which sets FirstLoad, and the local file otherwise; IsReady stays false while that read runs.
 * Lock and UnLock pass text through the Encryption and Decrypt helpers when EncryptionSwitch is
 * on. Subclasses convert between text and objects and write the local file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace com.puzzle.minigame.tools
{
    public abstract class ILoad
    {
        public static readonly bool EncryptionSwitch = true;
        protected static com.puzzle.minigame.model.Encryption Encryption = new com.puzzle.minigame.model.Encryption();
        protected static com.puzzle.minigame.model.Decrypt Decrypt = new com.puzzle.minigame.model.Decrypt();

        protected abstract string OriginFilePath { get; }
        protected abstract string LocalFilePath { get; }
        /// <summary>
        /// Loaders that must be ready before this one starts reading. Null means no wait.
        /// </summary>
        public List<ILoad> LoadUntilReady;

        public bool IsReady { get; private set; }
        public bool FirstLoad { get; private set; }

        public string GetOriginFilePath
        {
            get
            {
                return OriginFilePath;
            }
        }

        public string GetLocalFilePath
        {
            get
            {
                return LocalFilePath;
            }
        }

        public abstract void WriteFile();
        protected abstract void Data2Object();
        protected abstract void Object2Data();

        /// <summary>
        /// 加密
        /// </summary>
        protected string Lock(System.Text.StringBuilder sb)
        {
            // Reassigning sb changes only the local reference, so the caller's builder keeps its
            // plain text.
            if (ILoad.EncryptionSwitch)
            {
                string text = sb.ToString();
                sb = null;
                sb = new System.Text.StringBuilder();
                sb.Append(Encryption.OnBtnEncryption(text));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 解密
        /// </summary>
        protected string UnLock(string text)
        {
            if (ILoad.EncryptionSwitch)
            {
                try
                {
                    // If decryption throws, the error is logged and the input is returned
                    // unchanged, so the caller still gets the raw text.
                    return Decrypt.OnBtnDecrypt(text);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                    return text;
                }
            }
            return text;
        }

        protected abstract IEnumerator LoadOriginFile();
        protected abstract IEnumerator LoadLocalFile();

        public IEnumerator LoadData()
        {
            if (LoadUntilReady != null)
            {
                foreach (var load in LoadUntilReady)
                {
                    var targetRef = load;
                    // This wait runs before IsReady is cleared, so meanwhile this loader's IsReady
                    // keeps the value from any earlier load.
                    yield return new WaitUntil(() => targetRef.IsReady);
                }
            }

            FirstLoad = !System.IO.File.Exists(LocalFilePath);

            IsReady = false;
            if (FirstLoad)
            {
                yield return LoadOriginFile();
            }
            else
            {
                yield return LoadLocalFile();
            }
            IsReady = true;
        }
    }
}
