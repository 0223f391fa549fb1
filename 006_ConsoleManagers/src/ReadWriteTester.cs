/*
 * Test harness for the console managers. It mirrors every error-level log into a UI Text and
 * attaches logging handlers to ConsoleStartup's events. Its public methods sign in, write files of
 * random bytes in fixed sizes, load, delete and list files, and query remaining space through
 * StorageManager. All output uses Debug.LogError, because HandleLog copies only Error and
 * Exception entries to the screen.
 */
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using System;
using UnityEngine;
using UnityEngine.UI;


public class ReadWriteTester : MonoBehaviour
{
    #region Privates
    public string FileName;
    public Text m_Text;
    private Application.LogCallback m_LogCallback;
    #endregion

    //==========================================================================================
    #region Init
    //==========================================================================================
    private void Awake()
    {
        // Registered in Awake, so logs from Start onward, including ConsoleStartup's, reach the
        // on-screen text.
        Application.logMessageReceived += HandleLog;
        Debug.LogError("Set up Log Handler");
    }

    private void Start ()
    {
        Debug.LogError("Moving To Initialize Console!");
        // Each handler only logs, which gives an on-screen trace of the order of startup stages.
        ConsoleStartup.OnGoToTitle += () =>
        {
            Debug.LogError("Go to Title");
        };

        ConsoleStartup.OnShowPressAnyButton += () =>
        {
            Debug.LogError("Show Press Any Button");
        };

        ConsoleStartup.OnStartupComplete += () =>
        {
            Debug.LogError("Startup Complete");
        };

        ConsoleStartup.OnUserSignedIn += () =>
        {
            Debug.LogError("User Signed In");
        };

        ConsoleStartup.OnShowUserLoginLoading += () =>
        {
            Debug.LogError("Show Loading");
        };

        ConsoleStartup.OnUserSignedOut += () =>
        {
            Debug.LogError("User Signed Out");
        };

        ConsoleStartup.OnLoadError += (ConsoleStartup.LoadErrorType a, string b) =>
        {
            Debug.LogError("ERROR: " + b);
        };

        // If ConsoleStartup's own Start has already run Initialize, this call logs an error and
        // returns. Otherwise this call starts the title flow, and that later call is the one
        // refused.
        ConsoleStartup.Instance.Initialize();
    }

    private void HandleLog(string a_logString, string a_stackTrace, LogType a_type)
    {
        // Warnings and plain logs are dropped, and each kept message gets its own line.
        if (a_type == LogType.Error || a_type == LogType.Exception)
        {
            m_Text.text += a_logString + "\n";
        }
    }
    #endregion

    //==========================================================================================
    #region Logging In
    //==========================================================================================
    public void SignIn()
    {
        // Signs in through controller 0 directly, outside ConsoleStartup's flow and its overlap
        // flag.
        ConsoleUserManager.Instance.SignInPrimaryUser(SignInResult, 0);
    }
    private void SignInResult(bool a_Result, IConsoleUser a_User)
    {
        Debug.LogError("Sign in result " + a_Result + ", " + a_User.UserDisplayName);
        // Loads the user's storage without naming a buffer and only logs the result; the loaded
        // bytes are discarded.
        StorageManager.Instance.LoadStorageForUser(a_User, (bool a, byte[] b) => 
        {
            Debug.LogError("Load Storage result is " + a);
        });
    }
    #endregion

    //==========================================================================================
    #region Sync
    //==========================================================================================
    public void SaveSyncFile20mb(string a_name)
    {
        // 20971520 is 20 × 1024 × 1024 bytes.
        int size = 20971520;
        byte[] buffer = new byte[size];                         // The data to be stored    
        for (long i = 0; i < size; i++)
            buffer[i] = (byte)UnityEngine.Random.Range(0, 256); // fill it with random data
                                                                // Save Data Synchronously
        Debug.LogError("Save Sync File Called");
        StorageManager.Instance.SaveFile(a_name, buffer, (bool a) =>
        {
            Debug.LogError(("Save file " + a_name + " is " + a));
        });
    }

    public void SaveSyncFile1mb(string a_name)
    {
        // 1048576 is 1024 × 1024 bytes.
        int size = 1048576;
        byte[] buffer = new byte[size];                         // The data to be stored    
        for (long i = 0; i < size; i++)
            buffer[i] = (byte)UnityEngine.Random.Range(0, 256); // fill it with random data
                                                                // Save Data Synchronously
        Debug.LogError("Save Sync File Called");
        StorageManager.Instance.SaveFile(a_name, buffer, (bool a) =>
        {
            Debug.LogError(("Save file " + a_name + " is " + a));
        });
    }

    public void SaveSyncFile1kb(string a_name)
    {
        // 1024 bytes, the smallest of the three test sizes.
        int size = 1024;
        byte[] buffer = new byte[size];                         // The data to be stored    
        for (long i = 0; i < size; i++)
            buffer[i] = (byte)UnityEngine.Random.Range(0, 256); // fill it with random data
                                                                // Save Data Synchronously
        Debug.LogError("Save Sync File Called");
        StorageManager.Instance.SaveFile(a_name, buffer, (bool a) =>
        {
            Debug.LogError(("Save file " + a_name + " is " + a));
        });
    }

    public void LoadSyncFile(string a_name)
    {
        byte[] bytes;
        Debug.LogError("Load Sync File Called");
        // bytes is assigned only inside the callback and read nowhere else in this method.
        StorageManager.Instance.LoadFile(a_name, (bool a, byte[] b) =>
        {
            bytes = b;
            // Success needs both a true result and non-null bytes; if either is missing, a failure
            // is logged.
            if (a == true && bytes != null)
            {
                Debug.LogError("Success! " + a_name + " Loaded. File size is " + bytes.Length);
            }
            else
            {
                Debug.LogError("Horrible Failure! Could not load " + a_name);
            }
        });
    }

    public void DeleteFile(string a_name )
    {
        // The delete result is ignored, so a failed delete logs nothing.
        StorageManager.Instance.DeleteFile(a_name, (bool a) =>{});
    }

    public void SpaceRemaining()
    {
        StorageManager.Instance.RemainingStorageSpace((bool a, long b) =>
        {
            if (a == true)
            {
                Debug.LogError("Remaining Space Found" + b);
            }
            else
            {
                Debug.LogError("Get Space Failed");
            }
        });
    }

    public void GetAllFiles()
    {
        StorageManager.Instance.GetStoredFileNames((bool a, string[] b) =>
        {
            if (a == true)
            {
                // Names are only logged; an empty array logs nothing.
                for (var i = 0; i < b.Length; i++)
                    Debug.LogError("Found file " + b[i]);
            }
            else
            {
                Debug.LogError("Get Files Failed");
            }
        });
    }
    #endregion
}
