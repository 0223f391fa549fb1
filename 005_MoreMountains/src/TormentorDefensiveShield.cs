/*
 * Any trigger contact from a ProjectileBomb makes the bomb explode and turns on the shield
 * particle effect; other colliders are ignored.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class TormentorDefensiveShield : MonoBehaviour
{
	[SerializeField] private GameObject _shieldPFX;
	
	[SerializeField] private float _timeToDisable = 0.5f;
	
	public void OnTriggerEnter2D(Collider2D collider)
	{
		var bomb = collider.gameObject.GetComponent<ProjectileBomb>();
		if (bomb)
		{
			bomb.Explode();
			_shieldPFX.SetActive(true);
		}	
	}

	private IEnumerator DisableShieldFX()
	{
		yield return new WaitForSeconds(_timeToDisable);
	}
	
	public void Reset()
	{
	}
}
