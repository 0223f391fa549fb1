/*
 * Plays a monolith activation sequence through a chain of coroutines. Activate turns off the
 * trigger collider and the top's path movement and puts the first player into its crystal-start
 * animation. After CrystalConsumeTime, Activate0 fires EventOnActivate, fades in the runes and
 * particles, then after FadeInTime triggers BonusOnHit and switches the player to the end
 * animation. EnablePlayerInput then waits DelayBeforeUnfreeze, restores movement and input, and
 * fires EventOnEnd. SetActivated and SetInactivated apply the finished or idle look directly, and
 * OnEnable chooses between them from the StateComponent.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	public class MonolithActivator : MonoBehaviour
	{
		public bool DoUnfreeze = true;
		public float DelayBeforeUnfreeze = 1;
		public GameObject Runes;
		public GameObject Top;
		public UnityEvent EventOnActivate;
		public UnityEvent EventOnEnd;
		public const float CrystalConsumeTime = 0.6f;
		public const float FadeInTime = 0.75f;
		public const float FadeOutTime = 0.75f;
		public bool DoCallInitStateOnEnable;
		[Space(10)]
		[Header("Particles")]
		public GameObject ActivationPFX;
		
		private GameObject _player;
		private Animator _playerAnimator;
		private BGCharacter _playerCharacter;
		private BonusOnHit _bonusOnHit;
		private BGKeyOperatedZone _keyOperatedZone;
		protected StateComponent _stateComponent;
		/// <summary>
		/// Set at the end of Start. Activate and OnEnable return early until then, because OnEnable
		/// runs before Start on the first enable, when the cached components are still null.
		/// </summary>
		protected bool _wasStarted;
		private void Start()
		{
			_bonusOnHit = GetComponent<BonusOnHit>();
			_keyOperatedZone = GetComponent<BGKeyOperatedZone>();
			_stateComponent = GetComponent<StateComponent>();
			_wasStarted = true;
		}

		public void Activate()
		{
			if (!_wasStarted) return;
			GetComponent<BGKeyOperatedZone>();
			// Turning off the collider and the top's path movement keeps the monolith from being
			// triggered again while the sequence is running.
			GetComponent<BoxCollider2D>().enabled = false;
			Top.GetComponent<BGPathMovement>().enabled = false;
			// The player is taken as the first entry of LevelManager's Players list. Its Animator
			// and BGCharacter are cached because the coroutines use them later.
			_player = LevelManager.Instance.Players[0].gameObject;
			_playerAnimator = _player.GetComponent<Animator>();
			_playerCharacter = _player.GetComponent<BGCharacter>();
			_playerCharacter.GetHairController().DisableHair();
			MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", true, _playerCharacter._animatorParameters);
			
			// With the default values, the 0.6 s crystal time, the 0.75 s fade-in and a
			// DelayBeforeUnfreeze of 1 s add up, so EventOnEnd fires about 2.35 s after Activate.
			StartCoroutine(Activate0(CrystalConsumeTime));
		}

		protected IEnumerator Activate0(float delay)
		{
			// wait 
			yield return new WaitForSeconds(delay);
			if (EventOnActivate != null)
			{
				EventOnActivate.Invoke();
			}

			Runes.SetActive(true);
			StartCoroutine(Helpers.FadeMultipleSprites(Runes, FadeInTime, 1f, false));

			if (ActivationPFX)
			{
				ActivationPFX.SetActive(true);
			}

			yield return new WaitForSeconds(FadeInTime);
			_bonusOnHit.OnHit(true);
			MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", false, _playerCharacter._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorEnd", true, _playerCharacter._animatorParameters);
			_playerCharacter.GetHairController().EnableHair();
			StartCoroutine(EnablePlayerInput(DelayBeforeUnfreeze));
		}
				
		private IEnumerator EnablePlayerInput(float delay)
		{
			yield return new WaitForSeconds(delay);
			// Only what the BGKeyOperatedZone was set to do is undone: characters are unfrozen
			// only if it freezes them, and input only if it disables input detection.
			if (DoUnfreeze)
			{
				if (_keyOperatedZone.FreezeCharacters)
				{
					Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
				}

				if (_keyOperatedZone.DisableInputDetection)
				{
					PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
					Singleton<InputManager>.Instance.InputDetectionActive = true;
				}
			}

			if (EventOnEnd != null)
			{
				EventOnEnd.Invoke();
			}
		}

		public void SetActivated()
		{
			Runes.SetActive(true);
			// The fade starts only when the runes are really active in the hierarchy, meaning
			// their parents are active too. The 0.01 s duration makes them appear almost at once.
			if (Runes.activeInHierarchy) StartCoroutine(Helpers.FadeMultipleSprites(Runes, 0.01f, 1f, true));
			if (ActivationPFX)
			{
				ActivationPFX.SetActive(true);
			}

			GetComponent<BGKeyOperatedZone>().enabled = false;
			GetComponent<BoxCollider2D>().enabled = false;
			// The top is placed straight at its raised local position (y = 2.43) instead of
			// travelling along its path.
			Top.transform.localPosition = new Vector3(0,2.43f,0);
			Top.GetComponent<BGPathMovement>().enabled = false;
		}
		
		public void SetInactivated()
		{
			Runes.SetActive(false);
			GetComponent<BGKeyOperatedZone>().enabled = true;
			GetComponent<BoxCollider2D>().enabled = true;
		}

        public void OnEnable()
        {
	        if (!_wasStarted) return;
	        // A missing StateComponent counts as not activated, so SetInactivated runs.
	        if (_stateComponent && _stateComponent.State == StateComponent.States.Activated)
	        {
		        SetActivated();
	        }
	        else
	        {
		        SetInactivated();
	        }

	        // InitState runs only after the visual state has already been applied above.
	        if (_stateComponent && DoCallInitStateOnEnable)
	        {
		        _stateComponent.InitState();
	        }
        }
    }
}
