/*
 * Holds project-wide console settings as a Unity asset: which platforms use Unity's own
 * PlayerPrefs, GOG Galaxy client values, Xbox, PS4 and Switch identifiers, and startup switches.
 * ConsoleStartup reads the platform list, m_AutoLoadOnStartup, m_AutomaticallySavePlayerPrefs and
 * m_HasPressToStart through RootConsoleManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsoleManagerConfig : ScriptableObject
{
    [Header("Player Prefs")]
    public List<RuntimePlatform> m_PlatformsToUseUnityPlayerPrefsOn;

    [Header("GOG Galaxy")]
    public string m_GOGClientID;
    public string m_GOGClientSecret;

    [Header("Xbox One")]
    public bool m_Xbox_UseMultiplayer = false;    

    [SerializeField]
    TextAsset m_Xbox_EventsManifest;
    /// <summary>
    /// Returns the assigned manifest's text. With no asset assigned it logs an error and returns an
    /// empty string, so callers never get null.
    /// </summary>
    public string EventsManifestString
    {
        get
        {
            if (m_Xbox_EventsManifest != null)
                return m_Xbox_EventsManifest.text;
            else
                Debug.LogError("Xbox One Events Manifest not hooked up in the inspector! This should point to the <b>*.man</b> file in the project.\n<i>e.g. Events-IXVAVIK.0-66A71346.man</i>");

            return "";
        }
    }

    [Header("Startup")]
    public bool m_AutoLoadOnStartup = true;
    public bool m_AutomaticallySavePlayerPrefs = true;
    public bool m_HasPressToStart = true;

    public string m_Xbox_StorageContainerName = "SCC_Data";
    public string m_Xbox_StorageBufferName = "PlayerPrefs";

    public string m_Xbox_SessionTemplateName_PrivateGame = "MultiplayerGame";
    public string m_Xbox_SessionTemplateName_InviteOnlyGame = "MultiplayerGameInviteOnly";
    public string m_Xbox_GameChatTemplate = "GameChatTemplate";
    public string m_Xbox_ProductId = "00000000-0000-0000-0000-000000000000";


    [Header("PS4")]
    public string m_PS4_ProductLabel = "GAMENAME00000000";

    [Header("Switch")]
    public string m_Switch_IndependentServerID = "";

    [ReadOnlyInspector]
    public string m_Switch_ApplicationID = "";
}
