using System;
using System.Security.Cryptography;
using System.Text;

namespace EzSP
{
    /// <summary>
    /// The data files' cipher. Strings are encrypted with AES under the key and vector given to
    /// SetKeys and carried as Base64, so the text survives the code page 1252 that DataStore
    /// writes. EDBuf scrambles a buffer in place without a key, the same way for every call, so
    /// each chunk of a blob can be read back on its own.
    /// </summary>
    public class EzEncrypt
    {
        private static readonly byte[] bufSeed = Encoding.ASCII.GetBytes("EzEncrypt.EDBuf");
        private byte[] key;
        private byte[] vec;
        private Aes aes;
        private bool error;
        private string errorMessage = string.Empty;

        public bool Error
        {
            get { return error; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public void SetKeys(string eKey, string eVec)
        {
            using (SHA256 sha = SHA256.Create())
            {
                key = sha.ComputeHash(Encoding.UTF8.GetBytes(eKey));
                vec = new byte[16];
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(eVec)), vec, 16);
            }
        }

        /// <summary>
        /// Prepares the cipher for the keys set; the same context encrypts and decrypts.
        /// </summary>
        public bool InitCTO(bool encrypt)
        {
            error = false;
            errorMessage = string.Empty;
            try
            {
                if (key == null)
                    throw new Exception("Encryption keys are not set.");
                aes = Aes.Create();
                aes.Key = key;
                aes.IV = vec;
                return true;
            }
            catch (Exception ex)
            {
                error = true;
                errorMessage = ex.Message;
                return false;
            }
        }

        public void FreeCTO()
        {
            if (aes != null)
                aes.Dispose();
            aes = null;
        }

        public string EncString(string data)
        {
            error = false;
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                byte[] b = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(t.TransformFinalBlock(b, 0, b.Length));
            }
        }

        /// <summary>
        /// Text that is not a string of this key gives an empty string with Error set.
        /// </summary>
        public string DecString(string data)
        {
            error = false;
            errorMessage = string.Empty;
            try
            {
                using (ICryptoTransform t = aes.CreateDecryptor())
                {
                    byte[] b = Convert.FromBase64String(data);
                    return Encoding.UTF8.GetString(t.TransformFinalBlock(b, 0, b.Length));
                }
            }
            catch (Exception ex)
            {
                error = true;
                errorMessage = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// XORs the first count bytes with a keystream that starts afresh on every call, so the
        /// same call turns a chunk back. encrypt only names the direction.
        /// </summary>
        public void EDBuf(byte[] buffer, int count, bool encrypt)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] block = new byte[bufSeed.Length + 4];
                Array.Copy(bufSeed, block, bufSeed.Length);
                byte[] stream = null;
                for (int i = 0; i < count; i++)
                {
                    if (i % 32 == 0)
                    {
                        Array.Copy(BitConverter.GetBytes(i / 32), 0, block, bufSeed.Length, 4);
                        stream = sha.ComputeHash(block);
                    }
                    buffer[i] ^= stream[i % 32];
                }
            }
        }
    }
}
