using System;

/// <summary>
/// The one place the game keeps its settings and saves. Values go to a store: InMemoryPlayerPrefs,
/// whose contents travel as one blob (SerializePlayerPrefsToBytes / DeserializePlayerPrefs) to the
/// platform's storage, or Unity PlayerPrefs on the platforms that ForceUnityPrefs.
/// With auto-save on (the default), every change is saved at once; a save raises
/// OnConsolePlayerPrefsSaved, which lets the owner of the platform storage write the blob. With
/// auto-save off (e.g. before a user has signed in), changes stay in the store and no event is raised.
/// </summary>
public static class ConsolePlayerPrefs
{
	private static IPlayerPrefs m_PlayerPrefs = new InMemoryPlayerPrefs();

	private static bool m_AutoSave = true;

	public static event Action OnConsolePlayerPrefsSaved;

	/// <summary>
	/// Keeps values in Unity PlayerPrefs from now on, for platforms where that is the storage.
	/// </summary>
	public static void ForceUnityPrefs()
	{
		if( !( m_PlayerPrefs is UnityPlayerPrefs ) )
		{
			m_PlayerPrefs = new UnityPlayerPrefs();
		}
	}

	public static void EnableAutoSave()
	{
		m_AutoSave = true;
	}

	public static void DisableAutoSave()
	{
		m_AutoSave = false;
	}

	public static bool HasKey( string a_Key )
	{
		return m_PlayerPrefs._HasKey( a_Key );
	}

	public static int GetInt( string a_Key )
	{
		return m_PlayerPrefs._GetInt( a_Key );
	}

	public static string GetString( string a_Key )
	{
		return m_PlayerPrefs._GetString( a_Key );
	}

	/// <summary>
	/// Null when nothing is stored under the key.
	/// </summary>
	public static byte[] GetBytes( string a_Key )
	{
		return m_PlayerPrefs._GetBytes( a_Key );
	}

	public static void SetInt( string a_Key, int a_Value )
	{
		m_PlayerPrefs._SetInt( a_Key, a_Value );
		Changed();
	}

	public static void SetString( string a_Key, string a_Value )
	{
		m_PlayerPrefs._SetString( a_Key, a_Value );
		Changed();
	}

	public static void SetBytes( string a_Key, byte[] a_Value )
	{
		m_PlayerPrefs._SetBytes( a_Key, a_Value );
		Changed();
	}

	public static void DeleteKey( string a_Key )
	{
		m_PlayerPrefs._DeleteKey( a_Key );
		Changed();
	}

	public static void DeleteAll()
	{
		m_PlayerPrefs._DeleteAll();
		Changed();
	}

	/// <summary>
	/// Saves the store; with auto-save on, also tells OnConsolePlayerPrefsSaved.
	/// </summary>
	public static void Save()
	{
		m_PlayerPrefs._Save();

		if( m_AutoSave && OnConsolePlayerPrefsSaved != null )
		{
			OnConsolePlayerPrefsSaved();
		}
	}

	/// <summary>
	/// The in-memory prefs as one blob.
	/// </summary>
	public static byte[] SerializePlayerPrefsToBytes()
	{
		UnitySerializer serializer = new UnitySerializer();
		InMemoryPlayerPrefs.SerializePlayerPrefs( serializer );
		return serializer.ByteArray;
	}

	/// <summary>
	/// Replaces the in-memory prefs with the blob's contents; null or empty data leaves them empty.
	/// A damaged blob throws.
	/// </summary>
	public static void DeserializePlayerPrefs( byte[] a_Bytes )
	{
		InMemoryPlayerPrefs.DeserializePlayerPrefs( null == a_Bytes ? null : new UnitySerializer( a_Bytes ) );
	}

	private static void Changed()
	{
		if( m_AutoSave )
		{
			Save();
		}
	}
}
