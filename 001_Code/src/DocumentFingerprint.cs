namespace SendTo
{
    /// <summary>
    /// Utility class which creates a document fingerprint from the CRC checksums of the document content.
    /// </summary>
    public static partial class DocumentFingerprint
    {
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
            using (var oFileStream = (System.IO.FileStream) OpenFile(oFileInfo.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                if (!oFileStream.CanRead)
                {
                    throw new SendTo.Code.Exceptions.ArgumentException("Cannot read from the input stream!");
                }

                System.Security.Cryptography.HashAlgorithm aHashAlgorithm = new SendTo.CRC32();

                if (GetPosition(oFileStream) > 0L)
                {
                    Seek(oFileStream, 0L, System.IO.SeekOrigin.Begin);
                }

                // Create Document CRC
                aCRC = (byte[])ComputeStreamHash(aHashAlgorithm, oFileStream);

                oFileStream.Seek(0L, System.IO.SeekOrigin.Begin);

                aHashAlgorithm = new SendTo.ReflectedCRC32();

                // Create Reflected Version of the Document CRC
                aReflectedCRC = (byte[])ComputeStreamHash(aHashAlgorithm, oFileStream);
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
                lCheckSum += aBytes[iByte] * _weights[iWeight++];

                if (iWeight >= _weights.Length)
                {
                    iWeight = 0;
                }
            }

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
                sText = (string)Concat(sText, ToUpper(aCRC[lIndex].ToString("x2")));

                if ((lIndex + 1) % 2 == 0)
                {
                    sText += "-";
                }
            }

            if (bReflected)
            {
                sText = (string)Concat(sText, iCheckSum.ToString("000"));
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
            if (IsNullOrEmpty(sFingerprint))
            {
                bReflected = false;
                return null;
            }

            bReflected = GetLength(sFingerprint) == 13;

            sFingerprint = (string) Replace(sFingerprint, "-", string.Empty);

            var aCRC = new byte[4];

            for (var iLoop = 0; iLoop < aCRC.Length; iLoop++)
            {
                aCRC[iLoop] = ToByte(sFingerprint.Substring(iLoop * 2, 2), 16);
            }

            return aCRC;
        }

        /// <summary>
        /// Calls the Open method of the file class with the given arguments
        /// </summary>
        /// <param name="sPath">The file to open</param>
        /// <param name="eMode">The file mode</param>
        /// <param name="eAccess">The access</param>
        /// <param name="eShare">The sharing options</param>
        /// <returns>The resulting stream</returns>
        internal static object OpenFile(object sPath, System.IO.FileMode eMode, System.IO.FileAccess eAccess, System.IO.FileShare eShare)
        {
            return System.IO.File.Open((string) sPath, eMode, eAccess, eShare);
        }

        /// <summary>
        /// Returns the position of the given stream
        /// </summary>
        /// <param name="oStream">The stream</param>
        /// <returns>The current position</returns>
        internal static long GetPosition(object oStream)
        {
            return ((System.IO.Stream) oStream).Position;
        }

        /// <summary>
        /// Sets the position of the given stream
        /// </summary>
        /// <param name="oStream">The stream</param>
        /// <param name="lOffset">The offset</param>
        /// <param name="eOrigin">The reference point of the offset</param>
        /// <returns>The new position</returns>
        internal static long Seek(object oStream, long lOffset, System.IO.SeekOrigin eOrigin)
        {
            return ((System.IO.Stream) oStream).Seek(lOffset, eOrigin);
        }

        /// <summary>
        /// Computes the hash of the given stream with the given algorithm
        /// </summary>
        /// <param name="oAlgorithm">The hash algorithm</param>
        /// <param name="oStream">The stream</param>
        /// <returns>The hash</returns>
        internal static object ComputeStreamHash(object oAlgorithm, object oStream)
        {
            return ((System.Security.Cryptography.HashAlgorithm) oAlgorithm).ComputeHash((System.IO.Stream) oStream);
        }

        /// <summary>
        /// Converts the given string to upper case
        /// </summary>
        /// <param name="sText">The string</param>
        /// <returns>The upper case string</returns>
        internal static object ToUpper(object sText)
        {
            return ((System.String) sText).ToUpper();
        }

        /// <summary>
        /// Helper method that concatenates two string references
        /// </summary>
        /// <param name="sFirst">One string reference</param>
        /// <param name="sSecond">Another string reference</param>
        /// <returns>A string reference that is the product of the concatenation</returns>
        internal static object Concat(object sFirst, object sSecond)
        {
            return string.Concat((System.String) sFirst, (System.String) sSecond);
        }

        /// <summary>
        /// Returns the length of the given string
        /// </summary>
        /// <param name="sText">The string</param>
        /// <returns>The length of the string</returns>
        internal static int GetLength(object sText)
        {
            return ((System.String) sText).Length;
        }

        /// <summary>
        /// Indicates whether the specified System.String object is null or an System.String.Empty string.
        /// </summary>
        /// <param name="sText">The string to test.</param>
        /// <returns>true if the value parameter is null or an empty string (""); otherwise, false</returns>
        internal static bool IsNullOrEmpty(object sText)
        {
            return System.String.IsNullOrEmpty((System.String) sText);
        }

        /// <summary>
        /// Returns a new string in which all occurrences of a specified string in the current instance are replaced
        /// with another specified string.
        /// </summary>
        /// <param name="sText">The string on which the method is invoked</param>
        /// <param name="sOldValue">A string to be replaced</param>
        /// <param name="sNewValue">A string to replace all occurrences of oldValue.</param>
        /// <returns>The resulting string</returns>
        internal static object Replace(object sText, object sOldValue, object sNewValue)
        {
            return ((System.String) sText).Replace((System.String) sOldValue, (System.String) sNewValue);
        }

        /// <summary>
        /// Converts the specified string representation of a number to an equivalent System.Byte using
        /// the specified base.
        /// </summary>
        /// <param name="sValue">The string to convert</param>
        /// <param name="iBase">The base for the conversion</param>
        /// <returns>The converted byte</returns>
        internal static byte ToByte(object sValue, int iBase)
        {
            return System.Convert.ToByte((System.String) sValue, iBase);
        }

        /// <summary>
        /// Initializes an array from the given data
        /// </summary>
        /// <param name="aArray">The array to initialize with the given data</param>
        /// <param name="hField">The data</param>
        internal static void InitializeArray(object aArray, System.RuntimeFieldHandle hField)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray((System.Array)aArray, hField);
        }
    }
}
