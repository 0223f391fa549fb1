/*
 * Fades a two-layer shield sprite in and out together with a particle system. TurnOn activates the
 * object and raises both sprite alphas from zero to their configured targets over _fadeTime.
 * TurnOff stops the particles, fades both alphas back to zero and then deactivates the object.
 * Disabling the object stops any running fade, so Restart, which only deactivates the object, also
 * cancels a fade in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class GrandMasterShieldFX : MonoBehaviour
{
    /// <summary>
    /// Target alphas that the two layers reach at the end of a fade-in. By default the interior
    /// stays partly transparent.
    /// </summary>
    [SerializeField] private float _exteriorAlpha = 1f;
    [SerializeField] private float _interiorAlpha = 0.7f;

    [SerializeField] private float _fadeTime = 0.5f;

    [SerializeField] private ParticleSystem _shieldFX;
    
    [SerializeField] private SpriteRenderer _shieldExterior;
    [SerializeField] private SpriteRenderer _shieldInterior;

    public void TurnOn()
    {
        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive GameObject.
        this.gameObject.SetActive(true);
        
        StartCoroutine(TurnOn_Coroutine());
    }

    public void TurnOff()
    {
        StartCoroutine(TurnOff_Coroutine());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void Restart()
    {
        this.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Alpha is computed before the timer advances, so the first frame shows zero. With _fadeTime
    /// 0.5 and _interiorAlpha 0.7, a timer of 0.25 gives an interior alpha of 0.35. The writes
    /// after the loop pin the exact targets, because the last loop frame uses a fraction below one.
    /// </summary>
    private IEnumerator TurnOn_Coroutine()
    {
        float timer = 0f;
        
        _shieldFX.Play(true);

        while (timer < _fadeTime)
        {
            Color tempColor = _shieldExterior.color;
            tempColor.a = Mathf.Lerp(0f, _exteriorAlpha, timer / _fadeTime);
            _shieldExterior.color = tempColor;
            
            tempColor = _shieldInterior.color;
            tempColor.a = Mathf.Lerp(0f, _interiorAlpha, timer / _fadeTime);
            _shieldInterior.color = tempColor;
            
            timer += Time.deltaTime;
            yield return null;
        }
        
        Color tempColor2 = _shieldExterior.color;
        tempColor2.a = _exteriorAlpha;
        _shieldExterior.color = tempColor2;
            
        tempColor2 = _shieldInterior.color;
        tempColor2.a = _interiorAlpha;
        _shieldInterior.color = tempColor2;
    }
    
    /// <summary>
    /// Each alpha is its target minus the lerped part, so it counts down: an exterior target of 1
    /// at timer 0.25 of 0.5 gives 0.5. The final SetActive(false) runs OnDisable, which stops the
    /// remaining coroutines.
    /// </summary>
    private IEnumerator TurnOff_Coroutine()
    {
        float timer = 0f;

        _shieldFX.Stop(true);
        
        while (timer < _fadeTime)
        {
            Color tempColor = _shieldExterior.color;
            tempColor.a = _exteriorAlpha - Mathf.Lerp(0f, _exteriorAlpha, timer / _fadeTime);
            _shieldExterior.color = tempColor;
            
            tempColor = _shieldInterior.color;
            tempColor.a = _interiorAlpha - Mathf.Lerp(0f, _interiorAlpha, timer / _fadeTime);
            _shieldInterior.color = tempColor;
            
            timer += Time.deltaTime;
            yield return null;
        }
        
        Color tempColor2 = _shieldExterior.color;
        tempColor2.a = 0;
        _shieldExterior.color = tempColor2;
            
        tempColor2 = _shieldInterior.color;
        tempColor2.a = 0f;
        _shieldInterior.color = tempColor2;
        
        this.gameObject.SetActive(false);
    }
}
