/*
 * Keeps named save files in memory, each a key-to-value dictionary, and writes the current one to
 * disk in binary or JSON form. jalvibexPrefs is the entry point: it lowercases keys, blocks writes
 * while locked, and passes calls to jalvibexSaveParser. Before a value is stored,
 * jalvibexSaveParser turns it into plain data: primitives, strings, enums as int, Unity colours
 * and vectors as float dictionaries, and other objects as member dictionaries built by reflection.
 * Reads run the same steps in reverse. All calls share the static save list and the current save.
 * The current save is set at start-up, either by an ISaveSystemHandler found by reflection or by
 * the default system, which also saves in binary on quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using JALVIBEX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JALVIBEX.SaveSystem
{
	/// <summary>
	/// Marks one field or property to be copied by ParseToDict and ParseFromDict when its type has
	/// no jalvibexSaveAll.
	/// </summary>
	[AttributeUsage( AttributeTargets.Field | AttributeTargets.Property, Inherited = false, AllowMultiple = false )] //Allows us to expose classes fields & properties
	public class jalvibexSaveAttribute : Attribute
	{
	}

	/// <summary>
	/// Makes ParseToDict and ParseFromDict copy every field and property of the marked type, public
	/// or not and instance or static, with no per-member jalvibexSaveAttribute. Because Inherited
	/// is false, a subclass of a marked type is not marked itself.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct, Inherited = false, AllowMultiple = false )] //Allows us to expose all classes fields & properties
	public class jalvibexSaveAllAttribute : Attribute
	{
	}

	/// <summary>
	/// Holds one named save. BinaryFormatter writes all its fields, including m_name. The JSON
	/// opt-in writes only m_saveData, so a JSON file holds no name and has to be loaded into an
	/// existing instance.
	/// </summary>
	[Serializable]
	[JsonObject( MemberSerialization.OptIn )]
	public sealed class jalvibexSaveFile
	{
		/// <summary>
		/// Name of the save made at start-up when none exists; with FileExtension it gives the
		/// binary file Saves/jalvibexSaveFile.bfssf under the persistent data path.
		/// </summary>
		internal const string DefaultFileName = "jalvibexSaveFile";
		internal const string FileExtension   = ".bfssf";

		/// <summary>
		/// Used both as the file name on disk and as the lookup key in jalvibexSaveParser's save
		/// list.
		/// </summary>
		string m_name;


		/// <summary>
		/// Values are stored already converted: primitives, strings, ints for enums,
		/// Dictionary&lt;string, float&gt; for Unity colours and vectors, and Dictionary&lt;string,
		/// object&gt; for reflected objects.
		/// </summary>
		[JsonProperty]
		Dictionary<string, object> m_saveData;

		public string Name { get { return m_name; } }

		/// <summary>
		/// Internal, so saves are made through CreateSave, which registers them and rejects
		/// duplicate names.
		/// </summary>
		internal jalvibexSaveFile(string a_name)
		{
			m_name     = a_name;
			m_saveData = new Dictionary<string, object>();
		}

		/// <summary>
		/// Replaces the value when the key exists and adds it otherwise, so each key appears at
		/// most once.
		/// </summary>
		internal void Set( string a_key, object a_value )
		{
			if( m_saveData.ContainsKey( a_key ) )
			{
				m_saveData[a_key] = a_value;
			}
			else
			{
				m_saveData.Add( a_key, a_value );
			}
		}

		/// <summary>
		/// A missing key and a key stored with null both return null.
		/// </summary>
		internal object Get(string a_key)
		{
			if( m_saveData.ContainsKey( a_key ) )
			{
				return m_saveData[a_key];
			}

			return null;
		}

		/// <summary>
		/// Copies the keys into a new list, so callers can change the save while looping over the
		/// result.
		/// </summary>
		internal List<string> GetAllKeys()
		{
			List<string> keys = new List<string>();
			foreach( KeyValuePair<string, object> value in m_saveData )
			{
				keys.Add( value.Key );
			}

			return keys;
		}
		
		
		internal bool HasKey( string a_name )
		{
			return m_saveData.ContainsKey( a_name );
		}
        
		/// <summary>
		/// Returns false when the key was not present.
		/// </summary>
		internal bool DeleteKey( string a_name )
		{
			return m_saveData.Remove( a_name );
		}
		internal void DeleteAll()
		{
			m_saveData.Clear();
		}
	}

	/// <summary>
	/// Converts between runtime values and their stored form. The SET_ methods map a value to plain
	/// data. The GET_ methods map plain data back to a requested type. Unity Color, Color32 and
	/// Vector2/3/4 become float dictionaries keyed by their component letters.
	/// </summary>
	public static class jalvibexSaveParseMethods
	{
		/// <summary>
		/// Tries, in order: unwrapping JSON, Unity types, primitives and System value types, enums,
		/// strings, and Dictionary&lt;string, object&gt;. It returns false for null input and for
		/// any other type, and the caller then rebuilds the object by reflection.
		/// </summary>
		internal static bool GET_ParseIntoKnownTypes( object a_objectToParse, Type a_typeInfo, out object a_result )
		{
			if( a_objectToParse == null )
			{
				a_result = null;
				return false;
			}
			a_objectToParse = GET_FromJson( a_objectToParse, a_typeInfo );
			a_result = GET_ParseIntoUnityObject( a_objectToParse, a_typeInfo );
			if( a_result != null )
			{
				return true;
			}
			// Covers primitives and System value types such as decimal. Convert.ChangeType widens
			// or narrows what a JSON load gives back; for example, a stored long 7 requested as
			// int becomes 7, and a double 0.5 requested as float becomes 0.5f.
			if( a_typeInfo.IsPrimitive || ( a_typeInfo.IsValueType && a_typeInfo.Namespace == "System" ) )
			{
				a_result = Convert.ChangeType( a_objectToParse, a_typeInfo );
				if( a_result != null )
				{
					return true;
				}
			}
			// Enums are stored as int; a JSON load gives them back as long.
			if( a_typeInfo.BaseType == typeof( Enum ) )
			{
				// The result is a boxed int, not the enum value itself.
				a_result = Convert.ToInt32( a_objectToParse );
				if( a_result != null )
				{
					return true;
				}
			}
			if( a_typeInfo == typeof( string ) )
			{
				a_result = a_objectToParse.ToString();
				return true;
			}
			// Gives the caller a new top-level dictionary, so adding or removing its keys leaves
			// the stored one unchanged; nested values are still shared.
			if( a_typeInfo == typeof( Dictionary<string, object> ) && a_objectToParse is Dictionary<string, object> )
			{
				Dictionary<string, object> gotDict = (Dictionary<string, object>)a_objectToParse;
				Dictionary<string, object> newDict = new Dictionary<string, object>();
				foreach( KeyValuePair<string, object> data in gotDict )
				{
					newDict[data.Key] = data.Value;
				}
				a_result = newDict;
				return true;
			}

			return false;
		}

		/// <summary>
		/// A JSON load leaves stored dictionaries as JObject; they become the dictionaries that
		/// the binary load gives back.
		/// </summary>
		internal static object GET_FromJson( object a_objectToParse, Type a_typeInfo )
		{
			// Unity types become Dictionary<string, float> so the GET_ParseInto helpers can cast
			// them directly. Other objects become Dictionary<string, object>, whose nested objects
			// stay JObject until they pass through here again when their member is read.
			if( a_objectToParse is JObject jsonObject )
			{
				bool isUnityType = a_typeInfo == typeof( Color ) || a_typeInfo == typeof( Color32 ) || a_typeInfo == typeof( Vector2 ) || a_typeInfo == typeof( Vector3 ) || a_typeInfo == typeof( Vector4 );
				return jsonObject.ToObject( isUnityType ? typeof( Dictionary<string, float> ) : typeof( Dictionary<string, object> ) );
			}
			return a_objectToParse;
		}

		/// <summary>
		/// Picks the stored form from the value's runtime type. Null gives false with a null
		/// result. Classes, structs outside System and collections also give false, and the caller
		/// then decides whether to reflect them.
		/// </summary>
		internal static bool SET_ParseKnownTypes( object a_objectToParse, out object a_results )
		{
			a_results = null;
			if( a_objectToParse == null )
			{
				return false;
			}

			Type typeToParse = a_objectToParse.GetType();
			a_results = SET_ParseUnityObject( a_objectToParse, typeToParse );
			if( a_results != null )
			{
				return true;
			}
			if( typeToParse.IsPrimitive || ( typeToParse.IsValueType && typeToParse.Namespace == "System" ) )
			{
				a_results = Convert.ChangeType( a_objectToParse, typeToParse );
				if( a_results != null )
				{
					return true;
				}
			}
			if( typeToParse.BaseType == typeof( Enum ) )
			{
				// Enums are stored as their number; for example, a member whose underlying value
				// is 2 stores 2.
				a_results = (int)a_objectToParse;
				if( a_results != null )
				{
					return true;
				}
			}
			else if( typeToParse == typeof( string ) )
			{
				// The string branch is reached only for non-enum types because of the else.
				a_results = a_objectToParse.ToString();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns null for any type that is not a Unity colour or vector, which tells
		/// GET_ParseIntoKnownTypes to try its next case.
		/// </summary>
		static object GET_ParseIntoUnityObject( object a_objectToParse, Type a_typeInfo )
		{
			//Unity Objects must always skip
			if( a_typeInfo == typeof( Color ) || a_typeInfo == typeof( Color32 ) )
			{
				// Stored colours are always float dictionaries; a Color32 is rebuilt through
				// Unity's Color-to-Color32 conversion, which scales 0 to 1 floats to 0 to 255
				// bytes.
				return a_typeInfo == typeof( Color32 ) ? (object)(Color32)GET_ParseIntoColor( a_objectToParse ) : GET_ParseIntoColor( a_objectToParse );
			}

			if( a_typeInfo == typeof( Vector2 ) )
			{
				return Get_ParseIntoVec2( a_objectToParse );
			}

			if( a_typeInfo == typeof( Vector3 ) )
			{
				return Get_ParseIntoVec3( a_objectToParse );
			}

			if( a_typeInfo == typeof( Vector4 ) )
			{
				return Get_ParseIntoVec4( a_objectToParse );
			}
			if( a_typeInfo == typeof( UnityEngine.Object ) )
			{
				Debug.LogError( "jalvibexSave Get Parse Error: " + a_typeInfo + " is Unity Object but is unsupported, cannot return type!!!" );
			}
			return null;
		}

		static object SET_ParseUnityObject( object a_objectToParse, Type a_typeInfo )
		{
			//Unity Objects must always skip

			if( a_typeInfo == typeof( Color ) || a_typeInfo == typeof( Color32 ) )
			{
				// Color32 is widened to Color first, so both colour types share one stored form;
				// for example, Color32(255, 0, 0, 255) is stored as r=1, g=0, b=0, a=1.
				return SET_ParseUnityColor( a_objectToParse is Color32 ? (Color)(Color32)a_objectToParse : (Color)a_objectToParse );
			}

			if( a_typeInfo == typeof( Vector2 ) )
			{
				return Set_ParseVector2( (Vector2)a_objectToParse );
			}

			if( a_typeInfo == typeof( Vector3 ) )
			{
				return Set_ParseVector3( (Vector3)a_objectToParse );
			}

			if( a_typeInfo == typeof( Vector4 ) )
			{
				return Set_ParseVector4( (Vector4)a_objectToParse );
			}
			if( a_typeInfo == typeof( UnityEngine.Object ) )
			{
				Debug.LogError( "jalvibexSave Parse Error: " + a_typeInfo + " is Unity Object but is unsupported, cannot parse!!!" );
			}
			return null;
		}

		/// <summary>
		/// Expects a Dictionary&lt;string, float&gt;, either restored by the binary load or made by
		/// GET_FromJson. A missing component key throws KeyNotFoundException.
		/// </summary>
		static Color GET_ParseIntoColor( object a_retrievedDict )
		{
			Dictionary<string, float> dict = (Dictionary<string, float>)a_retrievedDict;
			return new Color( dict["r"], dict["g"], dict["b"], dict["a"] );
		}
		
		static Dictionary<string, float> SET_ParseUnityColor( Color a_color )
		{
			Dictionary<string, float> results = new Dictionary<string, float>();
			results.Add( "r", a_color.r );
			results.Add( "g", a_color.g );
			results.Add( "b", a_color.b );
			results.Add( "a", a_color.a );
			return results;
		}

		static Vector2 Get_ParseIntoVec2( object a_retrievedDict )
		{
			Dictionary<string, float> dict = (Dictionary<string, float>)a_retrievedDict;
			return new Vector2( dict["x"], dict["y"] );
		}

		static Dictionary<string, float> Set_ParseVector2( Vector2 vector )
		{
			Dictionary<string, float> results = new Dictionary<string, float>();
			results.Add( "x", vector.x );
			results.Add( "y", vector.y );
			return results;
		}

		static Vector3 Get_ParseIntoVec3( object a_retrievedDict )
		{
			Dictionary<string, float> dict = (Dictionary<string, float>)a_retrievedDict;
			return new Vector3( dict["x"], dict["y"], dict["z"] );
		}

		static Dictionary<string, float> Set_ParseVector3( Vector3 vector )
		{
			Dictionary<string, float> results = new Dictionary<string, float>();
			results.Add( "x", vector.x );
			results.Add( "y", vector.y );
			results.Add( "z", vector.z );
			return results;
		}

		static Vector4 Get_ParseIntoVec4( object a_retrievedDict )
		{
			Dictionary<string, float> dict = (Dictionary<string, float>)a_retrievedDict;
			return new Vector4( dict["x"], dict["y"], dict["z"], dict["w"] );
		}

		static Dictionary<string, float> Set_ParseVector4( Vector4 vector )
		{
			Dictionary<string, float> results = new Dictionary<string, float>();
			results.Add( "x", vector.x );
			results.Add( "y", vector.y );
			results.Add( "z", vector.z );
			results.Add( "w", vector.w );
			return results;
		}
	}

	/// <summary>
	/// Handles the saving and loading of data
	/// </summary>
	public sealed class jalvibexSaveParser
	{
		/// <summary>
		/// Every save known in memory, at most one per name, since CreateSave rejects duplicates
		/// and the binary load replaces entries with the same name.
		/// </summary>
		static List<jalvibexSaveFile> m_saveFiles    = new List<jalvibexSaveFile>();
		/// <summary>
		/// Binary and JSON saves are written here. The Synced and Local folders are only listed by
		/// GetSavedFileInfo and cleared by DeleteFile.
		/// </summary>
		const  string            m_saveFolder              = "/Saves/";
		const  string            m_saveFolderSynced        = "/Saves/Synced/";
		const  string            m_saveFolderLocal         = "/Saves/Local/";
		/// <summary>
		/// The target of every get, set and delete. It stays null until initialisation or a handler
		/// sets it, and the calls that use it, except HasKey, throw on null.
		/// </summary>
		static jalvibexSaveFile       m_currentSave = null;

		static jalvibexSaveFile CurrentSave
		{
			get { return m_currentSave; }
		}

		/// <summary>
		/// Unity calls this once when the game starts (after the first scene loads, by default).
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		static void InitialiseOnApplicationStart()
		{
			Initialise();
		}

		/// <summary>
		/// Subscribed only by InitialiseDefaultSystem, so with an override handler nothing is
		/// written on quit.
		/// </summary>
		static void OnApplicationQuitting()
		{
			SaveBinaryToDisk( CurrentSave );
		}

		#region Cross-Platform Storage System
		public static event Action<string> StorageCheck = delegate { };

		public static event Action<string, byte[], Action<bool>> SaveDataSynced = delegate { };

		public static event Action<string, Action<bool, byte[]>> LoadDataSynced = delegate { };

		#endregion


		#region Event System
		/// <summary>
		/// Both set events receive the value as passed, before it is converted for storage.
		/// </summary>
		public delegate void SetDelegate(string a_key, object a_value, object a_CustomData);
		public static event SetDelegate PreSetEvent;
		public static event SetDelegate PostSetEvent;

		public delegate void GetDelegate( string a_key, Type a_typeInfo );
		public static event GetDelegate PreGetEvent;

		public delegate void DeleteDelegate( string a_Key );
		public static event DeleteDelegate DeleteKeyEvent;

		public static event Action DeleteAllEvent;
		#endregion

		/// <summary>
		/// An override handler whose UseOverrideSaveSystem is true replaces the default set-up
		/// completely. It then has to make a save current itself, through CreateSave or
		/// SetCurrentSave, before any get or set.
		/// </summary>
		static void Initialise()
		{
			ISaveSystemHandler overrideSaveSystem = GetInstanceClassThatImplement<ISaveSystemHandler>();

			if( overrideSaveSystem != null && overrideSaveSystem.UseOverrideSaveSystem )
			{
				overrideSaveSystem.Initialise();
				return;
			}
			InitialiseDefaultSystem();
		}

		/// <summary>
		/// Scans every type in every loaded assembly and creates an instance of each type
		/// assignable to T, other than T itself, through its parameterless constructor. More than
		/// one match throws; no match returns null.
		/// </summary>
		static T GetInstanceClassThatImplement<T>() where T : class
		{
			List<T> outVars = new List<T>();
			Type typeToGet = typeof(T);

			foreach( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
			{
				foreach( Type type in assembly.GetTypes() )
				{
					if( type == typeToGet )
					{
						continue;
					}

					if( typeToGet.IsAssignableFrom( type ) )
					{
						T result = Activator.CreateInstance(type) as T;
						if( result != null )
						{
							outVars.Add( result );
						}
						else
						{
							Debug.LogError( $"[{nameof(jalvibexSaveParser)}] Error creating instance for type [{type}] as a type [{typeToGet}]." );
						}
					}
				}
			}

			if( outVars.Count > 1 )
			{
				
				throw new Exception( $"[{nameof(jalvibexSaveParser)}] Multiple classes implementing ISaveSystemHandler interface!!!" );
			}

			if( outVars.Count == 1 )
			{
				return outVars.ElementAt( 0 );
			}

			return default;
		}

		/// <summary>
		/// On a first run the folders are made and a new default save becomes current; otherwise the
		/// first known save, or a new default one, becomes current and is replaced by its disk copy if
		/// one exists.
		/// </summary>
		static void InitialiseDefaultSystem()
		{
			Debug.LogError( "Initializing Default System..." );
			Application.quitting += OnApplicationQuitting;
			if( Directory.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder ) )
			{
				//Attempt to load last save file
				if( m_currentSave == null)
				{
					if( m_saveFiles.Count > 0 )
					{
						m_currentSave = m_saveFiles[0];
					}
					else
					{
						CreateSave( jalvibexSaveFile.DefaultFileName );
					}
				}
				// Runs even when a current save already exists. If a matching file loads, it
				// replaces the in-memory save; if not, the in-memory save stays current.
				LoadFileBinaryFromDisk( ref m_currentSave );
			}
			else
			{
				Debug.LogError( "Initializing Folder Structure..." );
				Directory.CreateDirectory( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder );
				Directory.CreateDirectory( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced );
				Directory.CreateDirectory( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderLocal );
				if( m_currentSave == null )
					CreateSave( jalvibexSaveFile.DefaultFileName );
			}
		}

		/// <summary>
		/// Writes to Saves/&lt;Name&gt;.bfssf and creates the Saves folder if needed. Any failure
		/// is rethrown as a new Exception that carries the file name and the original message.
		/// </summary>
		public static void SaveBinaryToDisk( jalvibexSaveFile a_fileToSave )
		{
			try
			{
				if( !Directory.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder ) )
				{
					Directory.CreateDirectory( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder );
				}
				Stream      saveFileStream = File.Open( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_fileToSave.Name + jalvibexSaveFile.FileExtension, FileMode.OpenOrCreate );
				IFormatter  formatter      = new BinaryFormatter();
				formatter.Serialize( saveFileStream, a_fileToSave );
				saveFileStream.Close();
			}
			catch( Exception e )
			{
				throw new Exception( $"[{nameof(jalvibexSaveParser)}] Error saving file: " + a_fileToSave.Name + "\n" + e.Message );
			}
		}

		/// <summary>
		/// Returns false when there is no file. On success, the deserialised save replaces the
		/// argument, becomes current and takes the place of any save with the same name in
		/// m_saveFiles. On an exception it logs and returns false, leaving the argument and the
		/// current save as they were.
		/// </summary>
		public static bool LoadFileBinaryFromDisk( ref jalvibexSaveFile a_saveFileToLoad )
		{
			if( File.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_saveFileToLoad.Name + jalvibexSaveFile.FileExtension ) )
			{
				try
				{
					if( !Directory.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder ) )
					{
						return false;
					}

					IFormatter formatter      = new BinaryFormatter();
					// The binder limits which types the stream may create; a refused type makes
					// Deserialize throw, which the catch below turns into a false result.
					formatter.Binder = new SaveFileBinder();
					Stream     saveFileStream = File.Open( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_saveFileToLoad.Name + jalvibexSaveFile.FileExtension, FileMode.Open );
					a_saveFileToLoad = (jalvibexSaveFile)formatter.Deserialize( saveFileStream );

					m_currentSave = a_saveFileToLoad;
					m_saveFiles.RemoveAll( new Predicate<jalvibexSaveFile>( save => save.Name == m_currentSave.Name ) );
					m_saveFiles.Add( m_currentSave );
					saveFileStream.Close();
					return true;
				}
				catch( Exception e )
				{
					Debug.LogError( $"[{nameof(jalvibexSaveParser)}] Error loading file: " + JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_saveFileToLoad.Name + jalvibexSaveFile.FileExtension + "\n" + e );
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Decides which types a binary save may contain. It accepts the save file type, string,
		/// primitives, enums, arrays of accepted types, non-generic System value types, comparer
		/// types from System.Collections.Generic (which a serialised Dictionary records), and
		/// Dictionary, List and KeyValuePair whose type arguments are object or accepted. For
		/// example, Dictionary&lt;string, float&gt; passes, while List&lt;SomeClass&gt; is refused.
		/// </summary>
		sealed class SaveFileBinder : SerializationBinder
		{
			public override Type BindToType( string a_assemblyName, string a_typeName )
			{
				// jalvibexSaveFile matches by full name whatever assembly the stream records; other
				// unknown names resolve to null and are refused.
				Type type = a_typeName == typeof(jalvibexSaveFile).FullName ? typeof(jalvibexSaveFile) : Type.GetType( a_typeName + ", " + a_assemblyName, false );
				if( type == null || !IsAllowed( type ) )
				{
					throw new SerializationException( $"[{nameof(jalvibexSaveParser)}] Type not allowed in save file: " + a_typeName );
				}
				return type;
			}

			static bool IsAllowed( Type a_type )
			{
				if( a_type == typeof(jalvibexSaveFile) || a_type == typeof(string) || a_type.IsPrimitive || a_type.IsEnum )
				{
					return true;
				}
				if( a_type.IsArray )
				{
					return IsAllowed( a_type.GetElementType() );
				}
				if( a_type.IsValueType && a_type.Namespace == "System" && !a_type.IsGenericType )
				{
					return true;
				}
				if( a_type.Namespace == "System.Collections.Generic" && typeof(System.Collections.IEqualityComparer).IsAssignableFrom( a_type ) )
				{
					return true;
				}
				if( a_type.IsGenericType )
				{
					Type definition = a_type.GetGenericTypeDefinition();
					if( definition == typeof(Dictionary<,>) || definition == typeof(List<>) || definition == typeof(KeyValuePair<,>) )
					{
						// object counts as an argument here because Dictionary<string, object> is
						// what every save holds; each concrete value inside it is still checked
						// when the stream names its type.
						return a_type.GetGenericArguments().All( a => a == typeof(object) || IsAllowed( a ) );
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Writes only m_saveData as indented JSON to Saves/&lt;Name&gt;.json and overwrites any
		/// existing file. It relies on the Saves folder already existing.
		/// </summary>
		public static void SaveJSONtoDisk( jalvibexSaveFile a_fileToSave )
		{
			string json = JsonConvert.SerializeObject( a_fileToSave, Newtonsoft.Json.Formatting.Indented );
			File.WriteAllText( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_fileToSave.Name + ".json", json );
		}

		/// <summary>
		/// Fills the passed instance instead of making a new one, so its Name is kept. With
		/// Json.NET's default reuse of the existing dictionary, keys missing from the file keep
		/// their in-memory values. The loaded values come back as long, double or JObject, which
		/// GET_FromJson and Convert.ChangeType handle on read. m_saveFiles is not updated.
		/// </summary>
		public static bool LoadFileJSONfromDisk( ref jalvibexSaveFile a_saveFileToLoad )
		{
			if( File.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_saveFileToLoad.Name + ".json" ) == false )
			{
				return false;
			}

			string fileContents = File.ReadAllText( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_saveFileToLoad.Name + ".json" );

			JsonConvert.PopulateObject( fileContents, a_saveFileToLoad );
			m_currentSave = a_saveFileToLoad;
			return true;
		}

		/// <summary>
		/// Lists files in Saves/Synced, or in Saves/Local when a_Local is true; the main Saves
		/// folder is not searched. Directory.GetFiles throws if that folder does not exist.
		/// </summary>
		public static FileInfo[] GetSavedFileInfo(bool a_Local = false)
		{
			FileInfo[] dirInfo = null;

			string[] files                                                                                                                              = null;
			files = Directory.GetFiles( JALVIBEXApplication.ConsoleSafePersistentDataPath + ((a_Local) ? m_saveFolderLocal : m_saveFolderSynced ) );

			dirInfo = new FileInfo[files.Length];
			for( int i = 0; i < files.Length; i++ )
			{
				dirInfo[i] = new FileInfo( files[i] );
			}
			return dirInfo;
		}
		
		public static void DeleteFileFromDisk( jalvibexSaveFile a_fileToRemove )
		{
			DeleteFile( a_fileToRemove.Name );
		}

		public static void DeleteFileFromDisk( string a_fileNameToRemove )
		{
			DeleteFile( a_fileNameToRemove );
		}

		/// <summary>
		/// Removes &lt;name&gt;.bfssf from the main, Synced and Local folders wherever it exists.
		/// JSON copies and the in-memory save are left alone; DeleteSave handles the in-memory
		/// save.
		/// </summary>
		static void DeleteFile( string a_fileName )
		{
			if( File.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_fileName + jalvibexSaveFile.FileExtension ) )
			{
				File.Delete( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolder + a_fileName + jalvibexSaveFile.FileExtension );
			}

			if( File.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced + a_fileName + jalvibexSaveFile.FileExtension ) )
			{
				File.Delete( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderSynced + a_fileName + jalvibexSaveFile.FileExtension );
			}

			if( File.Exists( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderLocal + a_fileName + jalvibexSaveFile.FileExtension ) )
			{
				File.Delete( JALVIBEXApplication.ConsoleSafePersistentDataPath + m_saveFolderLocal + a_fileName + jalvibexSaveFile.FileExtension );
			}
		}

		/// <summary>
		/// Throws on a name already in m_saveFiles. The new, empty save becomes current at once,
		/// replacing the previous current save for all later gets and sets.
		/// </summary>
		public static jalvibexSaveFile CreateSave( string a_saveName )
		{
			var save = GetSave( a_saveName );
			if( save != null )
			{
				throw new Exception( "Cannot create save files with the same name!" );
			}
			save = new jalvibexSaveFile( a_saveName );
			m_saveFiles.Add( save );
			m_currentSave = save;
			return save;
		}

		/// <summary>
		/// Returns false and keeps the current save when no save has that name.
		/// </summary>
		public static bool SetCurrentSave( string a_saveInstanceName )
		{
			jalvibexSaveFile save = GetSave( a_saveInstanceName );
			if( save != null )
			{
				SetCurrentSave( save );
				return true;
			}
			return false;
		}

		internal static void SetCurrentSave( jalvibexSaveFile a_saveInstance )
		{
			m_currentSave = a_saveInstance;
		}

		public static jalvibexSaveFile GetSave( string a_saveName )
		{
			return m_saveFiles.Find( s => s.Name == a_saveName );
		}

		public static bool DeleteSave( string a_saveName )
		{
			jalvibexSaveFile data = m_saveFiles.Find( obj => obj.Name == a_saveName );
			if( data != null )
			{
				return DeleteSave( data );
			}

			return false;
		}

		/// <summary>
		/// Removes the save from memory only; files on disk remain, and m_currentSave can still
		/// refer to it.
		/// </summary>
		internal static bool DeleteSave( jalvibexSaveFile a_saveFileToDelete )
		{
			return m_saveFiles.Remove( a_saveFileToDelete );
		}

		/// <summary>
		/// Returns the stored form unconverted; for example, a Vector3 comes back as a
		/// Dictionary&lt;string, float&gt;.
		/// </summary>
		public static object GetValue( string a_key )
		{
			return CurrentSave.Get( a_key );
		}

		/// <summary>
		/// Stores the value as given, with no conversion and no events. A value of a type the
		/// binder refuses will make the next binary load of this save fail.
		/// </summary>
		public static void SetValue( string a_key, object a_value )
		{
			CurrentSave.Set( a_key, a_value );
		}

		public static List<string> GetAllKeys()
		{
			return CurrentSave.GetAllKeys();
		}


		/// <summary>
		/// Order is: pre event, convert, store, post event. If conversion throws, PreSetEvent has
		/// already fired and PostSetEvent does not fire.
		/// </summary>
		internal static void Set(string a_key, object a_value, object a_CustomData = null)
		{
			if(PreSetEvent != null)
			{
				PreSetEvent( a_key, a_value, a_CustomData );
			}

			CurrentSave.Set( a_key, ParseObjectForDict( a_value ) );

			if(PostSetEvent != null)
			{
				PostSetEvent( a_key, a_value, a_CustomData );
			}
		}

		internal static bool HasKey(string a_key)
		{
			if( CurrentSave == null )
				return false;

			return CurrentSave.HasKey( a_key );
		}

		/// <summary>
		/// A missing key passes null on, which ParseFromDict turns into null for string or into a
		/// new default instance for other types.
		/// </summary>
		internal static T GetValue<T>(string a_key)
		{
			
			if( PreGetEvent != null )
			{
				PreGetEvent( a_key, typeof(T) );
			}
			object retrievedObj = CurrentSave.Get( a_key );
			return ParseObjectFromDict<T>( retrievedObj );
		}

		internal static bool DeleteKey(string a_key)
		{
			if( DeleteKeyEvent != null )
			{
				DeleteKeyEvent( a_key );
			}
			return CurrentSave.DeleteKey( a_key );
		}

		/// <summary>
		/// The event fires after the data is cleared, while DeleteKeyEvent fires before its key is
		/// removed.
		/// </summary>
		internal static void DeleteAll()
		{
			CurrentSave.DeleteAll();
			if( DeleteAllEvent != null )
			{
				DeleteAllEvent();
			}
		}

		/// <summary>
		/// Goes straight to ParseFromDict, which still tries the known types before reflecting.
		/// </summary>
		public static T GetObjectFromDictionary<T>( object a_ObjectToParse )
		{
			return ParseFromDict<T>( a_ObjectToParse );
		}

		public static object GetDictionaryFromObject( object a_ObjectToParse )
		{
			return ParseObjectForDict( a_ObjectToParse );
		}

		/// <summary>
		/// Interfaces are neither classes nor value types, so they reach the exception.
		/// </summary>
		static T ParseObjectFromDict<T>( object a_objectToParse )
		{
			Type typeInfo = typeof(T);
			if( jalvibexSaveParseMethods.GET_ParseIntoKnownTypes( a_objectToParse, typeInfo, out object results ) )
			{
				return (T)results;
			}

			if( typeInfo.IsClass || typeInfo.IsValueType )
			{
				return ParseFromDict<T>( a_objectToParse );
			}

			throw new Exception( "[jalvibexSaveParser] Unable to retrieve type: " + typeInfo + " is not supported!!!" );
		}

		/// <summary>
		/// Null passes through and is stored as null. Dictionaries other than Dictionary&lt;string,
		/// object&gt; throw. Any other class or struct is reflected into a member dictionary.
		/// </summary>
		static object ParseObjectForDict( object a_objectToParse )
		{
			if( jalvibexSaveParseMethods.SET_ParseKnownTypes( a_objectToParse, out object results ) )
			{
				return results;
			}

			if( a_objectToParse == null )
			{
				return null;
			}

			Type typeInfo = a_objectToParse.GetType();
			if( typeInfo.IsGenericType && typeInfo.GetGenericTypeDefinition() == typeof(Dictionary<,>) && typeInfo != typeof(Dictionary<string, object>) )
			{
				throw new Exception( $"[{nameof(jalvibexSaveParser)}] Cannot currently parse dictionary objects! Not implemented!" );
			}

			if( typeInfo.IsClass || typeInfo.IsValueType )
			{
				return ParseToDict( a_objectToParse );
			}

			throw new Exception( $"[{nameof(jalvibexSaveParser)}] Unable to parse provided object to dict: " + typeInfo + " not supported!!" );
		}

		//=============================
		// DECONSTRUCT OBJECT METHODS
		//=============================

		static Dictionary<string, object> ParseToDict( object a_classInstance )
		{
			if( a_classInstance is Dictionary<string, object> dict )
			{
				return dict;
			}

			Dictionary<string, object> dictionary = new Dictionary<string, object>();

			Type typeInfo = a_classInstance.GetType();
			if( typeInfo.IsClass )
			{ //if class
				if( typeInfo.GetConstructor( Type.EmptyTypes ) == null )
				{
					throw new Exception( $"{nameof(jalvibexSaveParser)}: Classes must have a public default parameterless constructor defined!" );
				}
			}

			IEnumerable<PropertyInfo> infoProp;
			IEnumerable<FieldInfo>    infoField;
			if( Attribute.IsDefined( typeInfo, typeof(jalvibexSaveAllAttribute) ) ) //If save all attribute
			{
				// With SaveAll, the compiler's hidden backing field of each auto-property is
				// collected as well, so that value is stored under both names. Static members are
				// included too.
				infoProp  = typeInfo.GetProperties( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );
				infoField = typeInfo.GetFields( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );
			}
			else //If save only some                                                                //Get all properties in the class
			{
				infoProp  = typeInfo.GetProperties( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ).Where( p => p.IsDefined( typeof(jalvibexSaveAttribute), false ) );                              //Get all fields in the class
				infoField = typeInfo.GetFields( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ).Where( f => f.IsDefined( typeof(jalvibexSaveAttribute), inherit: false ) ); //Where they ahve the attribute we need
			}

			// Only values that SET_ParseKnownTypes accepts are stored; nested classes, lists and
			// dictionaries held in members are skipped with a warning instead of being reflected.
			foreach( PropertyInfo prop in infoProp ) //For each of the filtered properties
			{
				if(jalvibexSaveParseMethods.SET_ParseKnownTypes( prop.GetValue(a_classInstance, null), out object parsedObj))
				{
					dictionary.Add( prop.Name, parsedObj );
				}
				else
				{
					Debug.LogWarning( $"[{nameof(jalvibexSaveParser)}] Skipping parsing " + prop.Name );
				}
			}

			foreach(FieldInfo field in infoField)
			{
				if(jalvibexSaveParseMethods.SET_ParseKnownTypes(field.GetValue(a_classInstance), out object parsedObj ))
				{
					dictionary.Add( field.Name, parsedObj );
				}
				else
				{
					Debug.LogWarning( $"[{nameof(jalvibexSaveParser)}] Skipping parsing " + field.Name );
				}
			}
			return dictionary;
		}

		//=============================
		// RECONSTRUCT OBJECT METHODS
		//=============================
		static T ParseFromDict<T>( object a_retrievedObj)
		{
			Type typeInfo = typeof(T);

			//==========================
			// VALUE IS NULL IN DICT
			//==========================
			if( a_retrievedObj == null ) //If object is null
			{
				//As strings are special snowflakes and dumb......
				if( typeInfo == typeof(string) ) //If it's a string.....
				{
					return (T)(object)( a_retrievedObj as string ); //return the null as a string object!
				}
				// Activator.CreateInstance needs a parameterless constructor; for a value type
				// this gives its zero value.
				return (T)Activator.CreateInstance( typeInfo ); //create us a new one!
			}
			
			a_retrievedObj = jalvibexSaveParseMethods.GET_FromJson( a_retrievedObj, typeInfo );
			if(jalvibexSaveParseMethods.GET_ParseIntoKnownTypes(a_retrievedObj, typeInfo, out object result))
			{
				return (T)result;
			}

			//For non-primitive types
			if( typeInfo.IsClass && typeInfo != typeof(string) && typeInfo.GetConstructor( Type.EmptyTypes ) == null )
			{
				throw new Exception( $"[{nameof(jalvibexSaveParser)}] " + typeInfo + " class must have a public default parameterless constructor defined!" );
			}


			Dictionary<string, object> dict = a_retrievedObj as Dictionary<string, object>;


			IEnumerable<PropertyInfo> infoProp;
			IEnumerable<FieldInfo>    infoField;
			if( Attribute.IsDefined( typeInfo, typeof(jalvibexSaveAllAttribute) ) ) //If save all attribute
			{
				infoProp = typeInfo.GetProperties( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );
				infoField = typeInfo.GetFields( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );

			}
			else //If save only some         //Get all properties in the class                                                                                                                   //Where they have the attribute we need
			{
				infoProp           = typeInfo.GetProperties( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ).Where( p => p.IsDefined( typeof(jalvibexSaveAttribute), inherit: false ) ); //Where they ahve the attribute we need
				infoField = typeInfo.GetFields( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ).Where( f => f.IsDefined( typeof(jalvibexSaveAttribute), inherit: false ) ); //Where they ahve the attribute we need
			}

			// The instance is kept boxed as object, so for a struct T the SetValue calls below
			// change this box rather than a copy, and the final unboxing returns the filled value.
			object results = (T)Activator.CreateInstance( typeInfo ); //create the retrieved object!

			foreach( PropertyInfo prop in infoProp ) //For each of the filtered properties
			{
				// Properties without a setter are skipped even when the dictionary holds their
				// value.
				if( !prop.CanWrite )
				{
					continue;
				}
				if( dict.ContainsKey( prop.Name ) )
				{
					
					if(jalvibexSaveParseMethods.GET_ParseIntoKnownTypes( dict[prop.Name], prop.PropertyType, out object parsedObj ))
					{
						prop.SetValue(results, parsedObj, null);
						continue;
					}
					Debug.LogError( $"[{nameof(jalvibexSaveParser)}] Unable to parse " + prop.PropertyType + " on retrieval!" );
				}
				else
				{
					Debug.LogWarning( $"[{nameof(jalvibexSaveParser)}] Skipping unfound property: " + prop.Name );
				}
			}
			
			foreach(FieldInfo field in infoField)
			{
				if(dict.ContainsKey(field.Name))
				{
					if(jalvibexSaveParseMethods.GET_ParseIntoKnownTypes(dict[field.Name], field.FieldType, out object parsedObj) )
					{
						field.SetValue(results, parsedObj);
						continue;
					}
					Debug.LogError( $"[{nameof(jalvibexSaveParser)}] Unable to parse " + field.FieldType + " on retrieval!" );
				}
				else
				{
					Debug.LogWarning( $"[{nameof(jalvibexSaveParser)}] Skipping unfound field: " + field.Name );
				}
			}

			return (T)results;

		}
	}

	/// <summary>
	/// Public key-value front end. Every key is lowercased, so "Score" and "score" name the same
	/// entry. Locking blocks Set only; gets, key deletes and DeleteAll still run.
	/// </summary>
	public static class jalvibexPrefs
	{
		static bool m_Locked;
		static Action m_onUnlock;
		public static bool Locked
		{
			get { return m_Locked; }
		}

		public static Action OnUnlock
		{
			get { return m_onUnlock; }
			// While locked, the assigned delegate is added to a queue that Unlock runs. While
			// unlocked, it runs at once and is not kept.
			set
			{
				if( m_Locked )
					m_onUnlock += value;
				else
					value?.Invoke();
			}
		}

		public static void Lock()
		{
			m_Locked = true;
		}

		public static void Unlock()
		{
			m_Locked = false;
			// Runs after m_Locked is cleared, so queued callbacks can call Set. The queue is
			// emptied once they have all run.
			OnUnlock?.Invoke();
			m_onUnlock = null;
		}

		public static void Set( string a_key, object a_value, object a_CustomData = null )
		{
			if(m_Locked)
			{
				Debug.LogError("[jalvibexPrefs] are LOCKED :: Cannot set key " + a_key);
				return;
			}
			a_key = a_key.ToLower();
			jalvibexSaveParser.Set( a_key, a_value, a_CustomData );
		}

		/// <summary>
		/// Throws when the key is missing, and also when there is no current save, because HasKey
		/// then returns false.
		/// </summary>
		public static T GetValue<T>( string a_key )
		{
			a_key = a_key.ToLower();
			if( jalvibexSaveParser.HasKey( a_key ) == false )
			{
				throw new Exception( "Error, key doesn't exist" );
			}

			return jalvibexSaveParser.GetValue<T>( a_key );
		}

		public static bool HasKey( string a_key )
		{
			a_key = a_key.ToLower();
			return jalvibexSaveParser.HasKey( a_key );
		}

		public static bool DeleteKey( string a_key )
		{
			a_key = a_key.ToLower();
			return jalvibexSaveParser.DeleteKey( a_key );
		}

		public static void DeleteAll()
		{
			jalvibexSaveParser.DeleteAll();
		}

	}
}
