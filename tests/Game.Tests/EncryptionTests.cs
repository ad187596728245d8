using com.puzzle.minigame.model;
using Xunit;

namespace Game.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void DecryptReadsBackWhatEncryptionWrote()
        {
            string save = "{\"gold\":500,\"chapter\":3,\"items\":[20000,30000],\"name\":\"caf\u00e9 \u732b\"}" + new string('x', 2000);

            string stored = new Encryption().OnBtnEncryption(save);

            Assert.NotEqual(save, stored);
            Assert.Equal(save, new Decrypt().OnBtnDecrypt(stored));
        }
    }
}
