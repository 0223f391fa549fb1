using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Stores every value as an encrypted string under a hashed key in ConsolePlayerPrefs. Ints and
/// floats are saved as text, so only this class reads them back as numbers.
/// </summary>
public class SecurePlayerPrefs : IPlayerPrefs
{
	private static readonly string ENCRYPTION_KEY = "KEY_TODO";
	/// <summary>
	/// This is put in front of every value before encrypting and checked after decrypting. Changing
	/// it makes every existing saved value fail the check and read as empty or zero.
	/// </summary>
	private static readonly string ENCRYPTION_PREFIX = "PREFIX_TODO"; // Must be changed if you alter the file to stop save game only working between compilations.

	/// <summary>
	/// The same input always gives the same 16-byte hash. That lets a key be found again, and the
	/// hash also serves as the TripleDES key.
	/// </summary>
	private static byte[] HashStringToByte( string stringToHash ) // just converting to MD5 this time.
	{
		return new MD5CryptoServiceProvider().ComputeHash( Encoding.UTF8.GetBytes( stringToHash ) ); //We're choosing UTF8 Encoding.
	}

	/// <summary>
	/// Base64 of the 16-byte hash is 24 characters, so every stored key is 24 characters whatever
	/// the length of the original key.
	/// </summary>
	private static string HashString( string stringToHash )
	{
		return Convert.ToBase64String( HashStringToByte( stringToHash ) ); //base64 is a binary to text encoding getting us further away.. from errrr text encoding
	}
	
	/// <summary>
	/// Any failure is logged and gives an empty string instead of an exception.
	/// </summary>
	public static string Encrypt( string stringToEncrypt )
	{
		try
		{
			TripleDESCryptoServiceProvider tripleDesCryptoServiceProvider = new TripleDESCryptoServiceProvider();
			tripleDesCryptoServiceProvider.Key = HashStringToByte( ENCRYPTION_KEY );
			tripleDesCryptoServiceProvider.Mode = CipherMode.CBC;
			tripleDesCryptoServiceProvider.IV = new byte[8]; // the same IV both ways; a generated one differs on every call

			byte[] stringToEncryptAsBytes = Encoding.UTF8.GetBytes( stringToEncrypt );
			return Convert.ToBase64String( tripleDesCryptoServiceProvider.CreateEncryptor().TransformFinalBlock( stringToEncryptAsBytes, 0, stringToEncryptAsBytes.Length ) ); //encode as base64 removing errr text later
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Error encrypting string. Error:\n" + e.ToString() );
			return "";
		}
	}
	
	/// <summary>
	/// Input that is not valid base64, or does not decrypt with this key, is logged and gives an
	/// empty string.
	/// </summary>
	public static string Decrypt( string stringToDecrypt )
	{
		try
		{
			TripleDESCryptoServiceProvider tripleDesCryptoServiceProvider = new TripleDESCryptoServiceProvider();
			tripleDesCryptoServiceProvider.Key = HashStringToByte( ENCRYPTION_KEY );
			tripleDesCryptoServiceProvider.Mode = CipherMode.CBC;
			tripleDesCryptoServiceProvider.IV = new byte[8]; // the same IV both ways; a generated one differs on every call

			byte[] stringToDecryptAsBytes = Convert.FromBase64String( stringToDecrypt );
			return Encoding.UTF8.GetString( tripleDesCryptoServiceProvider.CreateDecryptor().TransformFinalBlock( stringToDecryptAsBytes, 0, stringToDecryptAsBytes.Length ) );
		}
		catch( Exception e )
		{
			Debug.LogWarning( "Error decrypting string [" + stringToDecrypt + "]. Error:\n" + e.ToString() );
			return "";
		}
	}
	
	private static string EncryptPlayerPrefsValue( string PlayerPrefsValue )
	{
		return Encrypt( ENCRYPTION_PREFIX + PlayerPrefsValue ); // actually originally I set this up with a string. Using ENCRYPTION_PREFIX to confirm the encryption has worked.
	}
	private static string EncryptPlayerPrefsValueInt( int PlayerPrefsValue )
	{
		return EncryptPlayerPrefsValue( PlayerPrefsValue.ToString() );
	}
	private static string EncryptPlayerPrefsValueFloat( float PlayerPrefsValue )
	{
		return EncryptPlayerPrefsValue( PlayerPrefsValue.ToString() );
	}

	private static string DecryptPlayerPrefsValue( string encryptedPlayerPrefsValue )
	{
		string decryptedPlayerPrefsValue = Decrypt( encryptedPlayerPrefsValue );
		// A failed Decrypt returns an empty string. That never starts with a non-empty prefix, so
		// failures end in the else branch.
		if( decryptedPlayerPrefsValue.StartsWith( ENCRYPTION_PREFIX ) ) // we're adding it to the string, then stripping it off to test the encryption works
		{
			return decryptedPlayerPrefsValue.Substring( ENCRYPTION_PREFIX.Length ); // removing prefix if it exists
		}
		else
		{
			Debug.LogError( "PlayerPrefs value does not start with the correct prefix! Was probably modified externally! Stored value = [" + encryptedPlayerPrefsValue + "], decrypted value = [" + decryptedPlayerPrefsValue + "]." ); //check consol for errors if needed
			return "";
		}
	}
	
	private static int DecryptPlayerPrefsValueInt( string encryptedPlayerPrefsValue ) // these are used by the player prefs getters later
	{
		string decryptedPlayerPrefsValue = DecryptPlayerPrefsValue( encryptedPlayerPrefsValue );
		
		int output = 0;
		// The TryParse result is ignored, so text that does not parse gives 0, not the caller's
		// default.
		int.TryParse( decryptedPlayerPrefsValue, out output );
		return output;
	}
	private static float DecryptPlayerPrefsValueFloat( string encryptedPlayerPrefsValue )
	{
		string decryptedPlayerPrefsValue = DecryptPlayerPrefsValue( encryptedPlayerPrefsValue );
		
		float output = 0;
		float.TryParse( decryptedPlayerPrefsValue, out output );
		return output;
	}
	
	public static void SetInt( string a_Key, int a_Value )
	{
		string hashedKey = HashString( a_Key ); // hash the key as well. Idea is not to find the correct player prefs.
		string encryptedValue = EncryptPlayerPrefsValueInt( a_Value ); // encrypt the save value

		ConsolePlayerPrefs.SetString( hashedKey, encryptedValue );
	}
	/// <summary>
	/// The default is used only when the key is absent. A key that is present but does not decrypt
	/// or parse gives 0.
	/// </summary>
	public static int GetInt( string a_Key, int a_DefaultValue = 0 ) // 0 is the default value
	{
		string hashedKey = HashString( a_Key );
		if( ConsolePlayerPrefs.HasKey( hashedKey ) )
		{
			return DecryptPlayerPrefsValueInt( ConsolePlayerPrefs.GetString( hashedKey ) ); //decryption!
		}
		else
		{
			return a_DefaultValue;
		}
	}
	public static void SetFloat( string a_Key, float a_Value )
	{
		string hashedKey = HashString( a_Key ); // hash the key as well. Idea is not to find the correct player prefs.
		string encryptedValue = EncryptPlayerPrefsValueFloat( a_Value ); // encrypt the save value
		
		ConsolePlayerPrefs.SetString( hashedKey, encryptedValue ); 
	}
	public static float GetFloat( string a_Key, float a_DefaultValue = 0.0f )
	{
		string hashedKey = HashString( a_Key );
		if( ConsolePlayerPrefs.HasKey( hashedKey ) )
		{
			return DecryptPlayerPrefsValueFloat( ConsolePlayerPrefs.GetString( hashedKey ) );
		}
		else
		{
			return a_DefaultValue;
		}
	}
	public static void SetString( string a_Key, string a_Value )
	{
		string hashedKey = HashString( a_Key ); 
		string encryptedValue = EncryptPlayerPrefsValue( a_Value ); //encrypt the save value
		
		ConsolePlayerPrefs.SetString( hashedKey, encryptedValue ); //sets the encrypted value
	}
	/// <summary>
	/// A stored value that fails the prefix check returns an empty string, not a_DefaultValue.
	/// </summary>
	public static string GetString( string a_Key, string a_DefaultValue = "" ) // empty string default
	{
		string hashedKey = HashString( a_Key );
		if( ConsolePlayerPrefs.HasKey( hashedKey ) ) // if the key is stored then
		{
			return DecryptPlayerPrefsValue( ConsolePlayerPrefs.GetString( hashedKey ) );
		}
		else // if not.
		{
			return a_DefaultValue;
		}
	}
	
	public static bool HasKey( string a_Key ) // returns true if key is here
	{
		return ConsolePlayerPrefs.HasKey( HashString( a_Key ) );
	}
	
	public static void DeleteKey( string a_Key )
	{
		ConsolePlayerPrefs.DeleteKey( HashString( a_Key ) );
	}
	
	public static void DeleteAll()
	{
		// Forwards to ConsolePlayerPrefs.DeleteAll with no key filter. It does not only remove
		// keys written by this class.
		ConsolePlayerPrefs.DeleteAll();
	}
	
	public static void Save()
	{
		ConsolePlayerPrefs.Save();
	}

	public void _SetFloat( string a_Key, float a_Value )
	{
		SetFloat( a_Key, a_Value );
	}
	
	public void _SetInt( string a_Key, int a_Value )
	{
		SetInt( a_Key, a_Value );
	}
	
	public void _SetString( string a_Key, string a_Value )
	{
		SetString( a_Key, a_Value );
	}
	
	public float _GetFloat( string a_Key )
	{
		return GetFloat( a_Key );
	}
	
	public int _GetInt( string a_Key )
	{
		return GetInt( a_Key );
	}
	
	public string _GetString( string a_Key )
	{
		return GetString( a_Key );
	}
	
	public float _GetFloat( string a_Key, float a_DefaultValue )
	{
		return GetFloat( a_Key, a_DefaultValue );
	}
	
	public int _GetInt( string a_Key, int a_DefaultValue )
	{
		return GetInt( a_Key, a_DefaultValue );
	}
	
	public string _GetString( string a_Key, string a_DefaultValue )
	{
		return GetString( a_Key, a_DefaultValue );
	}
	
	/// <summary>
	/// A null value or an empty key is ignored, leaving any earlier value for that key in place.
	/// Bytes go through base64 and then _SetString, so they are encrypted like strings.
	/// </summary>
	public void _SetBytes( string a_Key, byte[] a_Value )
	{
		//It's not probable that null or empty Bytes will be stored so profit this as a shortcut to skip encryption and decryption
		if( null == a_Value || string.IsNullOrEmpty( a_Key ) )
		{
			return;
		}
		
		//Converting bytes to Base64 string
		string stringValue = Convert.ToBase64String( a_Value );
		//Storing the bytes as a string using this class
		_SetString( a_Key, stringValue );
	}
	
	/// <summary>
	/// An empty array is stored as an empty base64 string, so it reads back as null. A value that
	/// fails decryption also reads back as null.
	/// </summary>
	public byte[] _GetBytes( string a_Key )
	{
		//This class stored the bytes as a string, so read it as a string
		string stringValue = _GetString( a_Key );
		
		//If nothing is stored there GetString returned the default value, an empty string, return null bytes
		if( string.IsNullOrEmpty( stringValue ) )
		{
			return null;
		}
		
		//Return the string as bytes
		return Convert.FromBase64String( stringValue );
	}
	
	public bool _HasKey( string a_Key )
	{
		return HasKey( a_Key );
	}
	
	public void _Save()
	{
		Save();
	}
	
	public void _DeleteKey( string a_Key )
	{
		DeleteKey( a_Key );
	}
	
	public void _DeleteAll()
	{
		DeleteAll();
	}
	
	public string _SaveLocationName()
	{
		return "Unity Player Prefs";
	}
}
