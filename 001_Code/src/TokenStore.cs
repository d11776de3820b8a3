using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using SendTo.Code.Enums;

namespace SendTo
{
	public class TokenStore 
	{
		/// <summary>
		/// Is used for seperating items in the inner registry value, which represents the Token.
		/// </summary>
		private readonly string _valueSeparator = "---";

		/// <summary>
		/// Represents the username, under which the <see cref="Token"/> was/will be stored.
		/// </summary>
		private readonly string _username = string.Empty;

		/// <summary>
		/// Represents the webservice-part of the URL, under which the <see cref="Token"/> was/will be stored.
		/// </summary>
		private readonly string _webService = string.Empty;

		/// <summary>
		/// Represents the storeIdentifier, that will be added when an actual <see cref="Token"/> is stored.
		/// </summary>
		private readonly string _storeIdentifier = string.Empty;


        /// <summary>
        /// Represents the RegistryKey underwhich this TokenStore has created a subkey to store <see cref="Token"/> in (via SetValue).
        /// </summary>
        private RegistryKey _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys;

        /// <summary>
        /// Cunstructor for the TokenStore.
        /// Creates all neccessary Registry-Keys for the store.
        /// </summary>
        /// <param name="username">LoginName of the User, under which the <see cref="Token"/> was/will be stored.</param>
        /// <param name="webService">Webservice-part of the URL, under which the <see cref="Token"/> was/will be stored.</param>
        public TokenStore(string username, string webService)
        {
            //store parameters in properties
            _username = username;
            _webService = webService;
            // An empty identifier makes the key depend on username and webservice alone.
            _storeIdentifier = string.Empty;

            //try to create store or open it if exist
            using (RegistryKey tokenStore = GetCurrentUsersTokenStore())
                _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys = 
                    tokenStore.CreateSubKey(GetTokenStoreKeyName());
        }

        /// <summary>
        /// Constructor for the TokenStore.
        /// Creates all neccessary Registry-Keys for the store.
        /// </summary>
        /// <param name="username">LoginName of the User, under which the <see cref="Token"/> was/will be stored.</param>
        /// <param name="webService">Webservice-part of the URL, under which the <see cref="Token"/> was/will be stored.</param>
        /// <param name="storeIdentifier">Parameter to specify a more detailed store, than using a user and a webservice does.</param>
        public TokenStore(string username, string webService, string storeIdentifier)
        {
            //store parameters in properties
            _username = username;
            _webService = webService;
            // The key sits under the current user's hive, and its name is a hash of the lowercased
            // username, webservice and identifier. Values that differ only in case share one
            // store.
            _storeIdentifier = storeIdentifier;

            //try to create store or open it if exist
            using (RegistryKey tokenStore = GetCurrentUsersTokenStore())
                _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys = 
                    tokenStore.CreateSubKey(GetTokenStoreKeyName());
        }

        /// <summary>
        /// Cleanup of Tokens in the Store. Removes all Tokens with an ExpireTime earlier
        /// than the current DateTime of the computer, or all Tokens if bDeleteExpiredOnly is false.
        /// </summary>
        public void CleanUp(bool bDeleteExpiredOnly)
        {
            //Get all Store Tokens
            Token[] sTokens = this.GetAllTokens();

            //Check timestamp of each Token
            for (int i = 0; i < sTokens.Length; i++)
            {
                // Tokens are deleted by the type stored inside their own data, not by the registry
                // value name they were read from.
                Token sToken = sTokens[i];
                
                //If timestamp is earlier than current time, remove the Token.
                if (bDeleteExpiredOnly == false || sToken.Expires < DateTime.Now)
                {
                    DeleteToken(sToken.TokenType);
                }
            }
        }

        /// <summary>
        /// Retrieves an array of all Tokens in the current working context; means the TokenStore with ServiceURL and UserName that was opened.
        /// </summary>
        /// <returns>An array of all stored Tokens corresponding to the current Registry Tree. If no Tokens exists, an array with 0 elements is returned.</returns>
        public Token[] GetAllTokens()
        {
            //create List, that can add new items dynamically
            ArrayList sTokens = new ArrayList();

            //add DeviceToken if exists
            Token sDeviceToken = GetToken(TokenType.SMSEveryDay);
            // Only these four types are looked up, and the result always keeps this order, without
            // the missing ones.
            if (sDeviceToken != null)
                sTokens.Add(sDeviceToken);
            //add StaySignedInToken if exists
            Token sStaySignedInToken = GetToken(TokenType.SMSEverySession);
            if (sStaySignedInToken != null)
                sTokens.Add(sStaySignedInToken);
            //add PasswordChangeToken if exists
            Token sPasswordChangeToken = GetToken(TokenType.SMSEveryWeek);
            if (sPasswordChangeToken != null)
                sTokens.Add(sPasswordChangeToken);
            //add SingleUseToken if exists
            Token sSingleUseToken = GetToken(TokenType.Certificate);
            if (sSingleUseToken != null)
                sTokens.Add(sSingleUseToken);

            //copy List to Array
            Token[] sTokenArray = new Token[sTokens.Count];
            sTokens.CopyTo(sTokenArray);

            //return the Array
            return sTokenArray;

        }

        /// <summary>
        /// Retrieves an array of GUIDs of all existing Tokens.
        /// </summary>
        /// <returns>An array of all GUIDs of the Tokens.</returns>
        public string[] GetAllTokenGUIDs()
        {
            string[] sGUIDArray;

            //get all Tokens
            Token[] TokenArray = GetAllTokens();
            sGUIDArray = new string[TokenArray.Length];

            //Create an array of the guids.
            int n = 0;
            foreach (Token sToken in TokenArray)
            {
                sGUIDArray[n] = sToken.Guid;
                n++;
            }

            return sGUIDArray;
        }

        public void DeleteToken(TokenType tokenType)
        {
            // Passing false makes deleting a value that does not exist a no-op instead of an
            // error.
            _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys.DeleteValue(((int) tokenType).ToString(), false);
        }

        /// <summary>
        /// Stores a token in the registry.
        /// </summary>
        /// <param name="token">The token which shall be stored.</param>
        public void StoreToken(Token token)
        {
            //convert Token to ByteArray and store in Registry
            byte[] tokenByteArray = ConvertTokenToByteArray(token);
            
            //Create and open a registry key to store in subkey of this->_currentUsersTokenStore
            _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys.Close();
            // The old handle is closed before a fresh writable one replaces it, so only one handle
            // stays open.
            using (RegistryKey tokenStore = GetCurrentUsersTokenStore())
                _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys = tokenStore.CreateSubKey(GetTokenStoreKeyName());

            //store byteArray into registry
            _currentUsersTokenStoreWithUserAndWebServiceAsSubkeys.SetValue(((int) token.TokenType).ToString(), tokenByteArray);
        }

        /// <summary>
        /// Retrieves a token from the TokenStore.
        /// </summary>
        /// <param name="tokenType">The type of the token has implications on the validity. See the available options for more information.</param>
        /// <returns></returns>
        public Token GetToken(TokenType tokenType)
        {
            byte[] tokenByteArray;

            // Only the bits in MaskForSMS pick the registry value to read. Any other bits of the
            // type are dropped before the lookup and before a delete.
            tokenType &= TokenType.MaskForSMS;

            //read registry
            tokenByteArray = (byte[])_currentUsersTokenStoreWithUserAndWebServiceAsSubkeys.GetValue(((int)tokenType).ToString(), null);

            // A missing value is not an error. The caller gets null.
            if (tokenByteArray == null)
            {
                //if token not in registry, return null (TokenStore will call logon-handler and logon will create a new Token)
                return null;
            }

            //return the token (otherwise it will return null)
            try
            {
                return ConvertByteArrayToToken(tokenByteArray);
            }
            catch //token cannot be read properly, so remove it to avoid throwing exceptions over and over again
            {
                // Any read or parse failure deletes the entry, so a damaged value fails only once
                // and then reads as missing.
                DeleteToken(tokenType);
                return null;
            }
        }

        /// <summary>
        /// Converts a Token in a ByteArray. So it can be stored in the registry easier.
        /// </summary>
        /// <param name="token">Token, which is to be stored.</param>
        /// <returns>byte[] representation of the Token.</returns>
        private byte[] ConvertTokenToByteArray(Token token)
        {
            //build string which represents the Token object data
            //String structure is _valueSeparator_Ticks_valueSeparator_GUID_valueSeparator_TokenType_valueSeparator_
            string val = _valueSeparator + token.Expires.Ticks + _valueSeparator + token.Guid.ToLower() + _valueSeparator + ((int) token.TokenType) + _valueSeparator;

            //use an ASCII encoder to get a byte array
            Byte[] singleByteArray = Encoding.ASCII.GetBytes(val);	

            //go through the array and shift each byte according to its position
            Byte[] doubleByteArray = new Byte[singleByteArray.Length];
            int i = 0;
            foreach(byte b in singleByteArray)
            {
                // Each byte is raised by twice its index: index 0 stays, index 5 gets +10. Sums
                // above 255 wrap in an unchecked context, and the subtraction when reading wraps
                // them back.
                doubleByteArray[i] = (Byte) (b + i*2);
                i++;
            }

            return doubleByteArray;
        }

        /// <summary>
        /// Converts a byteArray into a Token-Object.
        /// </summary>
        /// <param name="byteArray">byte[] which should be converted.</param>
        /// <returns></returns>
        private Token ConvertByteArrayToToken(byte[] byteArray)
        {
            ASCIIEncoding asciiEnc = new ASCIIEncoding();

            //Shift all bytes in array back, so that it represents real string-Bytes
            int i = 0;
            byte[] singleByteArray = new byte[byteArray.Length];
            foreach(byte b in byteArray)
            {
                // This reverses the write shift: the byte at index 5 is lowered by 10.
                singleByteArray[i] = (Byte) (b - i*2);
                i++;
            }

            //build string from byte array
            string tokenStr = asciiEnc.GetString(singleByteArray);

            //Find indices for seperating the values of the token
            int length = _valueSeparator.Length;
            int index = length;
            // For "---123---abc---2---": ticks are read from index 3 up to the next separator
            // ("123"). Then the guid "abc" starts at 9 and the type "2" starts at 15. Bad data
            // makes Substring or Convert throw.
            long ticks = Convert.ToInt64(tokenStr.Substring(index, tokenStr.IndexOf(_valueSeparator, index) - index));
            // This equals the separator's position plus its length, so parsing continues just past
            // it.
            index = index + tokenStr.IndexOf(_valueSeparator, index) - index + length;
            string guid = tokenStr.Substring(index, tokenStr.IndexOf(_valueSeparator,index) - index).ToLower();
            index = index + tokenStr.IndexOf(_valueSeparator,index) - index + length;
            int tokenType = Convert.ToInt32(tokenStr.Substring(index, tokenStr.IndexOf(_valueSeparator, index) - index));

            //create token
            return new Token 
            {
                Expires = new DateTime(ticks), 
                Guid = guid, 
                TokenType = (TokenType) tokenType
            };
        }

        public class Token
        {
            private DateTime expirationDate;

            public DateTime Expires 
            {
              get { return expirationDate; }
              set { expirationDate = value; }
            }

            private string tokenGuid;

            public string Guid
            {
              get { return tokenGuid; }
              set { tokenGuid = value; }
            }

            private TokenType tokenType;

            public TokenType TokenType
            {
              get { return tokenType; }
              set { tokenType = value; }
            }
        }

        public class TokenComparer : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                return Compare((TokenType)x, (TokenType)y);
            }

            public static int Compare(TokenType a, TokenType b)
            {
                // Session sorts before Day, and Day sorts before Week. A type outside these three
                // on the left compares equal to anything.
                if (a == TokenType.SMSEverySession)
                {
                    if (b != TokenType.SMSEverySession)
                    {
                        return -1;
                    }
                    return 0;
                }
                if (a == TokenType.SMSEveryDay)
                {
                    if (b == TokenType.SMSEveryDay)
                    {
                        return 0;
                    }
                    if (b != TokenType.SMSEverySession)
                    {
                        return -1;
                    }
                    return 1;
                }
                if (a != TokenType.SMSEveryWeek)
                {
                    return 0;
                }
                if (b == TokenType.SMSEveryWeek)
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// Returns the RegistryKey which is supposed to be the TokenStore.
        /// </summary>
        /// <returns></returns>
        private RegistryKey GetCurrentUsersTokenStore()
        {
            // Opens the key, or creates it if it is missing. Every call returns a new handle that
            // the caller must dispose.
            return Registry.CurrentUser.CreateSubKey("SOFTWARE\\Evdavex\\Common\\TokenStore");
        }

        /// <summary>
        /// Builds the name of the subkey inside the TokenStore for the current user, webservice and storeIdentifier.
        /// </summary>
        /// <returns>TokenStoreKeyName inside the TokenStore in the Registry</returns>
        private string GetTokenStoreKeyName()
        {
            return HashName((_username + _webService + _storeIdentifier).ToLower());
        }

        /// <summary>
        /// Hashes a String into a MD5Hash
        /// </summary>
        /// <param name="strData"></param>
        /// <returns>Hash as String</returns>
        private static String HashName(String strData)
        {
            ASCIIEncoding asciiEnc = new ASCIIEncoding();
            Byte[] bytData = asciiEnc.GetBytes(strData);
            MD5 md5 = new MD5CryptoServiceProvider();
            Byte[] hash = md5.ComputeHash(bytData);

            // A 16-byte MD5 hash always gives a 24-character Base64 key name.
            return Convert.ToBase64String(hash);
        }
	}
}
