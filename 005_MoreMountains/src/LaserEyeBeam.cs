using DigitalRuby.ThunderAndLightning;
using MoreMountains.Tools;
using UnityEngine;

public class LaserEyeBeam : MonoBehaviour
{
	[Space(10)]
	[Header("Lightning Objects")]
	public GameObject EndObject;
	public GameObject DamageObject;
	public GameObject LightningObject;
	public LayerMask LayerMask;
	[ReadOnly]
	public bool IsActive;   
	
	protected LightningLightsabreScript _beam;
	protected LayerMask _layerMask;

	/// <summary>
	/// On awake, we grab our beam component and adds our layer to its collision mask
	/// </summary>
	private void Awake()
	{
		_beam = LightningObject.GetComponent<LightningLightsabreScript>();
		// The linecast also stops on the beam's own collision layers. This lets obstacles block
		// the beam before it reaches a target layer.
		_layerMask = LayerMask | _beam.CollisionMask;
	}

	/// <summary>
	/// Every frame we check for collisions
	/// </summary>
	public void Update()
	{
		if (IsActive)
		{
			CheckCollision();
		}
	}

	/// <summary>
	/// Checks if the cast hits a target
	/// </summary>
	protected void CheckCollision()
	{
		float distanceToTarget = 0f;
		RaycastHit2D hit = Physics2D.Linecast(gameObject.transform.position, EndObject.transform.position, _layerMask, distanceToTarget);
		if (hit)
		{
			// The damage zone appears only when the first thing hit is on LayerMask. A closer hit
			// on any other layer hides it.
			if (LayerMask.Contains(hit.collider.gameObject.layer))
			{
				DamageObject.SetActive(true);
				// The damage zone follows the exact hit point each frame.
				DamageObject.transform.position = hit.point;
			}
			else
			{
				DamageObject.SetActive(false);
			}
		}
		else
		{
			DamageObject.SetActive(false);
		}
	}

	/// <summary>
	/// Turns the cast on
	/// </summary>
	public void TurnOn()
	{
		IsActive = true;
		_beam.ManualMode = false;
	}

	/// <summary>
	/// Turns the cast off
	/// </summary>
	public void TurnOff()
	{
		IsActive = false;
		// Update stops checking once inactive, so the zone is hidden here or it would stay where
		// it was.
		DamageObject.SetActive(false);
		_beam.ManualMode = true;
	}
}
