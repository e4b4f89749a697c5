/*
 * Both directions share one routine that copies the input into a fresh block-aligned buffer and
 * runs a newly keyed BouncyCastle engine over it block by block, in place.
 */
using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace VeldeVio.Infrastructure.Utils.License.Crypto
{
    /// <summary>
    /// Blowfish in ECB mode over 8-byte blocks; the input is padded with zero bytes to a whole block.
    /// </summary>
    internal class BlowFish(byte[] key)
    {
        private const int BlockSize = 8;

        public byte[] Encrypt_ECB(byte[] data)
        {
            return Process(true, data);
        }

        public byte[] Decrypt_ECB(byte[] data)
        {
            // The result keeps the full padded length, so trailing zero bytes are not removed.
            return Process(false, data);
        }

        private byte[] Process(bool forEncryption, byte[] data)
        {
            var engine = new BlowfishEngine();
            engine.Init(forEncryption, new KeyParameter(key));

            // Rounds the length up to a whole block: 13 bytes give (13+7)/8*8 = 16, 16 stays 16,
            // and empty input gives an empty result.
            var result = new byte[(data.Length + BlockSize - 1) / BlockSize * BlockSize];
            Array.Copy(data, result, data.Length);
            for (var offset = 0; offset < result.Length; offset += BlockSize)
                engine.ProcessBlock(result, offset, result, offset);

            return result;
        }
    }
}
