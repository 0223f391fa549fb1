/*
 * Closes the credits menu when CreditsEnded is called.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class EndCredits : MonoBehaviour
{
    public void CreditsEnded()
    {
        Singleton<CreditsController>.Instance.CloseCreditsMenu();
    }
}
