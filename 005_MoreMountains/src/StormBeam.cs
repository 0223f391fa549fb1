/*
 * Draws a two-point line beam between _startPosition and _endPosition through a telegraph, fade-in
 * and fade-out cycle. TurnOn shows the beam thin at 5% of _width, waits the telegraph time, then
 * FadeIn widens it to _width and only then enables the damage collider and sets _beamEnabled,
 * which makes Update follow the moving end points. TurnOff stops any pending activation or fade-in
 * and runs FadeOut, which removes the damage collider at once and hides the pieces at the end. The
 * coroutine handles are kept so a new call can cancel what is still running.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class StormBeam : MonoBehaviour
{
	[SerializeField] private GameObject _beamStart;

	[SerializeField] private GameObject _beamEnd;

	[SerializeField] private GameObject _beam;

	[SerializeField] private LineRenderer _line;

	[SerializeField] private Transform _startPosition;

	[SerializeField] private Transform _endPosition;
    
    [SerializeField] private GameObject _damageCollider;
    
    [SerializeField] private float _fadeTime = 0.25f;
    
    [Header("Adjustable Variables")]
    public float beamEndOffset = 1f;

    public float textureScrollSpeed = 8f;

    public float textureLengthScale = 3;

    /// <summary>
    /// Full line width; the telegraph and faded states use 5% of it, so 2.5 gives 0.125.
    /// </summary>
    public float _width = 2.5f;

    public bool _beamEnabled;

    /// <summary>
    /// Elapsed fade times; the telegraph resets the fade-in one and TurnOff the fade-out one, so
    /// each fade starts from zero.
    /// </summary>
    private float _currentFadeInTime, _currentFadeOutTime;

    private Coroutine beamActivationCoroutine, beamFadeInCoroutine, beamFadeOutCoroutine;

    /// <summary>
    /// Positions the pieces once, then hides everything, damage collider included, until TurnOn.
    /// </summary>
    private void Awake()
    {
        UpdateBeam(_startPosition.position, _endPosition.position);
        _beamStart.SetActive(false);
        _beamEnd.SetActive(false);
        _beam.SetActive(false);
        _damageCollider.SetActive(false);
    }

    private void Update()
    {
        if (_beamEnabled)
        {
            UpdateBeam(_startPosition.position, _endPosition.position);
        }
    }

    /// <summary>
    /// Cancels an earlier activation or fade-out so neither can hide or restart the beam after this
    /// call; a running fade-in is stopped only when the new telegraph wait ends.
    /// </summary>
    public void TurnOn(float telegraphWaitTime = 0)
    {
        if (beamActivationCoroutine != null)
        {
            StopCoroutine(beamActivationCoroutine);
            beamActivationCoroutine = null;
        }
        if (beamFadeOutCoroutine != null)
        {
            StopCoroutine(beamFadeOutCoroutine);
            beamFadeOutCoroutine = null;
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

        _currentFadeOutTime = 0;

        if (beamFadeOutCoroutine != null)
        {
            StopCoroutine(beamFadeOutCoroutine);
            beamFadeOutCoroutine = null;
        }
        
        // FadeOut(0) skips its loop, and a coroutine runs up to its first yield at once, so the
        // beam is hidden within this call.
        if (turnOffInmediately)
        {
            beamFadeOutCoroutine = StartCoroutine(FadeOut(0));
            return;
        }

        beamFadeOutCoroutine = StartCoroutine(FadeOut(_fadeTime));
    }

    private IEnumerator StartTelegraph_Coroutine(float length)
    {
        _beamStart.SetActive(true);
        _beamEnd.SetActive(true);
        _beam.SetActive(true);
        _line.widthMultiplier = _width * 0.05f;
        _currentFadeInTime = 0;
        yield return new WaitForSeconds(length);
        
        if (beamFadeInCoroutine != null)
        {
            StopCoroutine(beamFadeInCoroutine);
            beamFadeInCoroutine = null;
        }
        beamFadeInCoroutine = StartCoroutine(FadeIn(_fadeTime));
    }

    /// <summary>
    /// Lerps the width from 5% to 100% over fadeTime; with fadeTime 0.25, 0.125 seconds elapsed and
    /// _width 2.5, the width is lerp(0.125, 2.5, 0.5) = 1.3125.
    /// </summary>
    private IEnumerator FadeIn(float fadeTime)
    {
        _line.widthMultiplier = _width * 0.05f;

        while (_currentFadeInTime < fadeTime)
        {
            _line.widthMultiplier = Mathf.Lerp(_width * 0.05f, _width, _currentFadeInTime / fadeTime);
            _currentFadeInTime += Time.deltaTime;
            yield return null;
        }

        _line.widthMultiplier = _width;
        _beamEnabled = true;
        _damageCollider.SetActive(true);
        if (SoundManager.Instance != null)
        {   
            SoundManager.Instance.PlaySound("lightning_bolt_start", gameObject);
        }
    }

    /// <summary>
    /// The collider goes off before the shrink, so the fading beam deals no damage.
    /// </summary>
    private IEnumerator FadeOut(float fadeTime)
    {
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
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("lightning_bolt_stop", gameObject);
        }
    }

    /// <summary>
    /// Tiles the texture once per textureLengthScale units, so a 6-unit beam with scale 3 repeats
    /// it twice. The offset moves by textureScrollSpeed per second to scroll it, and because
    /// sharedMaterial is changed, every renderer using that material scrolls as well.
    /// </summary>
    private void UpdateBeam(Vector3 start, Vector3 end)
    {
        _line.positionCount = 2;
        _line.SetPosition(0, start);
        _beamStart.transform.position = start;
        _beamEnd.transform.position = end;
        _line.SetPosition(1, end);

        float distance = Vector3.Distance(start, end);

        _line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1f);

        _line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0f);
    }
}
