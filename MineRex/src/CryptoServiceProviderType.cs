/*
 * Declares an internal enumeration that names the cryptography service provider and algorithm
 * classes of System.Security.Cryptography, one member per class.
 */
using System.Windows.Controls;
using System.Windows;
using System.Xml.Schema;
using System.Security;
using MineRex;
using MineRex.DataImporter;
using Microsoft.VisualBasic.FileIO;

namespace MineRex
{
    #region Cryptography Service Providers

    /// <summary>
    /// Members take the values 0 to 12 in the listed order, so AesCryptoServiceProvider is 0 and
    /// TripleDESCryptoServiceProvider is 12.
    /// </summary>
    enum CryptoServiceProviderType
    {
        AesCryptoServiceProvider,
        DESCryptoServiceProvider,
        DSACryptoServiceProvider,
        MD5CryptoServiceProvider,
        RC2CryptoServiceProvider,
        RijndaelManaged,
        RNGCryptoServiceProvider,
        RSACryptoServiceProvider,
        SHA1CryptoServiceProvider,
        SHA256CryptoServiceProvider,
        SHA384CryptoServiceProvider,
        SHA512CryptoServiceProvider,
        TripleDESCryptoServiceProvider
    }

    #endregion
}
