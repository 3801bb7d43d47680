using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Text;


namespace Util
{
	/// <summary>
	/// Encryption routine 
	/// </summary>
	public class Crypto
	{
		/// <summary>
		/// Creation of a class for the WinApi crypto functions
		/// </summary>
		class WinApi
		{

			// Calculation for MD5 constant used in CreateHash
			private const uint ALG_CLASS_HASH = (4 << 13); // equiv to 32768
			private const uint ALG_TYPE_ANY = 0;
			private const uint ALG_SID_MD5 = 3;
			public static readonly uint CALG_MD5 = (ALG_CLASS_HASH | ALG_TYPE_ANY | ALG_SID_MD5); // == 32771

			// Calculation for DES constant  used in CreateHash
			private const uint ALG_CLASS_DATA_ENCRYPT = (3 << 13); // equiv to 24576
			private const uint ALG_TYPE_STREAM = (4 << 9); // equiv to 2048
			private const uint ALG_TYPE_BLOCK = (3 << 9); // equiv to 1536
			private const uint ALG_SID_DES = 1; //equiv to 0x01
			private const uint ALG_SID_RC4 = 1; //equiv to 0x01
			private const uint ALG_SID_RC2 = 2; //equiv to 0x02

			public static readonly uint CALG_DES = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_BLOCK | ALG_SID_DES);
			public static readonly uint CALG_RC2 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_BLOCK | ALG_SID_RC2);
			public static readonly uint CALG_RC4 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_STREAM | ALG_SID_RC4);

			// Provider name for CreateContext function
			public const string MS_DEF_PROV = "Microsoft Base Cryptographic Provider v1.0";

			// Provider type for CreateContext function
			public const uint PROV_RSA_FULL = 1;

			// Creation flags for cryptography
			public const uint CRYPT_VERIFYCONTEXT = 0xF0000000;
			public const uint CRYPT_EXPORTABLE = 0x00000001;

			// Declare the WinAPI functions
			private const string CryptDll = "coredll.dll";
			private const string KernelDll = "coredll.dll";

            public const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

			[DllImport(CryptDll)]
			public static extern bool CryptAcquireContext(ref IntPtr phProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

			[DllImport(CryptDll)]
			public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

			[DllImport(CryptDll)]
			public static extern bool CryptDeriveKey(IntPtr hProv, uint Algid, IntPtr hBaseData, uint dwFlags, ref IntPtr phKey);

			[DllImport(CryptDll)]
			public static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

			[DllImport(CryptDll)]
			public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

			[DllImport(CryptDll, SetLastError = true)]
			public static extern bool CryptEncrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen, uint dwBufLen);

			[DllImport(CryptDll, SetLastError = true)]
			public static extern bool CryptDecrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen);

			[DllImport(CryptDll)]
			public static extern bool CryptDestroyHash(IntPtr hHash);

			[DllImport(CryptDll)]
			public static extern bool CryptDestroyKey(IntPtr hKey);
		}

		/// <summary>
		/// Private constructor to disallow instanciation of this class
		/// </summary>
		private Crypto()
		{}

		/// <summary>
		/// A simple wrapper for encrypting data.
		/// </summary>
		/// <param name="passphrase">Passphrase to encrypt the data</param>
		/// <param name="data">Data to encrypt</param>
		/// <returns>The encrypted data</returns>
		public static byte[] Encrypt(string passphrase, byte[] data)
		{
			byte[] encryptedData = null;

			IntPtr hProv = IntPtr.Zero;
			IntPtr hKey = IntPtr.Zero;

			try 
			{
				// Acquire the WinCrypt context
				if(!WinApi.CryptAcquireContext(ref hProv, null, WinApi.MS_DEF_PROV, WinApi.PROV_RSA_FULL, WinApi.CRYPT_VERIFYCONTEXT))
				{
                    throw new Exception();
				}

				// Derive the encryption key from the passphrase
				hKey = GetCryptoKey(hProv, passphrase);

				// Calculate the required size for the encrypted data
				uint dataSize = (uint)data.Length;
				uint bufferLength = (uint)data.Length;

				if(!WinApi.CryptEncrypt(hKey, IntPtr.Zero, true, 0, null, ref dataSize, bufferLength))
				{
                    int error = Marshal.GetLastWin32Error();
					throw new Exception("Error while encrypting, error code: " + error.ToString());
				}

				// Initialize a ndew array with the proper size
				encryptedData = new byte[dataSize];

				// Copy the data to the destination array
				Buffer.BlockCopy(data, 0, encryptedData, 0, data.Length);

				// Encrypt the data (in place)
				dataSize = (uint)data.Length;
				bufferLength = (uint)encryptedData.Length;
				if(!WinApi.CryptEncrypt(hKey, IntPtr.Zero, true, 0, encryptedData, ref dataSize, bufferLength))
				{
					throw new Exception();
				}
			}
			finally
			{
				// Clean up
				if(hKey != IntPtr.Zero)
				{
					Crypto.WinApi.CryptDestroyKey(hKey);
				}

				if(hProv != IntPtr.Zero)
				{
					Crypto.WinApi.CryptReleaseContext(hProv, 0);
				}
			}


			// Return the encrypted data
			return encryptedData;
		}

		/// <summary>
		/// A simple wrapper for decrypting data.
		/// </summary>
		/// <param name="passphrase">Passphrase to decrypt the data</param>
		/// <param name="data">Data to decrypt</param>
		/// <returns>The decrypted data</returns>
		public static byte[] Decrypt(string passphrase, byte[] data)
		{
			byte[] decryptedData = data.Clone() as byte[];
			byte[] destData = null;

			IntPtr hProv = IntPtr.Zero;
			IntPtr hKey = IntPtr.Zero;

			try 
			{
				// Acquire the WinCrypt context
				if(!WinApi.CryptAcquireContext(ref hProv, null, WinApi.MS_DEF_PROV, WinApi.PROV_RSA_FULL, WinApi.CRYPT_VERIFYCONTEXT))
				{
					throw new Exception();
				}

				// Derive the encryption key from the passphrase
				hKey = GetCryptoKey(hProv, passphrase);

				// Decrypt the data (in place)
				uint dataSize = (uint)decryptedData.Length;
				if(!WinApi.CryptDecrypt(hKey, IntPtr.Zero, true, 0, decryptedData, ref dataSize))
				{
					int error = Marshal.GetLastWin32Error();
					throw new Exception("Error while decrypting, error code: " + error.ToString());
				}

				// Initialize a ndew array with the proper size
				destData = new byte[dataSize];

				// Copy the data to the destination array
				Buffer.BlockCopy(decryptedData, 0, destData, 0, (int)dataSize);

			}
			finally
			{
				// Clean up
				if(hKey != IntPtr.Zero)
				{
					Crypto.WinApi.CryptDestroyKey(hKey);
				}

				if(hProv != IntPtr.Zero)
				{
					Crypto.WinApi.CryptReleaseContext(hProv, 0);
				}
			}


			// Return the decrypted data
			return destData;
		}

        /// <summary>
        /// Get the win32 crypto key 
        /// </summary>
        /// <param name="hProv">Crypto provider context</param>
        /// <param name="passphrase">The passphrase to be used for generating  the cryptography stuff</param>
        /// <returns>Cryptography key for the win32 apis</returns>
		private static IntPtr GetCryptoKey(IntPtr hProv, string passphrase)
		{
			IntPtr hHash = IntPtr.Zero;
			IntPtr hKey = IntPtr.Zero;

			try 
			{
				// Create a hash for MD5 
				if(!WinApi.CryptCreateHash(hProv, WinApi.CALG_MD5, IntPtr.Zero, 0, ref hHash))
				{
					throw new Exception();
				}

				// Take the passphrase string and get its ordinary string bytes 
				byte [] data = Encoding.ASCII.GetBytes(passphrase);

				// Use the passphrase string to generate a hash value 
				if(!WinApi.CryptHashData(hHash, data, (uint)data.Length, 0))
				{
					throw new Exception(); 
				}

				// Use the hash value to derive the encryption key
				if(!WinApi.CryptDeriveKey(hProv, WinApi.CALG_RC2, hHash, WinApi.CRYPT_EXPORTABLE, ref hKey))
				{
					throw new Exception();
				}
			}
			finally
			{
				// Clean up
				if(hHash != IntPtr.Zero)
				{
					Crypto.WinApi.CryptDestroyHash(hHash);
				}
			}

			return hKey;
		}
	}
}
