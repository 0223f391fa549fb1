/*
 * Static helpers over Unity's Application class: ConsoleSafePersistentDataPath returns
 * Application.persistentDataPath unchanged, and OpenURLInNewTab and OpenDataUrl both pass the url
 * to Application.OpenURL, so each opens through the platform's default handler.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class JALVIBEXApplication
{
    [DllImport("__Internal")]
    private static extern void openPage(string url);

    [DllImport("__Internal")]
    private static extern void openDataPage(string url, int width, int height);

    public static string ConsoleSafePersistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    public static void OpenURLInNewTab(string url)
    {
        Application.OpenURL(url);
    }

    public static void OpenDataUrl(string url, int width, int height)
    {
        Application.OpenURL(url);
    }

}
