using System.Collections.Generic;
using UnityEngine;

public class InMemoryPlayerPrefs : IPlayerPrefs
{
	/// <summary>
	/// Written first by SerializePlayerPrefs. DeserializePlayerPrefs reads the bytes section only
	/// when the stored version is 2 or more, so version 1 data loads with no byte values. Raise
	/// this whenever the write order changes.
	/// </summary>
	const int SERIALIZE_VERSION = 2;

	/// <summary>
	/// Each type has its own static dictionary, so all instances share one store that lives only as
	/// long as these statics do. The same key may hold an int, a float, a string and bytes at once.
	/// </summary>
	static Dictionary< string, int > m_IntDictionary = new Dictionary< string, int >();
	static Dictionary< string, float > m_FloatDictionary = new Dictionary< string, float >();
	static Dictionary< string, string > m_StringDictionary = new Dictionary< string, string >();
	static Dictionary< string, byte[] > m_BytesDictionary = new Dictionary< string, byte[] >();

	//SetX functions are analogous to PlayerPrefs

	public static void SetFloat( string a_Key, float a_Value )
	{
		m_FloatDictionary[a_Key] = a_Value;
	}

	public static void SetInt( string a_Key, int a_Value )
	{
		m_IntDictionary[a_Key] = a_Value;
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static void SetString( string a_Key, string a_Value )
	{
		m_StringDictionary[a_Key] = a_Value;
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static void SetBytes( string a_Key, byte[] a_Bytes )
	{
		// The array is stored by reference, so later changes the caller makes to it show up in the
		// stored value.
		m_BytesDictionary[a_Key] = a_Bytes;
	}
	
	//GetX functions are analogous to PlayerPrefs
	
	public static float GetFloat( string a_Key )
	{
		return GetFloat( a_Key, 0.0f );
	}
	
	public static int GetInt( string a_Key )
	{
		return GetInt( a_Key, 0 );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static string GetString( string a_Key )
	{
		return GetString( a_Key, "" );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static byte[] GetBytes( string a_Key )
	{
		// A missing key gives null here. There is no default overload for bytes.
		if( true == m_BytesDictionary.ContainsKey( a_Key ) )
		{
			return m_BytesDictionary[ a_Key ];
		}
		else
		{
			return null;
		}
	}
	
	//GetX( a_Key, a_DefaultValue ) functions are analogous to PlayerPrefs

	public static float GetFloat( string a_Key, float a_DefaultValue )
	{
		if( true == m_FloatDictionary.ContainsKey( a_Key ) )
		{
			return m_FloatDictionary[ a_Key ];
		}
		else
		{
			return a_DefaultValue;
		}
	}
	
	public static int GetInt( string a_Key, int a_DefaultValue )
	{
		if( true == m_IntDictionary.ContainsKey( a_Key ) )
		{
			return m_IntDictionary[ a_Key ];
		}
		else
		{
			return a_DefaultValue;
		}
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static string GetString( string a_Key, string a_DefaultValue )
	{
		if( true == m_StringDictionary.ContainsKey( a_Key ) )
		{
			return m_StringDictionary[ a_Key ];
		}
		else
		{
			return a_DefaultValue;
		}
	}
	
	//Other key based functions are analogous to PlayerPrefs
	
	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static bool HasKey( string a_Key )
	{
		// True if any of the four typed stores has the key. GetInt can still return its default
		// when this is true, because the key may hold another type.
		if( m_FloatDictionary.ContainsKey( a_Key ) || m_IntDictionary.ContainsKey( a_Key ) || m_StringDictionary.ContainsKey( a_Key ) || m_BytesDictionary.ContainsKey( a_Key ) )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static void Save()
	{
		//Do nothing as the values only live in memory
	}
	
	///<summary>Can be used to undo a SetX function. Sets the key value back to never set in the local PlayerPrefs cache.</summary>
	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public static void DeleteKey( string a_Key )
	{
		// Removes the key from every typed store, because the same key may exist in several of
		// them.
		if( true == m_FloatDictionary.ContainsKey( a_Key ) )
		{
			m_FloatDictionary.Remove( a_Key );
		}

		if( true == m_IntDictionary.ContainsKey( a_Key ) )
		{
			m_IntDictionary.Remove( a_Key );
		}
		
		if( true == m_StringDictionary.ContainsKey( a_Key ) )
		{
			m_StringDictionary.Remove( a_Key );
		}
		
		if( true == m_BytesDictionary.ContainsKey( a_Key ) )
		{
			m_BytesDictionary.Remove( a_Key );
		}
	}
	
	///<summary>Undos all SetX functions. Reverts all values back to never set in the local PlayerPrefs cache.</summary>
	public static void DeleteAll()
	{
		// Assigning new dictionaries empties every store in one step. Any reference to the old
		// dictionaries keeps the old values.
		m_FloatDictionary = new Dictionary< string, float >();
		m_IntDictionary = new Dictionary< string, int >();
		m_StringDictionary = new Dictionary< string, string >();
		m_BytesDictionary = new Dictionary< string, byte[] >();
	}

	public void _SetFloat( string a_Key, float a_Value )
	{
		SetFloat( a_Key, a_Value );
	}
	
	public void _SetInt( string a_Key, int a_Value )
	{
		SetInt( a_Key, a_Value );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public void _SetString( string a_Key, string a_Value )
	{
		SetString( a_Key, a_Value );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public void _SetBytes( string a_Key, byte[] a_Value )
	{
		SetBytes( a_Key, a_Value );
	}
	
	public float _GetFloat( string a_Key )
	{
		return GetFloat( a_Key );
	}
	
	public int _GetInt( string a_Key )
	{
		return GetInt( a_Key );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public string _GetString( string a_Key )
	{
		return GetString( a_Key );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public byte[] _GetBytes( string a_Key )
	{
		return GetBytes( a_Key );
	}
	
	public float _GetFloat( string a_Key, float a_DefaultValue )
	{
		return GetFloat( a_Key, a_DefaultValue );
	}

	public int _GetInt( string a_Key, int a_DefaultValue )
	{
		return GetInt( a_Key, a_DefaultValue );
	}

	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public string _GetString( string a_Key, string a_DefaultValue )
	{
		return GetString( a_Key, a_DefaultValue );
	}
	
	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public bool _HasKey( string a_Key )
	{
		return HasKey( a_Key );
	}

	public void _Save()
	{
		Save();
	}

	///<summary>Can be used to undo a SetX function. Sets the key value back to never set in the local PlayerPrefs cache.</summary>
	///<param name="a_Key">For best compatibility with all platforms this should be [A-Z][a-z][0-9] with no spaces only and not start with a number.</param>
	public void _DeleteKey( string a_Key )
	{
		DeleteKey( a_Key );
	}

	///<summary>Undos all SetX functions. Reverts all values back to never set in the local PlayerPrefs cache.</summary>
	public void _DeleteAll()
	{
		DeleteAll();
	}

	public string _SaveLocationName()
	{
		return "In Memory Player Prefs";
	}
	
	/// <summary>
	/// Writes the version, then the int, float, string and bytes sections. Each section is a count
	/// followed by key and value pairs. DeserializePlayerPrefs reads in this exact order, so both
	/// must change together. For example, a single int "a" = 3 and nothing else writes 2, 1, "a",
	/// 3, 0, 0, 0.
	/// </summary>
	public static void SerializePlayerPrefs( UnitySerializer a_US )
	{
		if( null != a_US )
		{
			a_US.Serialize( SERIALIZE_VERSION );

			if( null != m_IntDictionary )
			{
				a_US.Serialize( m_IntDictionary.Count );
				foreach( KeyValuePair< string, int > intValue in m_IntDictionary )
				{
					a_US.Serialize( intValue.Key );
					a_US.Serialize( intValue.Value );
				}
			}
			else
			{
				// A null dictionary is written as a count of 0, so the reader still finds every
				// section.
				a_US.Serialize( 0 );
			}

			if( null != m_FloatDictionary )
			{
				a_US.Serialize( m_FloatDictionary.Count );
				foreach( KeyValuePair< string, float > floatValue in m_FloatDictionary )
				{
					a_US.Serialize( floatValue.Key );
					a_US.Serialize( floatValue.Value );
				}
			}
			else
			{
				a_US.Serialize( 0 );
			}
			
			if( null != m_StringDictionary )
			{
				a_US.Serialize( m_StringDictionary.Count );
				foreach( KeyValuePair< string, string > stringValue in m_StringDictionary )
				{
					a_US.Serialize( stringValue.Key );
					a_US.Serialize( stringValue.Value );
				}
			}
			else
			{
				a_US.Serialize( 0 );
			}
			
			if( null != m_BytesDictionary )
			{
				a_US.Serialize( m_BytesDictionary.Count );
				foreach( KeyValuePair< string, byte[] > bytesValue in m_BytesDictionary )
				{
					a_US.Serialize( bytesValue.Key );
					a_US.Serialize( bytesValue.Value );
				}
			}
			else
			{
				a_US.Serialize( 0 );
			}
		}
	}
	
	public static void DeserializePlayerPrefs( UnitySerializer a_US )
	{
		// A null or empty buffer resets every store to empty rather than keeping the current
		// values.
		if( null != a_US && a_US.ByteArray.Length > 0 )
		{
			int serializedVersion = a_US.DeserializeInt();
			
			// An unsupported version is only logged. Reading then continues with the current
			// layout.
			if( serializedVersion < 1 || serializedVersion > SERIALIZE_VERSION )
			{
				Debug.LogWarning( "Unsupported In Memory Player Prefs serialized version of [" + serializedVersion + "]." );
			}

			int intCount = a_US.DeserializeInt();
			m_IntDictionary = new Dictionary< string, int >();
			for( int i = 0; i < intCount; i++ )
			{
				string intKey = a_US.DeserializeString();
				int intValue = a_US.DeserializeInt();
				// Uses indexer assignment, so a duplicate key in the data keeps the last value
				// instead of throwing.
				m_IntDictionary[intKey] = intValue;
			}

			int floatCount = a_US.DeserializeInt();
			m_FloatDictionary = new Dictionary< string, float >();
			for( int i = 0; i < floatCount; i++ )
			{
				string floatKey = a_US.DeserializeString();
				float floatValue = a_US.DeserializeFloat();
				m_FloatDictionary[floatKey] = floatValue;
			}
			
			int stringCount = a_US.DeserializeInt();
			m_StringDictionary = new Dictionary< string, string >();
			for( int i = 0; i < stringCount; i++ )
			{
				string stringKey = a_US.DeserializeString();
				string stringValue = a_US.DeserializeString();
				m_StringDictionary[stringKey] = stringValue;
			}

			// Emptied before the version check, so version 1 data leaves no earlier byte values
			// behind.
			m_BytesDictionary = new Dictionary< string, byte[] >();
			if( serializedVersion >= 2 )
			{
				int bytesCount = a_US.DeserializeInt();
				for( int i = 0; i < bytesCount; i++ )
				{
					string bytesKey = a_US.DeserializeString();
					byte[] bytesValue = a_US.DeserializeByteArray();
					m_BytesDictionary[bytesKey] = bytesValue;
				}
			}
		}
		else
		{
			m_IntDictionary = new Dictionary< string, int >();
			m_FloatDictionary = new Dictionary< string, float >();
			m_StringDictionary = new Dictionary< string, string >();
			m_BytesDictionary = new Dictionary< string, byte[] >();
		}
	}
}
