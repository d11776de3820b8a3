namespace SendTo
{
    /// <summary>
    /// Base class for calculating CRC32 values.
    /// </summary>
    public abstract class CRC32Base : System.Security.Cryptography.HashAlgorithm
    {
        /// <summary>
        /// The highest bit of a 32-bit value
        /// </summary>
        protected const uint _topBit = 0x80000000;

        /// <summary>
        /// All 32 bits set, used as the initial value and the final inversion of the CRC
        /// </summary>
        protected const uint _allOnes = 0xffffffff;

        /// <summary>
        /// The lookup table used for the calculation
        /// </summary>
        protected uint[] _crc32Table;

        /// <summary>
        /// The current CRC value
        /// </summary>
        protected uint _crc;

        /// <summary>
        /// The default CRC-32 polynomial
        /// </summary>
        public static uint DefaultPolynomial
        {
            get
            {
                return 0x04c11db7;
            }
        }

        /// <summary>
        /// Sets the hash size to 32 bits
        /// </summary>
        protected CRC32Base()
        {
            // HashSize reports 32 bits, matching the 4 bytes returned by HashFinal.
            HashSizeValue = 32;
        }

        /// <summary>
        /// Resets the current CRC value
        /// </summary>
        public override void Initialize()
        {
            // The register starts with all bits set and HashFinal inverts it, so empty input
            // hashes to four zero bytes.
            _crc = _allOnes;
        }

        /// <summary>
        /// Adds the given bytes to the current CRC value
        /// </summary>
        /// <param name="aBuffer">The data</param>
        /// <param name="iOffset">The offset of the first byte</param>
        /// <param name="iCount">The number of bytes</param>
        protected override void HashCore(System.Byte[] aBuffer, int iOffset, int iCount)
        {
            // The low byte of the register XOR the input byte picks the table entry, then the
            // register moves right by 8. The index is always 0..255 because both operands are
            // below 256.
            for (var i = iOffset; i < iOffset + iCount; i++)
            {
                var iIndex = (_crc & 255u) ^ aBuffer[i];
                _crc >>= 8;
                _crc ^= _crc32Table[iIndex];
            }
        }

        /// <summary>
        /// Returns the final CRC value
        /// </summary>
        /// <returns>The CRC as four bytes, most significant first</returns>
        protected override byte[] HashFinal()
        {
            // Most significant byte first, e.g. a CRC of 0x12345678 gives 12 34 56 78.
            var aHash = new System.Byte[4];
            var iCRC = _crc ^ _allOnes;

            aHash[0] = (System.Byte)(iCRC >> 24 & 255);
            aHash[1] = (System.Byte)(iCRC >> 16 & 255);
            aHash[2] = (System.Byte)(iCRC >> 8 & 255);
            aHash[3] = (System.Byte)(iCRC & 255);

            return aHash;
        }

        /// <summary>
        /// Computes the CRC of the given stream
        /// </summary>
        /// <param name="oInputStream">The stream to read</param>
        /// <returns>The CRC</returns>
        public byte[] ComputeHash(System.IO.Stream oInputStream)
        {
            var aBuffer = new byte[4096];
            int iRead;

            // Reads 4096-byte blocks until Read returns 0. The stream is neither rewound nor
            // closed.
            while ((iRead = oInputStream.Read(aBuffer, 0, aBuffer.Length)) > 0)
            {
                HashCore(aBuffer, 0, iRead);
            }

            var aHash = HashFinal();
            // Resetting lets the instance hash again; without it, the next input would continue
            // from this CRC.
            Initialize();
            return aHash;
        }

        /// <summary>
        /// Computes the CRC of the given buffer
        /// </summary>
        /// <param name="aBuffer">The data</param>
        /// <returns>The CRC</returns>
        public byte[] ComputeHash(byte[] aBuffer)
        {
            return ComputeHash(aBuffer, 0, aBuffer.Length);
        }

        /// <summary>
        /// Computes the CRC of a part of the given buffer
        /// </summary>
        /// <param name="aBuffer">The data</param>
        /// <param name="iOffset">The offset of the first byte</param>
        /// <param name="iCount">The number of bytes</param>
        /// <returns>The CRC</returns>
        public byte[] ComputeHash(byte[] aBuffer, int iOffset, int iCount)
        {
            // Starts from the current register, which is all ones after construction or after a
            // previous ComputeHash.
            HashCore(aBuffer, iOffset, iCount);
            var aHash = HashFinal();
            Initialize();
            return aHash;
        }
    }
}
