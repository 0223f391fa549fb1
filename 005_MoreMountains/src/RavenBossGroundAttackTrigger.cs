/*
 * Starts the boss's ice spikes ground attack at this trigger's position once the player has stood
 * inside it for _timeToTrigger seconds. Entering runs a per-frame ground timer, and leaving runs a
 * cooldown timer. Before any cooldown has expired, returning resumes the earlier count. Each
 * ground timer fires at most once, and only a new entry starts another. Reset, hooked to the
 * boss's OnRestartEvent, zeroes the counts and flags.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class RavenBossGroundAttackTrigger : MonoBehaviour
{
    [SerializeField] private AIActionRavenBossIceSpikesGroundAttack _aiActionRavenBossIceSpikesGroundAttack;
    [SerializeField] private AIIceRavenBoss _iceRavenBossWrapper;
    [SerializeField] private float _cooldownTime = 4;
    [SerializeField] private float _timeToTrigger = 6;

    private float _timeOnGround;
    private float _coolDownTime;
    private bool _attackTriggered;
    private bool _cooldownExpired;
    
    private Coroutine _cooldownCoroutine;
    private Coroutine _onGroundTimerCoroutine;
    
    public void OnTriggerEnter2D(Collider2D collision)
    {
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            // Returning before the cooldown ends stops it and keeps _timeOnGround: with the
            // defaults, 4 seconds on, 2 off, then 2 more seconds starts the attack.
            if (_cooldownCoroutine != null)
            {
                StopCoroutine(_cooldownCoroutine);
                _cooldownCoroutine = null;
                _coolDownTime = 0;
            }

            // _cooldownExpired is not cleared here, so once one cooldown has expired, every later
            // entry restarts the count from zero until Reset runs.
            if (_cooldownExpired)
            {
                _timeOnGround = 0f;
            }

            if (_onGroundTimerCoroutine != null)
            {
                StopCoroutine(_onGroundTimerCoroutine);
            }
            _onGroundTimerCoroutine = StartCoroutine(OnGroundTimer_Coroutine());
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        var character = collision.gameObject.GetComponent<Character>();
        if (character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            if (_onGroundTimerCoroutine != null)
            {
                StopCoroutine(_onGroundTimerCoroutine);
                _onGroundTimerCoroutine = null;
            }

            if (_cooldownCoroutine != null)
            {
                StopCoroutine(_cooldownCoroutine);
            }
            _cooldownCoroutine = StartCoroutine(CooldownTimer_Coroutine());
        }
    }

    public void OnEnable()
    {
        _iceRavenBossWrapper.OnRestartEvent += Reset;
    }

    public void OnDisable()
    {
        _iceRavenBossWrapper.OnRestartEvent -= Reset;
    }

    private System.Collections.IEnumerator CooldownTimer_Coroutine()
    {
        var exitTimer = false;
        while (!exitTimer)
        {
            _coolDownTime += Time.deltaTime;
            if (_coolDownTime >= _cooldownTime)
            {
                exitTimer = true;
            }
            yield return null;
        }

        _cooldownExpired = true;
        _attackTriggered = false;
        yield return null;
    }
    
    private System.Collections.IEnumerator OnGroundTimer_Coroutine()
    {
        var exitTimer = false;
        while (!exitTimer)
        {
            _timeOnGround += Time.deltaTime;
            if (_timeOnGround >= _timeToTrigger)
            {
                exitTimer = true;
            }
            yield return null;
        }

        _attackTriggered = true;
        // The spikes are placed at this trigger's own position; _timeOnGround keeps its value
        // afterwards, and no new ground timer starts until the next entry.
        _aiActionRavenBossIceSpikesGroundAttack.SetGroundPosition(transform.position);
        _iceRavenBossWrapper.StartIceSpikesOnGroundAttack();
        yield return null;
    }
    
    /// <summary>
    /// Reset only clears values; any timer coroutine already running carries on counting from zero.
    /// </summary>
    private void Reset()
    {
        _timeOnGround = 0f;
        _coolDownTime = 0f;
        _attackTriggered = false;
        _cooldownExpired = false;
    }

}
