namespace SendTo
{
    /// <summary>
    /// Summary description for CRC32.
    /// </summary>
    public sealed partial class CRC32 : CRC32Base
    {
        private static readonly System.Collections.Hashtable _tableCache = (System.Collections.Hashtable)SynchronizeTable(new System.Collections.Hashtable());

        /// <summary>
        /// Construct a CRC-32 hash algorithm
        /// </summary>
        public CRC32() : this(DefaultPolynomial)
        {
        }

        /// <summary>
        /// Construct a CRC-32 hash algorithm
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        public CRC32(uint iPolynomial) : this(iPolynomial, true)
        {
        }

        /// <summary>
        /// Construct a CRC-32 hash algorithm
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        /// <param name="bCacheTable">Whether to keep the table for other instances</param>
        public CRC32(uint iPolynomial, bool bCacheTable)
        {
            _crc32Table = (uint[])GetTableEntry(_tableCache, iPolynomial);
            if (_crc32Table == null)
            {
                _crc32Table = (uint[])CreateTable(iPolynomial);
                if (bCacheTable)
                {
                    SetTableEntry(_tableCache, iPolynomial, _crc32Table);
                }
            }

            InitializeHash(this);
        }

        /// <summary>
        /// Builds a crc32 table given a polynomial
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        /// <returns>A crc32 table filled with hash results</returns>
        private static uint[] BuildCRC32Table(uint iPolynomial)
        {
            var aTable = new uint[256];

            for (var i = 0u; i < 256u; i++)
            {
                // Calculate the polynomial of the current interval
                var iCRC = i;

                for (var n = 8; n > 0; n--)
                {
                    if ((iCRC & 1u) == 1u)
                    {
                        iCRC = iCRC >> 1 ^ iPolynomial;
                    }
                    else
                    {
                        iCRC >>= 1;
                    }
                }

                aTable[i] = iCRC;
            }

            return aTable;
        }

        /// <summary>
        /// Reads the specified element from the given context
        /// </summary>
        /// <param name="oTable">The collection</param>
        /// <param name="oKey">The key</param>
        /// <returns>An object with the stored value from the collection</returns>
        internal static object GetTableEntry(object oTable, object oKey)
        {
            return ((System.Collections.Hashtable)oTable)[oKey];
        }

        /// <summary>
        /// Builds the crc32 table for the given polynomial
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        /// <returns>The crc32 table</returns>
        internal static object CreateTable(uint iPolynomial)
        {
            return BuildCRC32Table(iPolynomial);
        }

        /// <summary>
        /// Method that takes an element and sets it to the given value to the given context
        /// </summary>
        /// <param name="oTable">The collection</param>
        /// <param name="oKey">The key</param>
        /// <param name="oValue">The object to store in teh collection</param>
        internal static void SetTableEntry(object oTable, object oKey, object oValue)
        {
            ((System.Collections.Hashtable)oTable)[oKey] = oValue;
        }

        /// <summary>
        /// Initializes the input HashAlgorithm instance
        /// </summary>
        /// <param name="oAlgorithm">The input HashAlgorithm instance</param>
        internal static void InitializeHash(object oAlgorithm)
        {
            ((System.Security.Cryptography.HashAlgorithm)oAlgorithm).Initialize();
        }

        /// <summary>
        /// Returns a synchronized wrapper of the given Hashtable
        /// </summary>
        /// <param name="oTable">The Hashtable to wrap</param>
        /// <returns>The synchronized Hashtable</returns>
        internal static object SynchronizeTable(object oTable)
        {
            return System.Collections.Hashtable.Synchronized((System.Collections.Hashtable) oTable);
        }
    }
}
