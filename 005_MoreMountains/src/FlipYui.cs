/*
 * Turns the first player to face a given direction, for use from events.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class FlipYui : MonoBehaviour
{
    public void FaceRight()
    {
        BGCharacter _actualBGCharacter;
        // Uses the first entry in the level's player list each time, so at least one player must
        // be present.
        _actualBGCharacter = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
        // Flips only when the player faces the other way, so calling FaceRight twice leaves the
        // player facing right.
        if (_actualBGCharacter.IsFacingRight == false)
        {
            _actualBGCharacter.Flip();
        }
    }
    public void FaceLeft()
    {
        BGCharacter _actualBGCharacter;
        _actualBGCharacter = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
        if (_actualBGCharacter.IsFacingRight == true)
        {
            _actualBGCharacter.Flip();
        }
    }
    public void Flip()
    {
        BGCharacter _actualBGCharacter;
        _actualBGCharacter = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
        // Flips the player unconditionally, reversing whichever way they face.
        _actualBGCharacter.Flip();
    }
}
