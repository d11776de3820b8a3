using System.Security.Cryptography;
using SendTo.Code.Enums;

namespace SendTo
{
    /// <summary>
    /// Decrypts data protected with the Windows data protection API in the machine or the user store.
    /// </summary>
    public class DataProtector
    {
        private readonly DataProtectionScope _scope;

        public DataProtector(Store store)
        {
            _scope = store == Store.USE_MACHINE_STORE ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
        }

        public byte[] Decrypt(byte[] cipherText, byte[] optionalEntropy)
        {
            return ProtectedData.Unprotect(cipherText, optionalEntropy, _scope);
        }
    }
}
