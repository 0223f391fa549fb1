using UnityEngine;

/// <summary>
/// The prefix is static, so every instance shares it. Changing it moves all later reads and writes
/// to another set of keys.
/// </summary>
public class UniqueUserPlayerPrefs : IPlayerPrefs
{
	private static string m_KeyPrefix = "";
	
	public static void SetKeyPrefix( string a_KeyPrefix )
	{
		// For example, with prefix "u1_", key "Score" is stored as "u1_Score".
		m_KeyPrefix = a_KeyPrefix;
	}
	
	public static void ClearKeyPrefix()
	{
		m_KeyPrefix = "";
	}
	
	public void _SetFloat( string a_Key, float a_Value )
	{
		PlayerPrefs.SetFloat( m_KeyPrefix + a_Key, a_Value );
	}
	
	public void _SetInt( string a_Key, int a_Value )
	{
		PlayerPrefs.SetInt( m_KeyPrefix + a_Key, a_Value );
	}
	
	public void _SetString( string a_Key, string a_Value )
	{
		PlayerPrefs.SetString( m_KeyPrefix + a_Key, a_Value );
	}
	
	public float _GetFloat( string a_Key )
	{
		// Without a default, a missing key gives 0, 0.0 or an empty string, as in PlayerPrefs.
		return PlayerPrefs.GetFloat( m_KeyPrefix + a_Key );
	}
	
	public int _GetInt( string a_Key )
	{
		return PlayerPrefs.GetInt( m_KeyPrefix + a_Key );
	}
	
	public string _GetString( string a_Key )
	{
		return PlayerPrefs.GetString( m_KeyPrefix + a_Key );
	}
	
	public float _GetFloat( string a_Key, float a_DefaultValue )
	{
		return PlayerPrefs.GetFloat( m_KeyPrefix + a_Key, a_DefaultValue );
	}
	
	public int _GetInt( string a_Key, int a_DefaultValue )
	{
		return PlayerPrefs.GetInt( m_KeyPrefix + a_Key, a_DefaultValue );
	}
	
	public string _GetString( string a_Key, string a_DefaultValue )
	{
		return PlayerPrefs.GetString( m_KeyPrefix + a_Key, a_DefaultValue );
	}
	
	public void _SetBytes( string a_Key, byte[] a_Value )
	{
		//It's not probable that null or empty Bytes will be stored so profit this as a shortcut to skip encryption and decryption
		if( null == a_Value || string.IsNullOrEmpty( a_Key ) )
		{
			return;
		}
		
		//Converting bytes to Base64 string
		string stringValue = System.Convert.ToBase64String( a_Value );
		//Storing the bytes as a string using this class
		_SetString( a_Key, stringValue );
	}
	
	/// <summary>
	/// A missing key and a stored empty array both read back as null.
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
		return System.Convert.FromBase64String( stringValue );
	}
	
	public bool _HasKey( string a_Key )
	{
		return PlayerPrefs.HasKey( m_KeyPrefix + a_Key );
	}
	
	public void _Save()
	{
		PlayerPrefs.Save();
	}
	
	public void _DeleteKey( string a_Key )
	{
		PlayerPrefs.DeleteKey( m_KeyPrefix + a_Key );
	}
	
	public void _DeleteAll()
	{
		// Clears every PlayerPrefs key, whatever its prefix, not only those of the current prefix.
		PlayerPrefs.DeleteAll();
	}
	
	public string _SaveLocationName()
	{
		return "Unity Player Prefs";
	}
}
