/*
 * Simulates a console user signing out from inside the editor: pressing '/' calls SignPlayerOut on
 * the login manager.
 */
using MoreMountains.Tools;
using UnityEngine;

public class SignOutTest : MonoBehaviourSingletonPersistent<SignOutTest>
{
    [SerializeField][TextArea] private string m_Notes = "Use this to approximate a console user signing out from within the editor. '/' to sign out.";

    // Update is called once per frame
    void Update()
    {
        // Reads Unity's own Input class rather than RewiredExtender, so blocking RecievingInput
        // does not stop this key.
        if (Input.GetKeyDown(KeyCode.Slash))
        {
            PlayerLoginInfoManager.Instance.SignPlayerOut();
        }
    }
}
