/*
 * Disables or destroys its GameObject when it is enabled and whenever the quality level changes,
 * and can optionally activate a replacement object. Awake subscribes to JALVIBEXQuality's change
 * event, OnDestroy unsubscribes, and OnEnable applies the current level. ToggleActive hides the
 * object when m_HideOnPC is set or when split-screen hiding applies. Otherwise, with m_Destroy
 * set, it destroys the alternate object instead.
 */
using System;
using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
	public bool m_Disable = true;
	public bool m_Destroy = false;

	public bool m_HideOnIOS = false;
	public bool m_HideOnTVOS = false;
	public bool m_HideOnAndroid = false;
	public bool m_HideOnShield = false;
	public bool m_HideOnPC = false;
	public bool m_HideOnOSX = false;
	public bool m_HideOnWebPlayer = false;
	public bool m_HideOnConsole = false;
	public bool m_HideOnPS4 = false;
	public bool m_HideOnXB1 = false;
	public bool m_HideOnWiiU = false;
	public bool m_HideOnSwitch = false;
	public bool m_HideOnWindows10 = false;
	public bool m_HideOnVR = false;
	public bool m_HideOnPSVR = false;
	public bool m_HideOnOculusVR = false;
	public bool m_HideOnSteamVR = false;
	public bool m_HideOnSplitScreen = false;

	public GameObject m_AlternateObject;

	/// <summary>
	/// Static and shared by every instance. When it is null or throws, the object is treated as not
	/// being in split screen.
	/// </summary>
	public static Func<bool> m_IsInSplitScreenMode = null;

	[Header("Quality Settings")]
	[SerializeField] private JALVIBEXQualityLevel minEnabledQualitySetting = JALVIBEXQualityLevel.Ultra;
	[SerializeField] private bool m_bCheckQualitySetting = false;

	private void Awake()
	{
		JALVIBEXQuality.m_qualityChangedEvent += OnQualitySettingsChanged;
	}

	private void OnDestroy()
	{
		JALVIBEXQuality.m_qualityChangedEvent -= OnQualitySettingsChanged;
	}

	private bool ShouldHideOnSplitScreen()
	{
		if (m_HideOnSplitScreen)
		{
			bool inSplitMode = false;
			if (m_IsInSplitScreenMode != null)
			{
				try
				{
					inSplitMode = m_IsInSplitScreenMode();
				}
				catch (Exception)
				{
					inSplitMode = false;
				}
			}

			return inSplitMode;
		}
		return false;
	}

	private void OnQualitySettingsChanged(JALVIBEXQualityLevel a_quality)
	{
		ToggleActive(a_quality);
	}

	private void OnEnable()
	{
		JALVIBEXQualityLevel qualitySetting = JALVIBEXQuality.CurrentQualityLevel;
		ToggleActive(qualitySetting);
	}

	private void ToggleActive(JALVIBEXQualityLevel a_quality)
	{
		if (m_HideOnPC)
		{
			HideOrDestroyObject(a_quality);
			return;
		}

		if (ShouldHideOnSplitScreen())
		{
			HideOrDestroyObject(a_quality);
			return;
		}

		// This path is reached only when the object is not hidden. The alternate object is removed
		// under the same quality rule that HideOrDestroyObject uses.
		if (m_AlternateObject != null && m_Destroy)
		{
			if (m_bCheckQualitySetting == false || a_quality < minEnabledQualitySetting)
			{
				Destroy(m_AlternateObject);
			}
		}
	}

	/// <summary>
	/// The alternate object is activated before this one is disabled. m_Disable and m_Destroy can
	/// both apply on the same call.
	/// </summary>
	private void HideOrDestroyObject(JALVIBEXQualityLevel a_quality)
	{
		if (m_bCheckQualitySetting == false || a_quality < minEnabledQualitySetting)
		{
			Debug.Log("[QUALITY] hideordestroying object " + gameObject.name);
			if (m_AlternateObject != null)
			{
				m_AlternateObject.SetActive(true);
			}

			if (m_Disable)
			{
				gameObject.SetActive(false);
			}

			if (m_Destroy)
			{
				Destroy(gameObject);
			}
		}
	}
}
