/*
 * Handles a large icicle that falls along a path. Awake places the path end point Height * 0.32
 * below, offset by IcicleHeight. StartFall runs a one-time shake, plays a sound and fires
 * EventOnFall; EnableFall then lets the path movement run and hides the trigger. If the state
 * component is already Activated, re-enabling the object jumps the icicle straight to its fallen
 * state.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

public class FallingIciclesBig : MonoBehaviour {
	[Space(10)]
	[Header("Shake")]
	public float TimeToShake = 0.5f;
	public float ShakeStrength = 0.05f;
	public int ShakeVibratio = 16;

	public float IcicleWidth = 0.96f;
	public float IcicleHeight = 0.92f;
	
	[Header("Trigger")]
	public float Height;
	public GameObject Trigger;
	public UnityEvent EventOnFall;

	public float ShakeRandomness;

	[Space(10)]
	[Header("References")]

	public GameObject IcicleBig;

	[Space(10)]
	[Header("Sounds")]
	
	public string ShakingSfxName;
	
	protected Sequence _shakeTweenSequence;
	
	protected bool _triggered;
	
	protected BGPlatformPathMovement _pathMovement;
	protected StateComponent _stateComponent;

	private bool _isStarted;

	public void Awake()
	{
		_pathMovement = IcicleBig.GetComponent<BGPlatformPathMovement>();
		// With Height 10 and IcicleHeight 0.92, the end point is y = -3.2 + 0.92 = -2.28.
		var endPositionY = (-Height * 0.32f) + IcicleHeight;
		_pathMovement.PathElements[1].PathElementPosition = new Vector3(0, endPositionY, 0);
	}

	protected void Start()
	{
		_stateComponent = GetComponent<StateComponent>();
		_isStarted = true;
		_pathMovement.InitState();
	}
	
	public void StartFall()
	{
		if (_triggered)
		{
			return;
		}
		
		_triggered = true;
		
		_shakeTweenSequence = DOTween.Sequence()
			.SetUpdate(UpdateType.Fixed);
        
		_shakeTweenSequence.Append(IcicleBig.transform.DOShakePosition(TimeToShake, ShakeStrength, ShakeVibratio, ShakeRandomness)
			.SetUpdate(UpdateType.Fixed)
			.OnComplete(EnableFall));
		
		SoundManager.Instance.PlaySound(ShakingSfxName, gameObject);
		// EventOnFall fires when the shake begins, not when the icicle starts moving.
		EventOnFall.Invoke();
	}

	private void EnableFall()
	{
		_shakeTweenSequence.Kill();
		_pathMovement.AuthorizeMovement();
		Trigger.SetActive(false);
	}
	
	protected void OnDrawGizmos()
	{
		Vector3 center = transform.position;
		Vector3 size = new Vector3(IcicleWidth, IcicleHeight, 0);
		
		center.y += (-Height * 0.32f) + (IcicleHeight * 0.5f);
		
		MMDebug.DrawRectangle(center, Colors.Yellow, size);
	}

	public void SetFallen()
	{
		// Does nothing until Awake has found the path movement.
		if (_pathMovement)
		{
			_pathMovement.SetStateOn();
			Trigger.SetActive(false);
		}
	}
	
	/// <summary>
	/// On enable, if the icicle was already activated, we set it as fallen
	/// </summary>
	protected void OnEnable()
	{
		// _isStarted skips the first enable, which runs before Start has fetched _stateComponent
		// and initialised the path.
		if (_isStarted && _stateComponent && _stateComponent.State == StateComponent.States.Activated)
		{
			SetFallen();
		}
	}

	/// <summary>
	/// OnDisable, we support stopping all movements/tweens
	/// </summary>
	protected void OnDisable()
	{
		StopAllCoroutines();
		_shakeTweenSequence.Kill();
	}
}
