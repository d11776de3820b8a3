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
            HashSizeValue = 32;
        }

        /// <summary>
        /// Resets the current CRC value
        /// </summary>
        public override void Initialize()
        {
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

            while ((iRead = ReadStream(oInputStream, aBuffer, 0, aBuffer.Length)) > 0)
            {
                HashBlock(this, aBuffer, 0, iRead);
            }

            var aHash = (byte[])FinalizeHash(this);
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
            HashBlock(this, aBuffer, iOffset, iCount);
            var aHash = (byte[])FinalizeHash(this);
            Initialize();
            return aHash;
        }

        /// <summary>
        /// Adds the given bytes to the CRC of the given algorithm
        /// </summary>
        /// <param name="oAlgorithm">The object on which to call the method</param>
        /// <param name="aBuffer">The data</param>
        /// <param name="iOffset">The offset of the first byte</param>
        /// <param name="iCount">The number of bytes</param>
        internal static void HashBlock(object oAlgorithm, object aBuffer, int iOffset, int iCount)
        {
            ((CRC32Base)oAlgorithm).HashCore((byte[])aBuffer, iOffset, iCount);
        }

        /// <summary>
        /// Reads from the given stream into the buffer
        /// </summary>
        /// <param name="oStream">The stream to read</param>
        /// <param name="aBuffer">The buffer to fill</param>
        /// <param name="iOffset">The offset in the buffer</param>
        /// <param name="iCount">The maximum number of bytes</param>
        /// <returns>The number of bytes read</returns>
        internal static int ReadStream(object oStream, object aBuffer, int iOffset, int iCount)
        {
            return ((System.IO.Stream) oStream).Read((byte[])aBuffer, iOffset, iCount);
        }

        /// <summary>
        /// Returns the final hash of the given algorithm.
        /// </summary>
        /// <param name="oAlgorithm">The Hash Algorithm that is used</param>
        /// <returns>A byte array representing the final hash</returns>
        internal static object FinalizeHash(object oAlgorithm)
        {
            return ((CRC32Base) oAlgorithm).HashFinal();
        }
    }
}
