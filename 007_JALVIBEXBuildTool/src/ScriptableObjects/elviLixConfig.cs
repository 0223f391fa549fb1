using UnityEngine;

namespace JALVIBEX.BuildTool.ScriptableObjects
{
    public class elviLixConfig : ScriptableObject
    {
		static elviLixConfig m_Instance;

		public static elviLixConfig Instance
		{
			get
			{
				if (m_Instance == null)
				{
					// The asset must be named "elviLixConfig" and sit at the root of a Resources
					// folder. If it is missing, an in-memory instance with the defaults below is
					// used.
					m_Instance = Resources.Load<elviLixConfig>(nameof(elviLixConfig));

					if (m_Instance == null)
						m_Instance = ScriptableObject.CreateInstance<elviLixConfig>();
				}

				return m_Instance;
			}
		}

		/// <summary>
		/// A saved asset keeps its own serialized values. Changing these initializers only affects
		/// new assets and the in-memory fallback.
		/// </summary>
		[Header("Build Tool Scene Data")]
        [SerializeField]
        string m_Scene_Blank = "scBlankScene";
        [SerializeField]
        string m_Scene_PreMainMenu = "scPreMainMenu";
        [SerializeField]
        string m_Scene_MainMenu = "scMainMenu";

        [Header("Secure Player Prefs Values")]
        [SerializeField]
        string m_SecurePlayerPrefsKey = "com.examplestudio.projectname";
        [SerializeField]
        string m_SecurePlayerPrefsPrefix = "jalvibex";


	    public string SceneBlank { get { return m_Scene_Blank; } }
	    public string ScenePreMainMenu { get { return m_Scene_PreMainMenu; } }
	    public string SceneMainMenu { get { return m_Scene_MainMenu; } }
		public string SecurePlayerPrefsKey { get { return m_SecurePlayerPrefsKey; } }
		public string SecurePlayerPrefsPrefix { get { return m_SecurePlayerPrefsPrefix; } }
	}
}
