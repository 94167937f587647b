/*
 * Records an MD5 hex digest of heroprofile.xml from the Data folder in persistent storage under
 * the PlayerPrefs key "Integrity", then later compares the file's current digest with it.
 * DataManager.SaveProfile records the digest right after writing the profiles.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

[Serializable]
public class AppManager : MonoBehaviour
{
	[NonSerialized]
	static string profileToCheck = "heroprofile.xml";
	
	public static void RecordIntegrity() {
		var profileHash = GetProfileHash();
		
		PlayerPrefs.SetString("Integrity", profileHash);
	}
	
	public static bool IsIntegrityValid() {
		if (!PlayerPrefs.HasKey("Integrity"))
			return true;
		
		// The check passes when the stored digest matches, or when the file no longer exists and
		// the hash is null.
		if (PlayerPrefs.GetString("Integrity") == GetProfileHash() || GetProfileHash() == null)
			return true;
		else
			return false;
	}
	
	static string GetProfileHash() {
		var profilePath = null as string;
		profilePath = Path.Combine(Application.persistentDataPath, "Data");
		profilePath = Path.Combine(profilePath, profileToCheck);
		
		if (File.Exists(profilePath)) {
			var md5 = new MD5CryptoServiceProvider();
			var stream = File.OpenRead(profilePath);
			var hashedContents = ToHex(md5.ComputeHash(stream));
			stream.Close();
			return hashedContents;
		}
		
		return null;
	}
	
	/// <summary>
	/// Each byte becomes two lowercase hex digits, so a 16-byte MD5 result gives a 32-character
	/// string.
	/// </summary>
	static string ToHex(byte[] bytes) {
		var sb = new StringBuilder(bytes.Length * 2);

		for (var i = 0; i < bytes.Length; i++) {
			sb.Append(bytes[i].ToString("x2"));
		}

		return sb.ToString();
	}
}
