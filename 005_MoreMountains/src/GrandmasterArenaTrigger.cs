/*
 * Starts the boss fight when a player character enters or stays inside its 2D trigger. The
 * triggered flag lets only the first detection through. That detection switches on the boss music,
 * and after _secondsToStart seconds it disables the collider and calls the arena controller's
 * SpawnInStage. Restart keeps the collider off for one second before arming it again. Disable
 * deactivates the object and leaves it unarmed.
 */
using System.Collections;
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class GrandmasterArenaTrigger : MonoBehaviour
{
    [SerializeField] private GrandmasterArenaController _grandmasterArenaController;
    [SerializeField] private Collider2D _collider;
    
    [SerializeField] private float _secondsToStart = 3f;

    private bool triggered;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (triggered)
            return;
        
        var character = collision.GetComponent<Character>();
        
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            if (!triggered)
                triggered = true;
            StartCoroutine(StartFight_Coroutine());
        }
    }

    
    /// <summary>
    /// Same check as OnTriggerEnter2D, so a player who is already inside the collider when it is
    /// armed again after Restart also starts the fight.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (triggered)
            return;
        
        var character = collision.GetComponent<Character>();
        
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            if (!triggered)
                triggered = true;
            StartCoroutine(StartFight_Coroutine());
        }
    }


    public void Restart()
    {
        // The object is activated first because Restart_Coroutine cannot start on an inactive
        // GameObject. The collider stays off during the one-second wait, so the restarting player
        // cannot set it off at once.
        _collider.enabled = false;
        this.gameObject.SetActive(true);
        StartCoroutine(Restart_Coroutine());
    }

    /// <summary>
    /// The music changes at once, but the collider only shuts off after the delay. During the wait,
    /// the triggered flag is what blocks repeat starts.
    /// </summary>
    private IEnumerator StartFight_Coroutine()
    {
        SoundManager.Instance.SetFinalBossMusic(FinalBossMusicState.boss_fight);
        yield return new WaitForSeconds(_secondsToStart);
        
        _collider.enabled = false;
        
        _grandmasterArenaController.SpawnInStage();
    }

    private IEnumerator Restart_Coroutine()
    {
        yield return new WaitForSeconds(1f);
        
        this.gameObject.SetActive(true);
        _collider.enabled = true;
        triggered = false;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        _collider.enabled = false;
        // triggered is set to true so that any later overlap returns early.
        triggered = true;
    }
}
