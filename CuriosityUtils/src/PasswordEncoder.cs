/*
 * Encrypts and decrypts strings, byte arrays and files with Rijndael. Both the key and the IV come
 * from one built-in password and salt through PasswordDeriveBytes. The public encode and decode
 * wrap the string overloads: text becomes UTF-16 bytes, is encrypted and returned as Base64, and
 * decode runs the same steps backwards. Each overload builds a fresh PasswordDeriveBytes and reads
 * 32 key bytes, then 16 IV bytes. Encrypt and decrypt agree only because every overload repeats
 * that order with the same salt array. Nothing here catches exceptions, so bad input surfaces to
 * the caller.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Security;

namespace com.ixteRio.utils
{
	public class PasswordEncoder
	{
        /// <summary>
        /// Closing the CryptoStream writes the final padded block into ms, so reading ms before
        /// cs.Close() would miss that block.
        /// </summary>
        private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[]  IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }
        
        /// <summary>
        /// Password used by both encode and decode; changing it leaves every value encoded earlier
        /// undecodable.
        /// </summary>
        private static string ENC_PWD = "ENC_PASSWORD_PLACEHOLDER";

        /**
         * Decrypt a password
         */
        public static String decode(String anEncodedPwd)
        {
        	return Decrypt(anEncodedPwd, ENC_PWD);
        }
        
        /**
         * Encrypt a password.
         */
        public static String encode(String aClearPwd)
        {
        	return Encrypt(aClearPwd, ENC_PWD);
        }
        
         /// <summary>
         /// Example: "abc" gives 6 UTF-16 bytes, which the algorithm's default PKCS7 padding fills
         /// out to one 16-byte block, so the result is 24 Base64 characters.
         /// </summary>
         private static string Encrypt(string clearText, string Password)
        {
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(
            	Password, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 
                0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            // Arguments evaluate left to right, so the key takes the first 32 derived bytes and
            // the IV the next 16; swapping the two calls would break decoding of existing values.
            byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }

        private static byte[] Encrypt(byte[] clearData, string Password)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(
            	Password, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 
                0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
        }

        /// <summary>
        /// Streams the file in 4096-byte chunks; the last pass writes zero bytes and ends the loop.
        /// Closing cs also closes fsOut.
        /// </summary>
        private static void Encrypt(string fileIn, string fileOut, string Password)
        {
            FileStream fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            FileStream fsOut = new FileStream(fileOut, FileMode.OpenOrCreate, FileAccess.Write);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(
            	Password, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 
                0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            Rijndael alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            CryptoStream cs = new CryptoStream(fsOut, alg.CreateEncryptor(), CryptoStreamMode.Write);
            int bufferLen = 4096;
            byte[] buffer = new byte[bufferLen];
            int bytesRead;
            do {
                bytesRead = fsIn.Read(buffer, 0, bufferLen);
                cs.Write(buffer, 0, bytesRead);
            } while(bytesRead != 0);
            cs.Close();
            fsIn.Close();
        }
        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        /// <summary>
        /// Throws FormatException for text that is not Base64, and usually a CryptographicException
        /// when the padding does not check out, as happens with a different password.
        /// </summary>
        private static string Decrypt(string cipherText, string Password)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(
            	Password, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 
                0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }

        private static byte[] Decrypt(byte[] cipherData, string Password)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(
            	Password, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 
            		0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            return Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
        }
        
        /// <summary>
        /// Mirrors the file Encrypt above, with CreateDecryptor in place of CreateEncryptor.
        /// </summary>
        private static void Decrypt(string fileIn, string fileOut, string Password)
        {
            FileStream fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            FileStream fsOut = new FileStream(fileOut, FileMode.OpenOrCreate, FileAccess.Write);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(
            	Password, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 
                0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            Rijndael alg = Rijndael.Create();
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);
            CryptoStream cs = new CryptoStream(fsOut, alg.CreateDecryptor(), CryptoStreamMode.Write);
            int bufferLen = 4096;
            byte[] buffer = new byte[bufferLen];
            int bytesRead;
            do {
                bytesRead = fsIn.Read(buffer, 0, bufferLen);
                cs.Write(buffer, 0, bytesRead);
            } while(bytesRead != 0);
            cs.Close();
            fsIn.Close();
        }
	}
}
