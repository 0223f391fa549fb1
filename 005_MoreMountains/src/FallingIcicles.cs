/*
 * Handles a falling icicle that can reset. A trigger box below the icicle, sized in Awake, starts
 * a shake tween in fixed update. When the shake ends, the projectile is returned to its start pose
 * and enabled so it can fall. DestroyIcicle hides it and starts a timer, after which Respawn puts
 * it back, disabled and ready to be triggered again; OnEnable also calls Respawn. The _triggered
 * flag stops repeated trigger contacts from stacking shakes until Respawn clears it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class FallingIcicles : MonoBehaviour 
{
	[Space(10)]
	[Header("Shake")]
	public float TimeToShake = 0.5f;
	public float RespawnTime = 2f;
	public float ShakeStrength = 0.05f;
	public int ShakeVibratio = 16;
	public float ShakeRandomness;
	
	public float IcicleHeight = 0.42f;
	
	[Header("Trigger")]
	public float ApproxHeight;
	public GameObject RespawnParticle;

	[Space(10)]
	[Header("References")]

	public Projectile IcicleProjectile;

	[Space(10)]
	[Header("Sounds")]
	
	public string ShakingSfxName;
	
	protected Coroutine _respawnCoroutine;
	protected Sequence _shakeTweenSequence;
	
	protected Vector3 _startPosition;
	protected Quaternion _startRotation;
	
	protected bool _triggered;

	protected BoxCollider2D _colliderTrigger;

	/// <summary>
	/// The box height is ApproxHeight * 0.32 and the box hangs below the icicle. With ApproxHeight
	/// 10 and IcicleHeight 0.42, size.y is 3.2 and offset.y is -1.6 - 0.42 = -2.02, so the top edge
	/// sits 0.42 below the origin.
	/// </summary>
	public void Awake()
	{
		_startPosition = IcicleProjectile.gameObject.transform.position;
		_startRotation = IcicleProjectile.gameObject.transform.rotation;
		_colliderTrigger = GetComponent<BoxCollider2D>();
		var localSize = _colliderTrigger.size;
		localSize.y = ApproxHeight * 0.32f;
		_colliderTrigger.size = localSize;
		var localOffset = _colliderTrigger.offset;
		localOffset.y = -localSize.y * 0.5f - IcicleHeight;
		_colliderTrigger.offset = localOffset;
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
        
		_shakeTweenSequence.Append(IcicleProjectile.gameObject.transform.DOShakePosition(TimeToShake, ShakeStrength, ShakeVibratio, ShakeRandomness)
			.SetUpdate(UpdateType.Fixed)
			.OnComplete(EnableFall));
		
		SoundManager.Instance.PlaySound(ShakingSfxName, gameObject);
	}

	/// <summary>
	/// The shake moves the transform, so the start pose is restored before the projectile takes
	/// over.
	/// </summary>
	private void EnableFall()
	{
		_shakeTweenSequence.Kill();
		IcicleProjectile.gameObject.gameObject.transform.position = _startPosition;
		IcicleProjectile.gameObject.gameObject.transform.rotation = _startRotation;
		IcicleProjectile.enabled = true;
	}

	/// <summary>
	/// Restarts the respawn timer if one is already pending, so only one respawn is ever queued.
	/// </summary>
	public void DestroyIcicle()
	{
		IcicleProjectile.enabled = false;
		IcicleProjectile.gameObject.SetActive(false);
		_colliderTrigger.enabled = false;

		if (_respawnCoroutine != null)
		{
			StopCoroutine(_respawnCoroutine);
		}
		_respawnCoroutine = StartCoroutine(Respawn_Coroutine());
	}
	
	private IEnumerator Respawn_Coroutine()
	{
		yield return new WaitForSeconds(RespawnTime);
		
		Respawn();
		_respawnCoroutine = null;

	}
	public void Respawn()
	{
		_triggered = false;
		IcicleProjectile.gameObject.transform.position = _startPosition;
		IcicleProjectile.gameObject.transform.rotation = _startRotation;
		IcicleProjectile.enabled = false;
		IcicleProjectile.gameObject.SetActive(true);
		_colliderTrigger.enabled = true;
		if (RespawnParticle != null)
		{
			Helpers.PlayParticleLevel(RespawnParticle, IcicleProjectile.gameObject);
		}
	}
	
	/// <summary>
	/// On trigger enter we start the fall of the icicle
	/// </summary>
	/// <param name="collision">Collision.</param>
	protected void OnTriggerEnter2D(Collider2D collision)
	{
		StartFall();
	}
	
	/// <summary>
	/// Repeats the Awake sizing in world space, so the yellow rectangle matches the trigger area
	/// even in the editor.
	/// </summary>
	protected void OnDrawGizmos()
	{
		Vector3 iciclesSize = GetComponent<BoxCollider2D>().size;
		Vector3 cenetr = transform.position;
		
		cenetr.y -= ApproxHeight * 0.32f * 0.5f + IcicleHeight;

		Vector3 size = new Vector3(iciclesSize.x, ApproxHeight * 0.32f, 0);
		MMDebug.DrawRectangle(cenetr, Colors.Yellow, size);
	}
	
	protected virtual void OnEnable()
	{
		Respawn();
	}

	/// <summary>
	/// OnDisable, we support stopping all movements/tweens
	/// </summary>
	protected virtual void OnDisable()
	{
		StopAllCoroutines();
		_shakeTweenSequence.Kill();
	}
	

}
