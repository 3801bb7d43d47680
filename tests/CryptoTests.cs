using System;
using System.Text;
using Util;
using Xunit;

public class CryptoTests
{
	[Fact]
	public void EncryptDecrypt_RoundTripsOnlyWithTheSamePassphrase()
	{
		byte[] data = Encoding.ASCII.GetBytes("user:secret password");
		byte[] cipher = Crypto.Encrypt("passphrase", data);
		Assert.NotEqual(data, cipher);
		Assert.Equal(data, Crypto.Decrypt("passphrase", cipher));

		// other stays null when Decrypt throws, so both a thrown error and wrong bytes satisfy the
		// final assertion.
		byte[] other = null;
		try
		{
			other = Crypto.Decrypt("another one", cipher);
		}
		catch (Exception)
		{
		}
		Assert.NotEqual(data, other);
	}
}
