/*
 * Provides static AES helpers that encrypt text to bytes and decrypt it back, or encrypt a stream
 * into a file and read that file back into a new in-memory stream, plus SHA-1 hashing of bytes and
 * ASCII text. Each AES helper builds its own AesManaged from the caller's key and IV and keeps no
 * state between calls, so a decrypt call must get the same key and IV its encrypt call used. Every
 * helper closes the streams it opened, even when an exception escapes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MineRex
{
    /// <summary>
    /// The AES and hash helpers are static and need no instance of this class.
    /// </summary>
    class CLEncryption
    {

        #region SecurityHelper Wrapper

        #region Private Fields
        private String _PrivateKey;
        private String _PublicKey;
        private CryptoServiceProviderType _ProviderType;
        #endregion


        /// <summary>
        /// Returns the AES ciphertext of plainText, using the CBC mode and PKCS7 padding that
        /// AesManaged defaults to. The StreamWriter encodes the text as UTF-8 before encryption.
        /// Key must be 16, 24 or 32 bytes and IV 16 bytes, or the AesManaged setters throw.
        /// </summary>
        internal static byte[] EncryptStringToBytes_AES(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            StreamWriter streamWriter = null;
            AesManaged aesManaged = null;

            try
            {
                // Create a new AesManaged.    
                aesManaged = new AesManaged();

                // Create encryptor    
                aesManaged.Key = Key;
                aesManaged.IV = IV;

                ICryptoTransform encryptor = aesManaged.CreateEncryptor(aesManaged.Key, aesManaged.IV);
                // Create MemoryStream    

                memoryStream = new MemoryStream();

                // Create crypto stream using the CryptoStream class. This class is the key to encryption    
                // and encrypts and decrypts data from any given stream. In this case, we will pass a memory stream    
                // to encrypt    
                cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

                // Create StreamWriter and write data to a stream    
                streamWriter = new StreamWriter(cryptoStream);

                // Nothing is flushed at this point. The ciphertext, including its final padded
                // block, is complete only after the finally block closes the writer and so the
                // CryptoStream. MemoryStream.ToArray still works once the stream is closed, which
                // is why the result is read after the finally block. For example, 20 ASCII
                // characters become 20 UTF-8 bytes, and padding to the 16-byte block size gives 32
                // bytes of ciphertext.
                streamWriter.Write(plainText);
            }
            finally
            {
                // Close StreamWriter    
                if (streamWriter != null)
                    streamWriter.Close();

                // Close CryptoStream    
                if (cryptoStream != null)
                    cryptoStream.Close();

                // Close MemoryStream    
                if (memoryStream != null)
                    memoryStream.Close();

                // Clear the AesManaged object    
                if (aesManaged != null)
                    aesManaged.Clear();
            }

            // Return encrypted data    
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Reverses EncryptStringToBytes_AES by reading the cipher bytes through a decrypting
        /// CryptoStream and a StreamReader that decodes them as UTF-8. With a wrong key or IV, or a
        /// truncated array, the final block's padding usually fails to check, and ReadToEnd throws
        /// a CryptographicException.
        /// </summary>
        internal static string DecryptStringFromBytes_AES(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.    
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            // streamReader to hold the decrypted data    
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            StreamReader streamReader = null;
            AesManaged aesManaged = null;
            string plaintext = null;

            try
            {
                // Create a new AesManaged.    
                aesManaged = new AesManaged();

                // Create encryptor    
                aesManaged.Key = Key;
                aesManaged.IV = IV;

                // Create a decrytor    
                ICryptoTransform decryptor = aesManaged.CreateDecryptor(aesManaged.Key, aesManaged.IV);

                // Create the streams used for decryption.    
                memoryStream = new MemoryStream(cipherText);

                // Create crypto stream    
                cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

                // Read crypto stream    
                streamReader = new StreamReader(cryptoStream);

                // get the decrypted data    
                plaintext = streamReader.ReadToEnd();
            }
            finally
            {
                // Close the streams    
                if (streamReader != null)
                    streamReader.Close();

                // Closing the reader already closed the CryptoStream and the MemoryStream beneath
                // it, so these calls only repeat that, which streams allow.
                if (cryptoStream != null)
                    cryptoStream.Close();

                if (memoryStream != null)
                    memoryStream.Close();

                if (aesManaged != null)
                    aesManaged.Clear();
            }
            // return the decrypted text    
            return plaintext;
        }

        /// <summary>
        /// Encrypts the bytes of Data into FileName, replacing any existing file. The buffer is
        /// sized by Data.Length while reading starts at the current position, so Data must be
        /// seekable and positioned at its start. Data is closed here as well as the file, so the
        /// caller must not use it afterwards.
        /// </summary>
        internal static void EncryptTextToFile_AES(Stream Data, string FileName, byte[] Key, byte[] IV)
        {
            try
            {

                byte[] bdata = new byte[Data.Length];
                Data.Read(bdata, 0, bdata.Length);

                // Create or open the specified file.
                FileStream fStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);

                // Create a new AesManaged.    
                AesManaged aesManaged = new AesManaged();

                // Create a CryptoStream using the FileStream     
                // and the passed key and initialization vector (IV).    
                CryptoStream cStream = new CryptoStream(fStream,
                    aesManaged.CreateEncryptor(Key, IV),
                    CryptoStreamMode.Write);

                try
                {
                    // Write the byte array to the crypto stream and flush and close it.
                    cStream.Write(bdata, 0, bdata.Length);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The CryptoStream is closed first because that writes the final padded block
                    // into the still-open FileStream and then closes it. Closing the file first
                    // would leave that block unwritten.
                    cStream.Close();
                    Data.Close();
                    fStream.Close();
                }
            }
            catch (CryptographicException ex)
            {
                throw ex;
            }
            catch (UnauthorizedAccessException ex)
            {
                throw ex;
            }



        }

        /// <summary>
        /// Decrypts a file written by EncryptTextToFile_AES with the same key and IV. It returns a
        /// new MemoryStream that the caller owns and must close. The plaintext is decoded as text
        /// and re-encoded as ASCII, so ASCII content comes back byte for byte and any other
        /// character becomes '?'.
        /// </summary>
        internal static Stream DecryptTextFromFile_AES(string FileName, byte[] Key, byte[] IV)
        {
            MemoryStream mStream = null;
            try
            {
                // Create or open the specified file.
                FileStream fStream = File.Open(FileName, FileMode.Open, FileAccess.Read);

                // Create a new AesManaged.    
                AesManaged aesManaged = new AesManaged();

                // Create a CryptoStream using the FileStream     
                // and the passed key and initialization vector (IV).    
                CryptoStream cStream = new CryptoStream(fStream,
                    aesManaged.CreateDecryptor(Key, IV),
                    CryptoStreamMode.Read);
                mStream = new MemoryStream();
                try
                {
                    byte[] bdata = null;
                    string data = new StreamReader(cStream).ReadToEnd();
                    bdata = System.Text.Encoding.ASCII.GetBytes(data);
                    mStream.Write(bdata, 0, bdata.Length);
                    // Rewinding lets the caller read from the first byte without seeking first.
                    mStream.Position = 0;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The file is released even when decryption throws. mStream stays open because
                    // it is the return value.
                    cStream.Close();
                    fStream.Close();
                }
            }
            catch (CryptographicException ex)
            {
                throw ex;
            }
            catch (UnauthorizedAccessException ex)
            {
                throw ex;
            }

            return mStream;
        }






        #region Methods

        /// <summary>
        ///     Internal Procedure: EncryptData(byte[], CryptoServiceProviderType, string, string)
        ///     Summary: This procedure creates the CryptoServiceProvider for the given type; no data is encrypted.
        /// </summary>
        /// <param name="Data">A byte array to be encrypted.</param>
        /// <param name="ProviderType">A CryptoServiceProviderType enum type.</param>
        /// <returns>Returns null.</returns>
        internal byte[] EncryptData(byte[] Data, CryptoServiceProviderType ProviderType, string PrivateKey, string PublicKey)
        {
            GetCryptoServiceProvider(ProviderType);

            return null;
        }

        /// <summary>
        ///     Internal Procedure: DecryptData(byte[], CryptoServiceProviderType, string, string)
        ///     Summary: This procedure creates the CryptoServiceProvider for the given type; no data is decrypted.
        /// </summary>
        /// <param name="Data">A byte array to be decrypted.</param>
        /// <param name="ProviderType">A CryptoServiceProviderType enum type.</param>
        /// <returns>Returns null.</returns>
        internal byte[] DecryptData(byte[] Data, CryptoServiceProviderType ProviderType, string PrivateKey, string PublicKey)
        {
            GetCryptoServiceProvider(ProviderType);

            return null;
        }

        /// <summary>
        ///     Public Procedure: HashData(byte[])
        ///     Summary: This procedure hashes a byte array using a SHA1CryptoServiceProvider.
        /// </summary>
        /// <param name="Data">A byte array to be hashed.</param>
        /// <returns>Returns the hashed byte array.</returns>
        internal static byte[] HashData(byte[] Data)
        {
            // A SHA-1 digest is always 20 bytes, whatever the input length. A null Data makes
            // ComputeHash throw ArgumentNullException.
            SHA1CryptoServiceProvider sha1Provider;

            sha1Provider = new SHA1CryptoServiceProvider();
            return sha1Provider.ComputeHash(Data);
        }

        /// <summary>
        ///     Public Procedure: CompareHash(byte[], string)
        ///     Summary: This procedure compares a hashbyte array with a string.
        /// </summary>
        /// <param name="HashBytes">A byte array that is already hashed.</param>
        /// <param name="StringToHash">A string to hash and compare to the already hashed array.</param>
        /// <returns>Returns a boolean (True or False).</returns>
        internal static bool CompareHash(byte[] HashBytes, string StringToHash)
        {
            // StringToHash is encoded as ASCII before hashing, so HashBytes must have been made
            // the same way. For example, HashData(Encoding.ASCII.GetBytes("abc")) compared with
            // "abc" yields true.
            byte[] hashbytes = null;

            //Hash the string in the byte[]
            hashbytes = HashData(Encoding.ASCII.GetBytes(StringToHash));

            return HashBytes.SequenceEqual(hashbytes);
        }


        /// <summary>
        ///     Private Procedure: GetCryptoServiceProvider(CryptoProviderType)
        ///     Summary: This procedure returns the proper cryptography class instance based on the parameter.
        /// </summary>
        /// <param name="ProviderType">CryptoServiceProviderType.</param>
        /// <returns>Returns the proper cryptography instance as an object.</returns>
        private static object GetCryptoServiceProvider(CryptoServiceProviderType ProviderType)
        {
            // Any ProviderType without a case below leaves prov null, so the caller gets null
            // rather than an exception.
            object prov = null;

            switch (ProviderType)
            {
                case CryptoServiceProviderType.AesCryptoServiceProvider:
                    prov = new AesCryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.DESCryptoServiceProvider:
                    prov = new DESCryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.DSACryptoServiceProvider:
                    prov = new DSACryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.MD5CryptoServiceProvider:
                    prov = new MD5CryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.RC2CryptoServiceProvider:
                    prov = new RC2CryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.RNGCryptoServiceProvider:
                    prov = new RNGCryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.RSACryptoServiceProvider:
                    prov = new RSACryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.SHA1CryptoServiceProvider:
                    prov = new SHA1CryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.SHA256CryptoServiceProvider:
                    prov = new SHA256CryptoServiceProvider();
                    break;
                case CryptoServiceProviderType.SHA384CryptoServiceProvider:
                    prov = new SHA384CryptoServiceProvider();
                    break;
            }

            return prov;
        }

        #endregion

        #endregion

    }
}
