/*
 * Shows the signed-in user's name, avatar and sign-out hint, and lets player 0 sign out with the
 * SignOut or Dash button. Sign-in events refresh the panel, and the avatar loads asynchronously
 * with a fallback texture. Static SetVisible and Hide reach the instance registered in Awake, so
 * they need that instance alive.
 */
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using MoreMountains.CorgiEngine;
using Doozy.Engine;
using Doozy.Engine.Nody;


public class UserProfileSet : MonoBehaviour
{
    [SerializeField]
    GameObject m_userProfileGrp;
    [SerializeField]
    RawImage m_userProfileImage;
    [SerializeField]
    Texture2D m_userProfileBackupTexture;
    [SerializeField]
    Text m_userProfileNameText;
    [SerializeField]
    Text m_signoutText;
    [SerializeField]
    Image m_signoutButtonIcon;
    [SerializeField]
    GraphController m_Graph;

    /// <summary>
    /// Starts false, so the profile group stays hidden after a sign-in until SetVisible(true) is
    /// called.
    /// </summary>
    bool m_Visible;

    private Texture2D m_userProfileTexture;

    void Awake()
    {
        // Image and name stay hidden until the icon callback finds a texture to show.
        m_userProfileImage.enabled = false;
        m_userProfileNameText.enabled = false;

        PlayerLoginInfoManager.Instance.OnPlayerSignIn += OnSignIn;
        // Applying the current state at once covers a user who signed in before this component
        // woke.
        OnSignIn(PlayerLoginInfoManager.Instance.IsUserSignedIn);

        Instance = this;
    }

    void OnDestroy()
    {
        PlayerLoginInfoManager.Instance.OnPlayerSignIn -= OnSignIn;

        Instance = null;
    }

    private static UserProfileSet Instance { get; set; }

    public static void SetVisible(bool a_Visible)
    {
        Instance.m_Visible = a_Visible;
        Instance.m_userProfileGrp.SetActive(PlayerLoginInfoManager.Instance.IsUserSignedIn && Instance.m_Visible);
    }

    /// <summary>
    /// Hide leaves m_Visible unchanged, so a later sign-in event can show the group again.
    /// </summary>
    public static void Hide()
    {
        Instance.m_userProfileGrp.SetActive(false);
    }

    void Update()
    {
        // Sign-out input is read only while visible, signed in, and while the console allows
        // changing the primary user.
        if(m_Visible && PlayerLoginInfoManager.Instance.IsUserSignedIn && ConsoleUserManager.Instance.CanChangePrimaryUser())
        {
            if(ReInput.players.GetPlayer(0).GetButtonDown("SignOut") || ReInput.players.GetPlayer(0).GetButtonDown("Dash"))
            {
                PlayerLoginInfoManager.Instance.SignPlayerOut();
            }
        }
    }

    public void OnSignIn(bool a_Success)
    {
        m_userProfileGrp.gameObject.SetActive(PlayerLoginInfoManager.Instance.IsUserSignedIn && m_Visible);

        if (PlayerLoginInfoManager.Instance.IsUserSignedIn)
        {
            gameObject.SetActive(true);

            m_userProfileNameText.text = PlayerLoginInfoManager.Instance.UserInfo.UserDisplayName;

            bool l_canChangeUser = ConsoleUserManager.Instance.CanChangePrimaryUser();

            m_signoutText.gameObject.SetActive(l_canChangeUser);
            m_signoutButtonIcon.gameObject.SetActive(l_canChangeUser);


            PlayerLoginInfoManager.Instance.UserInfo.GetUserIconAsync(ConsoleUserManager.UserIconSize.Medium, (a_success, a_texture) =>
            {
                if(a_success)
                {
                    m_userProfileTexture = a_texture;
                    m_userProfileImage.texture = m_userProfileTexture;
                }
                else
                {
                    m_userProfileTexture = null;
                    if(m_userProfileBackupTexture != null)
                    {
                        m_userProfileImage.texture = m_userProfileBackupTexture;
                    }
                    else
                    {
                        Debug.LogWarning("No Backup texture set for user profile");
                    }
                }

                // On failure with no backup texture, the image keeps any earlier texture; if none
                // was ever set, image and name both stay hidden.
                bool l_showImage = m_userProfileImage.texture != null;
                m_userProfileImage.enabled = l_showImage;
                m_userProfileNameText.enabled = l_showImage;
            });
        }
    }
}
