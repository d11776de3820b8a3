namespace SendTo
{
    /// <summary>
    /// Utility class which creates a document fingerprint from the CRC checksums of the document content.
    /// </summary>
    public static class DocumentFingerprint
    {
        /// <summary>
        /// Weights cycle by byte position: byte 0 gets 7, byte 1 gets 3, byte 2 gets 1, byte 3 gets
        /// 7 again, and so on.
        /// </summary>
        private static readonly int[] _weights;

        /// <summary>
        /// Sets the weights of the check sum
        /// </summary>
        static DocumentFingerprint()
        {
            _weights = new[] { 7, 3, 1 };
        }

        /// <summary>
        /// Create the document fingerprint given the information
        /// </summary>
        /// <param name="oFileInfo">The file from which to create the document fingerprint</param>
        /// <param name="aCRC">A byte array containing the checksum</param>
        /// <param name="aReflectedCRC">A byte array containing the reflected checksum</param>
        public static void Create(System.IO.FileInfo oFileInfo, out byte[] aCRC, out byte[] aReflectedCRC)
        {
            // Opened read-only with FileShare.Read, so opening fails if another process holds the
            // file open for writing.
            using (var oFileStream = System.IO.File.Open(oFileInfo.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                if (!oFileStream.CanRead)
                {
                    throw new SendTo.Code.Exceptions.ArgumentException("Cannot read from the input stream!");
                }

                System.Security.Cryptography.HashAlgorithm aHashAlgorithm = new SendTo.CRC32();

                if (oFileStream.Position > 0L)
                {
                    oFileStream.Seek(0L, System.IO.SeekOrigin.Begin);
                }

                // Create Document CRC
                aCRC = aHashAlgorithm.ComputeHash(oFileStream);

                // The first hash reads the stream to its end. Without this rewind, the reflected
                // CRC would be computed over no data.
                oFileStream.Seek(0L, System.IO.SeekOrigin.Begin);

                aHashAlgorithm = new SendTo.ReflectedCRC32();

                // Create Reflected Version of the Document CRC
                aReflectedCRC = aHashAlgorithm.ComputeHash(oFileStream);
            }
        }

        /// <summary>
        /// Given an Array of Bytes and a Bool calculates the final CheckSum of the overall bytes.
        /// </summary>
        /// <param name="aBytes">A byte array containing the checksum</param>
        /// <param name="bReflected">The state for which indicates whether the CheckSum is reflected or not</param>
        /// <returns>A byte representing the final CheckSum</returns>
        public static byte CalculateCheckSum(byte[] aBytes, bool bReflected)
        {
            // Null and empty input both yield 0, the same value a sum that divides evenly would
            // give.
            if (aBytes == null)
            {
                return 0;
            }

            if (aBytes.Length == 0)
            {
                return 0;
            }

            var lCheckSum = 0L;
            var iWeight = 0;

            for (var iByte = 0; iByte < aBytes.Length; iByte++)
            {
                // Example: bytes 12 34 AB CD (hex) give 18*7 + 52*3 + 171*1 + 205*7 = 1888.
                lCheckSum += aBytes[iByte] * _weights[iWeight++];

                if (iWeight >= _weights.Length)
                {
                    iWeight = 0;
                }
            }

            // 1888 % 100 = 88 and 1888 % 255 = 103, so the result is 0..99 for plain or 0..254 for
            // reflected, and it always fits a byte.
            return (byte)(lCheckSum % (bReflected ? 255 : 100));
        }

        /// <summary>
        /// Given an Array of Bytes returns an hexadecimal string in a more user friendly presentation,
        /// followed by the CheckSum of the bytes
        /// </summary>
        /// <param name="aCRC">A byte array containing the checksum</param>
        /// <param name="bReflected">The state for which indicates whether the CheckSum is reflected or not</param>
        /// <returns>A string representing the hexadecimal value of the CRC</returns>
        public static string FormatFingerprint(byte[] aCRC, bool bReflected)
        {
            if (aCRC == null)
            {
                return null;
            }

            var iCheckSum = CalculateCheckSum(aCRC, bReflected);
            var sText = string.Empty;

            for (var lIndex = 0; lIndex < aCRC.Length; lIndex++)
            {
                sText += aCRC[lIndex].ToString("x2").ToUpper();

                // A dash follows every second byte, including the last pair, so 12 34 AB CD
                // becomes "1234-ABCD-" before the checksum is appended.
                if ((lIndex + 1) % 2 == 0)
                {
                    sText += "-";
                }
            }

            // Reflected checksums get three digits and plain ones two. A 4-byte CRC gives
            // "1234-ABCD-103" (13 chars) or "1234-ABCD-88" (12 chars).
            if (bReflected)
            {
                sText += iCheckSum.ToString("000");
            }
            else
            {
                sText += iCheckSum.ToString("00");
            }

            return sText;
        }

        /// <summary>
        /// Parses a formatted document fingerprint back into its checksum bytes
        /// </summary>
        /// <param name="sFingerprint">The formatted fingerprint</param>
        /// <param name="bReflected">The reflected state</param>
        /// <returns>The checksum bytes, or null if no fingerprint is given</returns>
        internal static byte[] Create(string sFingerprint, out bool bReflected)
        {
            if (string.IsNullOrEmpty(sFingerprint))
            {
                bReflected = false;
                return null;
            }

            // A length of 13 matches only the reflected layout of a 4-byte CRC. Any other length
            // is taken as plain.
            bReflected = sFingerprint.Length == 13;

            sFingerprint = sFingerprint.Replace("-", string.Empty);

            var aCRC = new byte[4];

            // Only the first eight hex digits are read and the trailing checksum digits are
            // ignored. Fewer than eight digits makes Substring throw, and non-hex text makes
            // Convert.ToByte throw a FormatException.
            for (var iLoop = 0; iLoop < aCRC.Length; iLoop++)
            {
                aCRC[iLoop] = System.Convert.ToByte(sFingerprint.Substring(iLoop * 2, 2), 16);
            }

            return aCRC;
        }
    }
}
