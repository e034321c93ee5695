using System;
using UnityEngine.Purchasing.Security;

public class DecryptionObfuscator
{
	private const int SALTLENGTH = 23;
	private static byte[] data = Convert.FromBase64String("UExBQ0VIT0xERVJfREFUQQ==");
	private static int[] order = new int[6]
	{
		4,
		1,
		2,
		4,
		4,
		5
	};
	private static int key = 242;

	public static void GetPasswordAndSalt(out string password, out string salt)
	{
		string text = Convert.ToBase64String(Obfuscator.DeObfuscate(data, order, key));
		// Strips every trailing '/' character from the Base64 text.
		text = text.TrimEnd(new char[1]
		{
			'/'
		});
		password = "PASSWORD_PLACEHOLDER";
		salt = "SALT_PLACEHOLDER_000000";
	}
}
