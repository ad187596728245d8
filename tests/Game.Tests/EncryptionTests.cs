/*
 * Checks that Decrypt reverses Encryption, whose output is base64 text. It also checks that a save
 * with one altered byte throws a CryptographicException instead of reading back as text.
 */
using System;
using System.Security.Cryptography;
using com.puzzle.minigame.model;
using Xunit;

namespace Game.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void DecryptReadsBackWhatEncryptionWrote()
        {
            // Non-ASCII characters and 2000 padding characters make the save span several read
            // chunks.
            string save = "{\"gold\":500,\"chapter\":3,\"items\":[20000,30000],\"name\":\"caf\u00e9 \u732b\"}" + new string('x', 2000);

            string stored = new Encryption().OnBtnEncryption(save);

            Assert.NotEqual(save, stored);
            Assert.Equal(save, new Decrypt().OnBtnDecrypt(stored));

            // Two-byte characters from an odd offset: one of them is split between two read chunks.
            string names = "x" + new string('\u00e9', 1000);
            Assert.Equal(names, new Decrypt().OnBtnDecrypt(new Encryption().OnBtnEncryption(names)));
        }

        [Fact]
        public void ACorruptedSaveFailsToDecryptInsteadOfReadingAsText()
        {
            byte[] stored = Convert.FromBase64String(new Encryption().OnBtnEncryption("{\"gold\":500}"));
            // Flips the lowest bit of the last stored byte.
            stored[stored.Length - 1] ^= 1;

            Assert.ThrowsAny<CryptographicException>(() => new Decrypt().OnBtnDecrypt(Convert.ToBase64String(stored)));
        }
    }
}
