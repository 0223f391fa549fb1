/*
 * Runs one rotating boss laser in a loop. TurnOn shows a thin telegraph beam aimed at the target,
 * and after the telegraph delay FadeIn widens it and makes it damaging. FixedUpdate then tracks
 * the target and recasts the beam each physics step. After _laserOnDuration the beam fades out,
 * and a cooldown coroutine calls TurnOn again with the same telegraph time. CheckCollision trims
 * both the line and the damage collider at the first linecast hit. Coroutine handles let each
 * TurnOn or TurnOff cancel the previous activation or fade, and StopLaserAttack breaks the loop.
 */
using System.Collections;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class GrandmasterLaserController : MonoBehaviour
{
    [SerializeField] private Transform _laserBeamParent;
    [SerializeField] private GameObject _beamStart;
    [SerializeField] private GameObject _beamEnd;
    [SerializeField] private GameObject _beam;
    [SerializeField] private LineRenderer _line;

    [SerializeField] private Transform _startPosition;
    [SerializeField] private Transform _endPosition;
    [SerializeField] private GameObject _damageCollider;

    [SerializeField] private LayerMask _layerMask;
    
    [SerializeField] private float _fadeTime = 0.25f;

    /// <summary>
    /// Maximum number of degrees the aim turns per physics step through Quaternion.RotateTowards in
    /// AimAtTarget.
    /// </summary>
    [SerializeField] private float _followSpeed = 0.5f;

    /// <summary>
    /// Seconds the aim stays still after it has settled before it starts following the target
    /// again.
    /// </summary>
    [SerializeField] private float _followStartDelay = 2f;

    /// <summary>
    /// Angle in degrees within which the aim counts as settled and stops moving.
    /// </summary>
    [SerializeField] private float _angleThreshold = 2f;

    private float _enabledTimer;
    /// <summary>
    /// True only while the beam is at full width and damaging. FadeIn sets it; FadeOut, the
    /// duration check in FixedUpdate and StopLaserAttack clear it.
    /// </summary>
    public bool _beamEnabled;
    
    /// <summary>
    /// Fade progress is kept in fields rather than locals: TurnOff resets the fade-out counter, and
    /// the telegraph coroutine resets the fade-in counter before FadeIn runs.
    /// </summary>
    private float _currentFadeInTime;
    private float _currentFadeOutTime;

    private Vector3 _beamCollisionPosition;

    [Header("Adjustable Variables")]
    [SerializeField]
    private float beamEndOffset = 0.1f;

    public float textureScrollSpeed = 8f;
    /// <summary>
    /// World length covered by one texture repeat: a 9-unit line with a value of 3 shows the
    /// texture three times.
    /// </summary>
    public float textureLengthScale = 3f;

    /// <summary>
    /// Full line width. The telegraph and faded states use 5 percent of it, which is 0.125 at the
    /// default of 2.5.
    /// </summary>
    public float _width = 2.5f;
    public float _laserOnDuration = 5f;
    public float _laserCooldown = 5f;

    private GameObject _target;
    private bool _isMoving;

    private float _followTimer;
    
    private float _currentTelegraphTime;

    /// <summary>
    /// Handles of the running coroutines, so a new call can stop the one it replaces instead of
    /// running two at once.
    /// </summary>
    private Coroutine beamActivationCoroutine;
    private Coroutine beamFadeInCoroutine;
    private Coroutine beamFadeOutCoroutine;

    /// <summary>
    /// Lays the beam out along its anchors once and hides every part, including the damage
    /// collider, until TurnOn.
    /// </summary>
    private void Awake()
    {
        UpdateBeam(_startPosition.position, _endPosition.position);
        _beamStart.SetActive(false);
        _beamEnd.SetActive(false);
        _beam.SetActive(false);
        _damageCollider.SetActive(false);
    }
    
    /// <summary>
    /// The on-timer counts only while _beamEnabled is true, that is, after the fade-in has
    /// finished. With defaults of 5 and 5 and a 1-second telegraph, a cycle lasts about 11.25
    /// seconds: 5 on, 5 of cooldown while the beam fades out, 1 of telegraph and 0.25 of fade-in.
    /// </summary>
    private void FixedUpdate()
    {
        if (_beamEnabled)
        {
            _enabledTimer += Time.deltaTime;
 
            if (_enabledTimer >= _laserOnDuration)
            {
                // _beamEnabled is cleared at once rather than by FadeOut, so aiming and recasting
                // stop on the next step while the beam fades.
                _enabledTimer = 0f;
                TurnOff(false);
                _beamEnabled = false;
                StartCoroutine(Cooldown_Coroutine());
                return;
            }

            AimAtTarget();
            CheckCollision();
        }
    }

    /// <summary>
    /// StopAllCoroutines also cancels a pending Cooldown_Coroutine, which TurnOff alone does not.
    /// TurnOff runs after it, so a fresh fade-out still plays.
    /// </summary>
    public void StopLaserAttack()
    {
        _beamEnabled = false;
        StopAllCoroutines();
        _enabledTimer = 0f;
        TurnOff(false);
    }

    /// <summary>
    /// Reuses the telegraph time of the last TurnOn, so every repeat telegraphs for as long as the
    /// first.
    /// </summary>
    private IEnumerator Cooldown_Coroutine()
    {
        yield return new WaitForSeconds(_laserCooldown);
        
        TurnOn(_currentTelegraphTime);
    }

    /// <summary>
    /// Follows the target in two phases. While not moving, the aim waits _followStartDelay seconds.
    /// It then turns toward the target until the settle check below stops it, and the wait starts
    /// again. The timer adds Time.deltaTime from FixedUpdate, so it counts fixed steps.
    /// </summary>
    private void AimAtTarget()
    {
        if (_target != null)
        {
            if (!_isMoving && _followTimer < _followStartDelay)
            {
                _followTimer += Time.deltaTime;
                return;
            }
            else
            {
                if (_followTimer >= _followStartDelay)
                {
                    _isMoving = true;
                    _followTimer = 0;
                }
            }
            
            Quaternion currentRotation = _laserBeamParent.rotation;
            Vector3 targetDirection = _target.transform.position - _laserBeamParent.position;
            Quaternion targetRotation = Quaternion.AngleAxis(Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg, Vector3.forward);
            
            // Compares absolute z euler angles, each in the range 0 to 360. Only a positive
            // difference below the threshold stops the movement. A current angle of 45 and a
            // target of 44 give 1 and settle at the default threshold of 2, while 44 and 45 give
            // -1 and rotation continues.
            float angleBetweenRotation = Mathf.Abs(currentRotation.eulerAngles.z) - Mathf.Abs(targetRotation.eulerAngles.z);
            
            if (angleBetweenRotation > 0 && Mathf.Abs(angleBetweenRotation) < _angleThreshold)
            {
                _isMoving = false;
                return;
            }
            
            // RotateTowards turns at most _followSpeed degrees per call, 0.5 by default, and never
            // passes the target.
            _laserBeamParent.rotation = Quaternion.RotateTowards(currentRotation, targetRotation, _followSpeed);
        }
    }

    public void SetTarget(GameObject target)
    {
        _target = target;
    }

    public void Restart()
    {
        
    }

    /// <summary>
    /// A pending activation and a running fade-out are stopped first, so calling TurnOn during a
    /// fade-out restarts the telegraph. A running fade-in is replaced later, inside the telegraph
    /// coroutine.
    /// </summary>
    public void TurnOn(float telegraphWaitTime = 0f)
    {
        _currentTelegraphTime = telegraphWaitTime;
        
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

    /// <summary>
    /// Cancels a pending telegraph and any earlier fade-out, and resets the fade-out counter so the
    /// new fade starts from full width. With turnOffInmediately true, FadeOut(0) never yields, so
    /// every part is hidden within this call.
    /// </summary>
    public void TurnOff(bool turnOffInmediately = true)
    {
        if (beamActivationCoroutine != null)
        {
            StopCoroutine(beamActivationCoroutine);
            beamActivationCoroutine = null;
        }
        
        _currentFadeOutTime = 0f;
        
        if (beamFadeOutCoroutine != null)
        {
            StopCoroutine(beamFadeOutCoroutine);
            beamFadeOutCoroutine = null;
        }

        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound("grandmaster_laser_deactivate", gameObject);

        if (turnOffInmediately)
        {
            beamFadeOutCoroutine = StartCoroutine(FadeOut(0f));
        }
        else
        {
            beamFadeOutCoroutine = StartCoroutine(FadeOut(_fadeTime));
        }
    }

    /// <summary>
    /// In the telegraph phase, all beam parts show at 5 percent width and point straight at the
    /// target. The damage collider stays off and _beamEnabled stays false, so the beam neither
    /// tracks nor hurts until FadeIn completes. SetTarget must be called first, since
    /// SetAimStartPosition reads _target. Setting _isMoving lets tracking begin without the follow
    /// delay.
    /// </summary>
    private IEnumerator StartTelegraph_Coroutine(float length)
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound("grandmaster_laser_activate", gameObject);
        
        SetAimStartPosition();
        
        _beamStart.SetActive(true);
        _beamEnd.SetActive(true);
        _beam.SetActive(true);

        _line.widthMultiplier = _width * 0.05f;

        _currentFadeInTime = 0f;
        
        yield return new WaitForSeconds(length);
        
        if (beamFadeInCoroutine != null)
        {
            StopCoroutine(beamFadeInCoroutine);
            beamFadeInCoroutine = null;
        }
        
        beamFadeInCoroutine = StartCoroutine(FadeIn(_fadeTime));
        _isMoving = true;
    }

    /// <summary>
    /// Snaps the aim straight to the target without the turn-rate limit, then recasts so the
    /// telegraph line has the right length.
    /// </summary>
    private void SetAimStartPosition()
    {
        Vector3 targetDirection = _target.transform.position - _laserBeamParent.position;
        Quaternion targetRotation = Quaternion.AngleAxis(Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg, Vector3.forward);
        _laserBeamParent.rotation = targetRotation;
        
        CheckCollision();
    }
    
    /// <summary>
    /// The linecast finds the first collider on _layerMask between the anchors. Its fourth argument
    /// is the minimum depth, 0. The hit point becomes the beam end, or the end anchor when nothing
    /// is hit. The damage collider's x scale is the fraction of the span reached: a hit 6 units
    /// along a 10-unit span gives 0.6.
    /// </summary>
    protected void CheckCollision()
    {
        _beamCollisionPosition = _endPosition.position;
        
        float distanceToCheck = Vector3.Distance(_startPosition.position, _endPosition.position);
        
        float Offset = 0;
        
        RaycastHit2D _hit = Physics2D.Linecast(_startPosition.position, _endPosition.position, _layerMask, Offset);
        
        if (_hit)
        {
            if (_layerMask.Contains(_hit.collider.gameObject.layer))
            {
                _beamCollisionPosition = _hit.point;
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

        float distance = Vector3.Distance(_startPosition.position, _beamCollisionPosition);
        
        _damageCollider.transform.localScale = new Vector3(1 * Mathf.Abs((distance / distanceToCheck)), 1f, 1f);

        UpdateBeam(_startPosition.position, _beamCollisionPosition);
    }
    
    /// <summary>
    /// Widens the line from 5 percent to full width over fadeTime, continuing from
    /// _currentFadeInTime. Only at the end does the beam become enabled and damaging. With _width
    /// 2.5 and fadeTime 0.25, the width after 0.125 seconds is 1.3125.
    /// </summary>
    private IEnumerator FadeIn(float fadeTime)
    {
        _line.widthMultiplier = _width * 0.05f;

        while (_currentFadeInTime < fadeTime)
        {
            _line.widthMultiplier = Mathf.Lerp(_width * 0.05f, _width, (_currentFadeInTime / fadeTime));
            _currentFadeInTime += Time.deltaTime;
            yield return null;
        }
        
        _line.widthMultiplier = _width;
        _beamEnabled = true;
        _damageCollider.SetActive(true);
    }

    /// <summary>
    /// The damage collider turns off before any shrinking, so a fading beam deals no damage. With a
    /// fadeTime of 0 the loop is skipped and every part hides at once.
    /// </summary>
    private IEnumerator FadeOut(float fadeTime)
    {
        _damageCollider.SetActive(false);
        
        while (_currentFadeOutTime < fadeTime)
        {
            _line.widthMultiplier = Mathf.Lerp(_width, _width * 0.05f, (_currentFadeOutTime / fadeTime));
            _currentFadeOutTime += Time.deltaTime;
            yield return null;
        }
        
        _line.widthMultiplier = _width * 0.05f;
        _beamStart.SetActive(false);
        _beamEnd.SetActive(false);
        _beam.SetActive(false);
        _beamEnabled = false;
    }

    /// <summary>
    /// The line is stretched by beamEndOffset past end, while the end effect stays on the true end
    /// point. With start 0, end 10 and offset 0.1, the line draws to 11, and a textureLengthScale
    /// of 3 gives a texture scale of about 3.67. The offset moves by Time.deltaTime times
    /// textureScrollSpeed per call. Both changes go to the shared material, so every renderer using
    /// it is affected.
    /// </summary>
    private void UpdateBeam(Vector3 start, Vector3 end)
    {
        _line.positionCount = 2;
        _line.SetPosition(0, start);
        _beamStart.transform.position = start;

        _beamEnd.transform.position = end;

        end = (end - start) * (1.0f + beamEndOffset) + start;

        _line.SetPosition(1, end);
        
        float distance = Vector3.Distance(start, end);

        _line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
        _line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
    }
}
