using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Events;


public enum JALVIBEXQualityLevel
{
    Low = 0,
    Medium = 1,
    High = 2,
    Ultra = 3,
}

public class JALVIBEXQuality : MonoBehaviour {

    public static QualityLevel m_Low = QualityLevel.Simple;
    public static QualityLevel m_Medium = QualityLevel.Good;
    public static QualityLevel m_High = QualityLevel.Beautiful;
    public static QualityLevel m_UltraHigh = QualityLevel.Fantastic;

	public static bool m_NvidiaHack = false;

    private static ArrayList highPerformanceDevices = new ArrayList();
	private static ArrayList standardPerformanceDevices = new ArrayList();
	private static ArrayList lowPerformanceDevices = new ArrayList();

    private static bool m_IsPrepped = false;
	private static bool m_AndroidAttributesPrepated = false;

	private static ShaderLODSettings m_ShaderLODSetings = null;
	private static QualityAdaption m_QualityAdaption = null;
    private static PostQualitySetting m_PostQualitySetting = null;

    private static JALVIBEXQualityLevel m_internalQualityLevel;
    private const string QUALITY_SETTING_PPREF_KEY = "CurrentQualitySettingSecurePlayerPrefs_v02";
    public static event UnityAction<JALVIBEXQualityLevel> m_qualityChangedEvent;

    public static bool IsLowPerformanceDevice()
    {
        PrepareAttributes();
        return false;
    }

    public static bool IsStandardPerformanceDevice()
	{
        PrepareAttributes();
        return false;
    }
	
	public static bool IsHighPerformanceDevice()
	{
        PrepareAttributes();
        return false;
    }

    public static bool IsUltraHighPerformanceDevice()
    {
        PrepareAttributes();

        return true;
    }

    private static void PrepAndroidAttributes()
    {
        RuntimePlatform platform = Application.platform;
    }
    
    private static void PrepareAttributes()
	{
		if( m_ShaderLODSetings == null )
		{
			m_ShaderLODSetings = FindObjectOfType<ShaderLODSettings>();
		}

		if( m_AndroidAttributesPrepated == false )
		{	
			m_AndroidAttributesPrepated = true;
			PrepAndroidAttributes();
		}
	}
	
	public static void DecreaseLevel()
	{
        int currentQualityLevel = (int)m_internalQualityLevel;

        Debug.Log("[QUALITY] bfsquality.decreaseLevel called. current level = " + currentQualityLevel);


        if (currentQualityLevel <= 0)
        {
            Debug.Log("[QUALITY] decreaseLevel. But already at minimum, so doing nothing");
            return;
        }

        currentQualityLevel -= 1;

        JALVIBEXQualityLevel newLevel = (JALVIBEXQualityLevel)currentQualityLevel;

        Debug.Log("[QUALITY] decreaselevel setting quality to " + newLevel);

        CurrentQualityLevel = newLevel;
        QualitySettings.DecreaseLevel(true);

        // invoke event
        if (m_qualityChangedEvent != null)
            m_qualityChangedEvent.Invoke(newLevel);
	}
	
	public static void IncreaseLevel()
	{
        int currentQualityLevel = (int)m_internalQualityLevel;

        Debug.Log("[QUALITY] bfsquality.increaseLevel called. current level = " + currentQualityLevel);

        if (currentQualityLevel >= QualitySettings.names.Length - 1)     //since want to incrase by 1
        {
            Debug.Log("[QUALITY] increaseLevel. But already at max, so doing nothing");
            return;
        }

        currentQualityLevel += 1;

        JALVIBEXQualityLevel newLevel = (JALVIBEXQualityLevel)currentQualityLevel;


        Debug.Log("[QUALITY] increaselevel setting quality to " + newLevel);
        CurrentQualityLevel = newLevel;
        QualitySettings.IncreaseLevel(true);

        // invoke event
        if (m_qualityChangedEvent != null)
            m_qualityChangedEvent.Invoke(newLevel);
	}


    void Awake()
    {
        if (Application.isPlaying.Equals(true))
            DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start () {

        // get quality level from prefs
        m_internalQualityLevel = (JALVIBEXQualityLevel)SecurePlayerPrefs.GetInt(QUALITY_SETTING_PPREF_KEY, 0);
        Debug.Log("[QUALITY] starting JALVIBEXQuality script, prefs internal quality level = " + m_internalQualityLevel);

        // force grab the script
        if (m_PostQualitySetting == null)
        {
            m_PostQualitySetting = FindObjectOfType<PostQualitySetting>();
        }

        JALVIBEXQualityLevel qualityLevel = CurrentQualityLevel;
    }

    public static JALVIBEXQualityLevel CurrentQualityLevel
    {
        get
        {
            PrepareAttributes();
            Debug.Log("[QUALITY] graphics api = " + SystemInfo.graphicsDeviceType);
            Debug.Log("[QUALITY] deviceinfo SM(" + SystemInfo.graphicsShaderLevel + ") graphmem(" + SystemInfo.graphicsMemorySize + ") sysmemsize(" + SystemInfo.systemMemorySize + " procspeed(" + SystemInfo.processorFrequency + ") numprocs(" + SystemInfo.processorCount + ")");

            if (SecurePlayerPrefs.GetInt(QUALITY_SETTING_PPREF_KEY, -1) >= 0)
            {
                // keep the level already stored in prefs
            }
            else if (IsLowPerformanceDevice())
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.Low;
            }
            else if (IsStandardPerformanceDevice())
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.Medium;
            }
            else if (IsHighPerformanceDevice())
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.High;
            }else if (IsUltraHighPerformanceDevice()) {
                CurrentQualityLevel = JALVIBEXQualityLevel.Ultra;
            }            
            else
            {
                Debug.LogError("Error - this device is not a low, high or standard quality level! This should be fixed in JALVIBEXQuality script!");
                CurrentQualityLevel = JALVIBEXQualityLevel.Low;
            }

            if (!m_IsPrepped)
            {
                m_IsPrepped = true;
                ApplySettings();
            }

            return (JALVIBEXQualityLevel)SecurePlayerPrefs.GetInt(QUALITY_SETTING_PPREF_KEY, 0);
        }

        set
        {
            Debug.Log("[QUALITY] bfsquality.currentqualitylevel setter, setting level = " + value);

            m_internalQualityLevel = value;
            SecurePlayerPrefs.SetInt(QUALITY_SETTING_PPREF_KEY, (int)value);

            // also set on the post ffx - hack? but isnt it always needed???
            if (m_PostQualitySetting != null)
            {
                m_PostQualitySetting.SetPostEffectsState(m_internalQualityLevel);
            }
        }
    }

    public static void ApplySettings()
	{
        UnityEngine.Rendering.GraphicsTier gt = Graphics.activeTier;

        Debug.Log("current Tier = " + gt);

        DateTime startTime = System.DateTime.Now;
		Debug.Log( "Start Quality Selector" );
		
		int qualityLevel = (int)(CurrentQualityLevel);

        if ( QualitySettings.names.Length == 0 ) 
		{
			Debug.LogError( "We need at least one enabled quality setting. Unable to set it" );
			
		}
		else
		{
			if(qualityLevel < 0)
			{
				Debug.LogError( "Current quality level set to < 0??" );
				qualityLevel = 0;
			}
            
			if(qualityLevel >= QualitySettings.names.Length )
			{
				Debug.LogError( "Current quality level set to > number of quality levels?" );
                qualityLevel = QualitySettings.names.Length - 1;
			}
			
			QualitySettings.SetQualityLevel( qualityLevel, true );
			
			// apply shader LOD's
			if( m_ShaderLODSetings != null && m_ShaderLODSetings.m_ShaderQualityLOD.Length > qualityLevel )
			{
				Debug.Log( "Setting shader global LOD to level (" + qualityLevel + ") = lod value (" + m_ShaderLODSetings.m_ShaderQualityLOD[ qualityLevel ] + ")");
				Shader.globalMaximumLOD = m_ShaderLODSetings.m_ShaderQualityLOD[ qualityLevel ];
			}
		}
		
#if UNITY_IOS
        
#else
        Debug.Log("[QUALITY] non ios Device, so setting targetframerate to 60");
        Application.targetFrameRate = 60; // fix at 60 frames - non apple savy device can run at whatever it wants.
#endif

		
		DateTime endTime = System.DateTime.Now;
		Debug.Log( "End Quality Selector - QL(" + QualitySettings.GetQualityLevel() + ") name(" + QualitySettings.names[QualitySettings.GetQualityLevel()] + "). Took " + (endTime - startTime).ToString() + "." );
	}
}
