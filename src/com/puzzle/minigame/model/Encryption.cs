/*
 * Turns strings into Base64 ciphertext and back, using Rijndael in CBC mode with PKCS7 padding.
 * Encryption and Decrypt each hold the same key text and build the same 16-byte IV, so output of
 * OnBtnEncryption decodes through OnBtnDecrypt. Decryption reads the plaintext in 1024-byte
 * chunks.
 */
using System.Text;
using System.Security.Cryptography;

namespace com.puzzle.minigame.model
{
    public class Encryption
    {
        string keyValue = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE";
        /// <summary>
        /// 测试加密
        /// </summary>
        public string OnBtnEncryption(string _input)
        {
            string result_keyU = ConductEncryption(_input, keyValue);

            return result_keyU;
        }
        private string ConductEncryption(string _input, string _keyValue)
        {
            // The key is the UTF-8 bytes of keyValue, so that text must encode to a length
            // Rijndael accepts: 16, 24 or 32 bytes.
            byte[] keyBoya = System.Text.Encoding.UTF8.GetBytes(_keyValue);
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Key = keyBoya;
            rijndael.Mode = CipherMode.CBC;
            // A new byte[16] is used every time, so equal inputs always give equal output.
            rijndael.IV = new byte[16];
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform ict = rijndael.CreateEncryptor();
            byte[] insureByte = System.Text.Encoding.UTF8.GetBytes(_input);
            // The whole input is encrypted in one call. PKCS7 pads it to a multiple of 16 bytes,
            // so 5 bytes of text give 16 bytes of ciphertext.
            byte[] resultByte = ict.TransformFinalBlock(insureByte, 0, insureByte.Length);

            string result = System.Convert.ToBase64String(resultByte, 0, resultByte.Length);

            return result;


        }
    }

    public class Decrypt
    {
        string keyValue = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE";

        public string OnBtnDecrypt(string _output)
        {
            // Empty input is returned unchanged instead of being decoded. Any other text must be
            // valid Base64, or FromBase64String throws below.
            if (_output == string.Empty)
            {
                return _output;
            }

            return ConductDecrypt(_output, keyValue);
        }

        private string ConductDecrypt(string _valueDense, string _keyValue)
        {
            int buffersize = 1024;
            RijndaelManaged rijndael = new RijndaelManaged();
            byte[] keyBoya = System.Text.Encoding.UTF8.GetBytes(_keyValue);
            rijndael.Key = keyBoya;
            rijndael.Mode = CipherMode.CBC;
            rijndael.IV = new byte[16];
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform ict = rijndael.CreateDecryptor();

            byte[] insureByte2 = System.Convert.FromBase64String(_valueDense);
            System.IO.Stream resultStream = new System.IO.MemoryStream(insureByte2);

            System.Security.Cryptography.CryptoStream cryptoStream = new CryptoStream(resultStream, ict, CryptoStreamMode.Read);


            int read = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The decoder keeps the bytes of a character split between two chunks.
            System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
            // Sized for the most characters that 1024 bytes can decode to, so one chunk always
            // fits.
            char[] chars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(buffersize)];
            do
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    byte[] buffer = new byte[buffersize];
                    try
                    {

                        // Read failures, such as a wrong key or bad padding, are logged and then
                        // rethrown to the caller.
                        read = cryptoStream.Read(buffer, 0, buffersize);
                    }
                    catch (System.Exception e)
                    {
                        UnityEngine.Debug.LogError(e);
                        throw;
                    }

                    // The final pass reads 0 bytes and appends nothing, which ends the loop.
                    ms.Write(buffer, 0, read);

                    // GetBuffer can be longer than the data written, so decoding uses ms.Length,
                    // not the buffer's length.
                    buffer = ms.GetBuffer();
                    sb.Append(chars, 0, decoder.GetChars(buffer, 0, (int)ms.Length, chars, 0));
                }
            } while (read > 0);

            return sb.ToString();
        }
    }
}
