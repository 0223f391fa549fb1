/*
 * Draws and times a single laser beam between two transforms. TurnOn shows the beam at a thin
 * width for a telegraph delay; FadeIn then widens the line to _width and only afterwards enables
 * the damage collider and the collision check. While enabled, FixedUpdate linecasts from start to
 * end, cuts the beam at the first hit on _layerMask, and scales the damage collider to the
 * shortened length. TurnOff cancels any pending activation or fade-in and fades the beam back to
 * thin, hiding it at the end. The three Coroutine fields let each step cancel the others so the
 * phases do not overlap.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

public class StaticLaserController : MonoBehaviour
{
    [Header("Adjustable Variables")]
    [SerializeField] private float beamEndOffset = 0.1f;
    [SerializeField] private float _fadeTime = 0.25f;
    public float textureScrollSpeed = 8f;
    public float textureLengthScale = 3f;
    public float _width = 2.5f;
    
    [SerializeField] private Transform _laserBeamParent;
    [SerializeField] private GameObject _beamStart;
    [SerializeField] private GameObject _beamEnd;
    [SerializeField] private GameObject _beam;
    [SerializeField] private LineRenderer _line;
    [SerializeField] private Transform _startPosition;
    [SerializeField] private Transform _endPosition;
    [SerializeField] private GameObject _damageCollider;
    [SerializeField] private LayerMask _layerMask;
    float _enabledTimer = 0;
    /// <summary>
    /// Becomes true only after a completed fade-in, and gates the collision check. It is cleared by
    /// a finished fade-out, by TurnOn cancelling a fade-out, and by StopLaserAttack.
    /// </summary>
    public bool _beamEnabled = false;
    float _currentFadeInTime;
    float _currentFadeOutTime;
    private Vector3 _beamCollisionPosition;
    private GameObject _target;

    private bool _isMoving;
    private float _currentTelegraphTime;
    private Coroutine beamActivationCoroutine;
    private Coroutine beamFadeInCoroutine;
    private Coroutine beamFadeOutCoroutine;

    private void Awake()
    {
        // Lays out the line and end markers once at full length so they start in place while
        // hidden.
        UpdateBeam(_startPosition.position, _endPosition.position);
        _beamStart.SetActive(false);
        _beamEnd.SetActive(false);
        _beam.SetActive(false);
        _damageCollider.SetActive(false);
    }

    private void FixedUpdate()
    {

        if (_beamEnabled)
        {
            CheckCollision();
        }
        
    }

    /// <summary>
    /// Stops the laser attack
    /// </summary>
    public void StopLaserAttack()
    {
        _beamEnabled = false;
        StopAllCoroutines();
        _enabledTimer = 0;
        TurnOff(false);
    }

    public void TurnOn(float telegraphWaitTime = 0.0f)
    {
        _currentTelegraphTime = telegraphWaitTime;
        // Calling TurnOn while a telegraph is still counting restarts its delay from zero.
        if (beamActivationCoroutine != null)
        {
            StopCoroutine(beamActivationCoroutine);
            beamActivationCoroutine = null;
        }
        // A fade-out cut off midway leaves the line at whatever width it had reached. Clearing
        // _beamEnabled keeps collision off until the new fade-in completes.
        if (beamFadeOutCoroutine != null)
        {
            StopCoroutine(beamFadeOutCoroutine);
            beamFadeOutCoroutine = null;
            _beamEnabled = false;
        }
        beamActivationCoroutine = StartCoroutine(StartTelegraph_Coroutine(telegraphWaitTime));
    }
    
    public void TurnOff(bool turnOffInmediately = true)
    {
        if (beamActivationCoroutine != null)
        {
            StopCoroutine(beamActivationCoroutine);
            beamActivationCoroutine = null;
        }
        
        if (beamFadeInCoroutine != null)
        {
            StopCoroutine(beamFadeInCoroutine);
            beamFadeInCoroutine = null;
        }
        
        // Reset so the next fade-out runs its full time instead of resuming where an earlier one
        // stopped.
        _currentFadeOutTime = 0;
        if (beamFadeOutCoroutine != null)
        {
            StopCoroutine(beamFadeOutCoroutine);
            beamFadeOutCoroutine = null;
        }

        if (turnOffInmediately)
        {
            // A zero fade time skips the fade loop, so the beam is hidden as soon as the coroutine
            // first runs.
            beamFadeOutCoroutine = StartCoroutine(FadeOut(0.0f));
        }
        else
        {
            beamFadeOutCoroutine = StartCoroutine(FadeOut(_fadeTime));
        }
    }

    IEnumerator StartTelegraph_Coroutine(float length)
    {
        _beamStart.SetActive(true);
        _beamEnd.SetActive(true);
        _beam.SetActive(true);
        
        // The telegraph shows the beam at 5% of full width, which is 0.125 when _width is 2.5.
        _line.widthMultiplier = _width * 0.05f;
        // The fade-in timer is reset here because FadeIn itself does not reset it.
        _currentFadeInTime = 0.0f;
        yield return new WaitForSeconds(length);
        
        if (beamFadeInCoroutine != null)
        {
            StopCoroutine(beamFadeInCoroutine);
            beamFadeInCoroutine = null;
        }
        beamFadeInCoroutine = StartCoroutine(FadeIn(_fadeTime));
        _isMoving = true;
    }

    protected void CheckCollision()
    {
        _beamCollisionPosition = _endPosition.position;
        // The full, unobstructed length, used as the denominator for the damage collider's scale.
        float initialBeamDistance = Vector3.Distance(_startPosition.position, _endPosition.position);
        
        float radius = 0f;
        RaycastHit2D hit = Physics2D.Linecast(_startPosition.position, _endPosition.position, _layerMask, radius);
        if (hit)
        {
            if (_layerMask.Contains(hit.collider.gameObject.layer))
            {
                _beamCollisionPosition = hit.point;
            }
            else
            {
                _beamCollisionPosition = _endPosition.position;
            }
        }
        else
        {
            _beamCollisionPosition = _endPosition.position;
        }
        
        float currentBeamDistance = Vector3.Distance(_startPosition.position, _beamCollisionPosition);
        // The collider's x scale is the current length over the full length; a hit 4 units along a
        // 10 unit beam gives 0.4.
        _damageCollider.transform.localScale = new Vector3(1f * Mathf.Abs(currentBeamDistance / initialBeamDistance), 1f, 1f);
        // Redrawn every physics step so the line and end marker follow the hit point.
        UpdateBeam(_startPosition.position, _beamCollisionPosition);
    }

    IEnumerator FadeIn(float fadeTime)
    {
        _line.widthMultiplier = _width * 0.05f;
        
        while (_currentFadeInTime < fadeTime)
        {
            // Width grows from 5% to 100% of _width over fadeTime; halfway with _width 2.5 gives
            // about 1.31.
            _line.widthMultiplier = Mathf.Lerp(_width * 0.05f, _width, _currentFadeInTime / fadeTime);
            _currentFadeInTime += Time.deltaTime;
            yield return null;
        }
        
        _line.widthMultiplier = _width;
        // Damage and collision begin only once the widening is complete, so the growing beam does
        // no damage.
        _beamEnabled = true;
        _damageCollider.SetActive(true);
    }
    
    IEnumerator FadeOut(float fadeTime)
    {
        // Damage stops as the fade-out begins, before the beam visibly shrinks.
        _damageCollider.SetActive(false);
        while (_currentFadeOutTime < fadeTime)
        {
            _line.widthMultiplier = Mathf.Lerp(_width, _width * 0.05f, _currentFadeOutTime / fadeTime);
            _currentFadeOutTime += Time.deltaTime;
            yield return null;
        }
        
        _line.widthMultiplier = _width * 0.05f;
        _beamStart.SetActive(false);
        _beamEnd.SetActive(false);
        _beam.SetActive(false);
        _beamEnabled = false;
    }
    
    private void UpdateBeam(Vector3 start, Vector3 end)
    {
        _line.positionCount = 2;
        _line.SetPosition(0, start);

        _beamStart.transform.position = start;
        _beamEnd.transform.position = end;

        // Stretches only the drawn line end by beamEndOffset of the length; the end marker stays
        // at the true end.
        end = (end - start) * (1 + beamEndOffset) + start;

        _line.SetPosition(1, end);

        float length = Vector3.Distance(start, end);
        // sharedMaterial is the material asset shared by every renderer that uses it, so these
        // scale and scroll changes affect all lasers with that material.
        _line.sharedMaterial.mainTextureScale = new Vector2(length / textureLengthScale, 1);
        // Scrolls the texture by textureScrollSpeed per second of frame time. When called from
        // FixedUpdate, Time.deltaTime returns the fixed step.
        _line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
    }
    
}
