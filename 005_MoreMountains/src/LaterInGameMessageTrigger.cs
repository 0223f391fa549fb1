/*
 * Shows a black screen message for _timeActive seconds: the thanks message when ThanksMessage is
 * set, otherwise the later-in-game one.
 */
using UnityEngine;
using DG.Util;

public class LaterInGameMessageTrigger : MonoBehaviour
{
    [SerializeField]
    private float _timeActive = 5f;
    public bool ThanksMessage;

    public void ShowMessage()
    {
        if(ThanksMessage)
        {
            ShowThanksMessage(_timeActive);
            // Returns so only one message is shown.
            return;
        }
        Singleton<BlackScreenMessage>.Instance.ShowBlackScreen(BlackScreenMessage.ScreenMessage.laterInGame,_timeActive);
    }

    public void ShowThanksMessage(float timeActive)
    {
        Singleton<BlackScreenMessage>.Instance.ShowBlackScreen(BlackScreenMessage.ScreenMessage.Thanks, timeActive);
    }
}
