using JALVIBEX.ConsoleManagers.User;

/// <summary>
/// Raised each time the platform layer signs a user in.
/// </summary>
public static class UserSignIn
{
    private static event System.Action s_OnUserSignIn;
    private static bool s_Hooked;

    public static event System.Action OnUserSignIn
    {
        add
        {
            if (!s_Hooked && ConsoleUserManager.Instance != null)
            {
                ConsoleUserManager.Instance.OnConsoleUserSignedIn += user => s_OnUserSignIn?.Invoke();
                s_Hooked = true;
            }
            s_OnUserSignIn += value;
        }
        remove { s_OnUserSignIn -= value; }
    }
}
