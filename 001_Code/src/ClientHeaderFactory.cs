/*
 * Builds the session header for service calls. When client identity is enabled, the base64 session
 * key is split into a 16-byte GUID and a remainder. A timestamp plus that remainder is then
 * RSA-encrypted with a public key loaded from an embedded XML resource, and the GUID plus the
 * ciphertext is re-encoded as the header value. EncryptIdentity uses the same parsing and
 * encryption to produce a blob holding the GUID, application name, version, hardware key, OS and a
 * caller-given timestamp. The static constructor sets the container parameters and key XML that
 * Encrypt reads.
 */
#pragma warning disable 1591

namespace SendTo
{
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BrainloopClientLibrary.Extensions;


internal class ClientHeaderFactory : SessionHeaderFactory
{

#region Static Fields
private static string _modulus;
private static CspParameters _cspParameters;

/// <summary>
/// The key container name combines application name and version, so each application version gets
/// its own machine-store container.
/// </summary>
static ClientHeaderFactory()
{
    _cspParameters = new CspParameters()
    {
        Flags = CspProviderFlags.UseMachineKeyStore,
        KeyContainerName = string.Format("API-{0}-v{1}", Program._applicationName, Program._applicationVersion)
    };
    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SendTo.Resources.api_public_Evdavex-SendTo.xml"))
    using (var reader = new StreamReader(stream))
    {
        _modulus = reader.ReadToEnd();
    }
}

#endregion


#region Properties
public bool EnableClientIdentity { get; set; }

#endregion


#region Methods

public override MessageHeader CreateHeader(string sSessionKey)
{
    if (!EnableClientIdentity)
    {
        return base.CreateHeader(sSessionKey);
    }

    Guid guidKey;
    byte[] abIV;
    ParseSessionKey(sSessionKey, out guidKey, out abIV);

    byte[] abEncryptedIdentity = null;
    int iDataLength;
    using (var ms = new MemoryStream())
    using (var wr = new BinaryWriter(ms))
    {
        // ToBinary packs the local time and its Kind into 8 bytes, so the payload is 8 plus (key
        // length minus 16) bytes; a 48-byte key gives 8 + 32 = 40 bytes.
        wr.Write(DateTime.Now.ToBinary()); // Yield a TimeStamp
        wr.Write(abIV);                                       // Add padding bytes
        iDataLength = (int)ms.Length;

        // GetBuffer can return more bytes than were written, so only iDataLength bytes are passed
        // on and copied by Encrypt.
        abEncryptedIdentity = Encrypt(ms.GetBuffer(), iDataLength);
    }

    return new MessageHeader<string>(ConvertToSessionKey(guidKey, abEncryptedIdentity)).GetUntypedHeader(HeaderKey, HeaderNamespace);
}

public static byte[] EncryptIdentity(string sSessionKey, string sClient, string sVersion, string sClientKey, string sOS, long lTimestamp)
{
    if (string.IsNullOrEmpty(sSessionKey))
    {
        throw new ArgumentNullException("sSessionKey");
    }

    Guid guidKey;
    byte[] abIV;
    ParseSessionKey(sSessionKey, out guidKey, out abIV);

    byte[] result;
    using (var ms = new MemoryStream())
    using (var wr = new BinaryWriter(ms, System.Text.Encoding.UTF8))
    {
        wr.Write(guidKey.ToByteArray());                      // Identifier

        wr.Write(Program._applicationName);
        wr.Write(Program._applicationVersion);

        wr.Write(Program.HardwareKey);

        wr.Write(System.Environment.OSVersion.ToString());    // Platform

        wr.Write(lTimestamp);                                 // Yield a TimeStamp
        int iDataLength = (int)ms.Length;

        result = Encrypt(ms.GetBuffer(), iDataLength);
    }
    return result;
}
private static void ParseSessionKey(string sSessionKey, out Guid guidKey, out byte[] abIV)
{
    if (string.IsNullOrEmpty(sSessionKey))
    {
        throw new ArgumentNullException("sSessionKey");
    }

    var iBytes = new List<byte>();

    iBytes.AddRange(Convert.FromBase64String(sSessionKey));

    // Forty-eight bytes covers the 16 GUID bytes plus at least 32 remainder bytes; a 64-byte key
    // leaves a 48-byte remainder.
    if (iBytes.Count < 48)
    {
        throw new ArgumentException("Session Key is not complete", "sSessionKey");
    }

    abIV = new byte[16];

    iBytes.CopyTo(0, abIV, 0, abIV.Length);

    // The first 16 bytes become the GUID, then abIV is reallocated to hold everything after them.
    guidKey = new Guid(abIV);
    abIV = new byte[iBytes.Count - abIV.Length];
    iBytes.CopyTo(16, abIV, 0, abIV.Length);
}

private static string ConvertToSessionKey(Guid guidKey, byte[] abIV)
{
    int iDataLength;
    using (var ms = new MemoryStream())
    using (var wr = new BinaryWriter(ms, System.Text.Encoding.UTF8))
    {
        wr.Write(guidKey.ToByteArray());                      // Identifier

        wr.Write(abIV);                                       // Add data
        iDataLength = (int)ms.Length;

        // The result is the 16 GUID bytes followed by the data, the same layout ParseSessionKey
        // reads.
        return Convert.ToBase64String(ms.GetBuffer(), 0, iDataLength);
    }
}

internal static byte[] Encrypt(byte[] aData, int iLength)
{
    byte[] aEncryptedData;

    using (var oRSACryptoServiceProvider = new RSACryptoServiceProvider(_cspParameters))
    {
        // Keeps the imported public key from being stored in the named machine container when the
        // provider is disposed.
        oRSACryptoServiceProvider.PersistKeyInCsp = false;
        aEncryptedData = new byte[iLength];

        oRSACryptoServiceProvider.FromXmlString(_modulus);
        Array.Copy(aData, aEncryptedData, iLength);
        // False selects PKCS#1 v1.5 padding, so the input must be at least 11 bytes shorter than
        // the key modulus.
        return oRSACryptoServiceProvider.Encrypt(aEncryptedData, false);
    }
}
#endregion 

}
}

#pragma warning restore 1591
