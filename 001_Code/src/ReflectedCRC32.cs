namespace SendTo
{
    /// <summary>
    /// Summary description for ReflectedCRC32.
    /// </summary>
    public class ReflectedCRC32 : CRC32Base
    {
        /// <summary>
        /// Tables are shared per polynomial across instances. The synchronized wrapper lets several
        /// threads store tables. Two threads may build the same table, and either copy is equal.
        /// </summary>
        private static System.Collections.Hashtable _tableCache = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

        /// <summary>
        /// Construct a CRC-32 hash algorithm using the default polynomial
        /// </summary>
        public ReflectedCRC32() : this(DefaultPolynomial)
        {
        }

        /// <summary>
        /// Construct a CRC-32 hash algorithm
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        public ReflectedCRC32(uint iPolynomial) : this(iPolynomial, true)
        {
        }

        /// <summary>
        /// Construct a CRC-32 hash algorithm
        /// </summary>
        /// <param name="iPolynomial">The polynomial to use</param>
        /// <param name="bCacheTable">Whether to keep the table for other instances</param>
        public ReflectedCRC32(uint iPolynomial, bool bCacheTable)
        {
            // A cached table is reused even when bCacheTable is false. The flag only controls
            // storing a new one.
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
        protected static uint[] BuildCRC32Table(uint iPolynomial)
        {
            var aCRC32Table = new uint[256];

            for (var iIndex = 0u; iIndex < aCRC32Table.Length; iIndex++)
            {
                // The index is reflected into the top byte, shifted MSB-first eight times, then
                // reflected back. For example, index 1 gives Reflect(1, 8) = 0x80, shifted to
                // 0x80000000.
                var iCRC = Reflect(iIndex, 8) << 24;

                for (var n = 8; n > 0; n--)
                {
                    if ((iCRC & _topBit) == 0u)
                    {
                        iCRC <<= 1;
                    }
                    else
                    {
                        // Shift binds tighter than XOR, so this is (iCRC << 1) ^ iPolynomial.
                        iCRC = iCRC << 1 ^ iPolynomial;
                    }
                }

                aCRC32Table[iIndex] = Reflect(iCRC, 32);
            }

            return aCRC32Table;
        }

        /// <summary>
        /// Reflects the input value over a defined range
        /// </summary>
        /// <param name="iValue">The input value</param>
        /// <param name="iBits">The range</param>
        /// <returns>The reflected value</returns>
        private static uint Reflect(uint iValue, int iBits)
        {
            var iSource = iValue;

            // Reverse the bit order
            for (var i = 0; i < iBits; i++)
            {
                if ((iSource & 1u) == 0u)
                {
                    // Subtraction binds tighter than shift, so this is 1u << (iBits - 1 - i).
                    // Example: Reflect(0b0001, 4) = 0b1000. Bits at or above iBits stay as they
                    // were.
                    iValue &= ~(1u << iBits - 1 - i);
                }
                else
                {
                    iValue |= 1u << iBits - 1 - i;
                }

                iSource >>= 1;
            }

            return iValue;
        }
    }
}
