namespace SendTo
{
    /// <summary>
    /// Summary description for CRC32.
    /// </summary>
    public sealed class CRC32 : CRC32Base
    {
        /// <summary>
        /// Tables are shared across instances, one per polynomial. Two threads may build the same
        /// table at once; the later write wins with equal content.
        /// </summary>
        private static readonly System.Collections.Hashtable _tableCache = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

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
            // A cached table is reused even when bCacheTable is false; that flag only decides
            // whether a newly built table is stored.
            _crc32Table = (uint[])_tableCache[iPolynomial];
            if (_crc32Table == null)
            {
                _crc32Table = BuildCRC32Table(iPolynomial);
                if (bCacheTable)
                {
                    _tableCache[iPolynomial] = _crc32Table;
                }
            }

            Initialize();
        }

        /// <summary>
        /// Builds a crc32 table given a polynomial
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        /// <returns>A crc32 table filled with hash results</returns>
        private static uint[] BuildCRC32Table(uint iPolynomial)
        {
            var aTable = new uint[256];

            // Each entry is the register value after shifting one byte value through eight steps,
            // lowest bit first. Entry 0 is always 0.
            for (var i = 0u; i < 256u; i++)
            {
                // Calculate the polynomial of the current interval
                var iCRC = i;

                for (var n = 8; n > 0; n--)
                {
                    // When the bit shifted out is 1, the polynomial is XORed in after the shift.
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
    }
}
