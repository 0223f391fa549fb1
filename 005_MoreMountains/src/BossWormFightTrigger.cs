using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// This class represents a script that needs to be attached to the boss room for the worm fight to
/// activate all of it's funcionalities
/// </summary>
public class BossWormFightTrigger : MonoBehaviour
{
    [SerializeField] private GameObject _bossFutureWrapper; //serialized parent object of the worm fight


    [SerializeField] private Collider2D _collider;          //serialized collider of the trigger

    [SerializeField] private float _secondsToStart = 2.5f;  //seconds to wait for the transition to start

    /// <summary>
    /// Set before the coroutine starts, so Enter and Stay firing in the same or later frames start
    /// only one StartFight_Coroutine.
    /// </summary>
    private bool triggered = false;                         //to know if the transition to the fight has triggered already

    //--METHODS--\\

    /// <summary>
    /// This starts the fight if the player collides with this trigger
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(triggered){
            return;
        }

        Character character = collision.GetComponent<Character>();

        if(character != null && character.CharacterType == Character.CharacterTypes.Player){
            if(!triggered){
                triggered = true;
            }
            StartCoroutine(StartFight_Coroutine());
        }
    }

    /// <summary>
    /// This starts the fight if the player stays in this trigger
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(triggered){
            return;
        }

        Character character = collision.GetComponent<Character>();

        if(character != null && character.CharacterType == Character.CharacterTypes.Player){
            if(!triggered){
                triggered = true;
            }
            StartCoroutine(StartFight_Coroutine());
        }
    }

    /// <summary>
    /// This function restarts the worm fight in case the player dies
    /// </summary>
    public void Restart(){
        // A trigger turned off by Disable stays off, because coroutines can't start on an inactive
        // object.
        if (!gameObject.activeInHierarchy){
            return;
        }
        // Collider stays off during the 1 second wait, so a player still standing inside can't
        // start the fight before triggered is cleared.
        _collider.enabled = false; 
        gameObject.SetActive(true);

        StartCoroutine(Restart_Coroutine());

    }

    /// <summary>
    /// This function starts the fight after a few seconds (to give the player time to react
    /// to the trigger) by disabling the trigger collider and activating the fight wrapper
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartFight_Coroutine(){
        yield return new WaitForSeconds(_secondsToStart);

        // During the wait, triggered already blocks repeats. The collider is turned off only once
        // the fight wrapper is shown.
        _collider.enabled = false;

        _bossFutureWrapper.SetActive(true);
    }

    /// <summary>
    /// This function restarts the worm fight by enabling the trigger collider so everything can be activated
    /// again
    /// </summary>
    /// <returns></returns>
    private IEnumerator Restart_Coroutine(){
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(true);
        // If the player is still inside when this runs, OnTriggerStay2D starts the fight again.
        _collider.enabled = true;
        triggered = false;
    }

    /// <summary>
    /// This function disables the trigger and the transitions to the boss
    /// </summary>
    public void Disable(){
        // Deactivating also stops any pending start or restart coroutine on this object, so a
        // fight still inside its _secondsToStart wait never begins.
        gameObject.SetActive(false);
        _collider.enabled = false;
        triggered = true;
    }
}
