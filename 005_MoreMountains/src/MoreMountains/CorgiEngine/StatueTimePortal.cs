/*
 * Drives a statue portal from buried to activated using path movements, sprite light fades, sounds
 * and the level's day/night manager. Start and OnEnable both call InitState, which jumps straight
 * to the finished activated layout when State is already Activated, for example after SetState has
 * restored it. The live sequence is driven from outside: StatueGrandOpening waits 0.45 s, then
 * plays the appear sound, shows particles and authorizes the statue's path movement.
 * ShowTimeSwitch lights the monolith, then over two half-second waits starts the meditation, sets
 * the time to .5, lets time flow and flags the first time travel. ShowHandsIntroDelay enables the
 * hands, starts a looped idle sound and marks the portal Activated, and OnDisable stops that loop.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A class that describes the Statue Time Portal
	/// </summary>
	public class StatueTimePortal : MonoBehaviour, Saveable
	{
		// General Objects
		public enum States { Buried, Activated, };
		/// <summary>
		/// The value InitState checks; GetState and SetState expose it as an int in enum order, so
		/// Buried is 0 and Activated is 1.
		/// </summary>
		public States State;
		public GameObject Statue;
		public GameObject Activator;
		public GameObject HandsGroup;
		public GameObject LeftHand;
		public GameObject RightHand;
		public GameObject StatueGraphics;
		public GameObject Lights0;
		public GameObject Lights1;
		public GameObject Lights2;
		public GameObject Lights3;
		public GameObject MonolithLights;
		public GameObject Stone0;
		public GameObject Stone1;
		public GameObject Stone2;
		public GameObject Stone3;
		
		// Sounds
		[Header("Sounds")]
		public string AppearSfxName;
		public string MonolithLightsSfxName;
		public string TimeChangeSfxName;
		public string ActivatedIdleSfxName;
		/// <summary>
		/// Holds the ID returned by PlayLoopedSound in ShowHandsIntroDelay; OnDisable stops that
		/// sound and resets it to 0.
		/// </summary>
		protected uint _loopSfxId;

		// Effects
		[Header("Particles")]
		public GameObject AppearPFX;

		/// <summary>
		/// On Start, we initialize our states
		/// </summary>
		protected void Start()
		{
			InitState();
		}

		/// <summary>
		/// Set initial activation states for objects, managing scene state saving
		/// </summary>
		public void InitState()
		{
			// Only the Activated case does anything; a Buried portal keeps the layout it has in
			// the scene.
			if (State == States.Activated)
			{
				SetStateActivated();
				return;
			}
		}

		/// <summary>
		/// Put the object in the Activated position
		/// </summary>
		public void SetStateActivated()
		{
			State = States.Activated;
			Activator.SetActive(false);

			// The statue's path movement is disabled before the statue is placed at the position
			// GetOriginalTransformPosition reports, so that component no longer drives it.
			BGPlatformPathMovement statueMovement = Statue.GetComponent<BGPlatformPathMovement>();
			statueMovement.enabled = false;
			Statue.transform.position = statueMovement.GetOriginalTransformPosition();

			StatueGraphics.GetComponent<MovementAmplitude>().enabled = true;
			Stone0.GetComponent<MovementAmplitude>().enabled = true;
			Stone1.GetComponent<MovementAmplitude>().enabled = true;
			Stone2.GetComponent<MovementAmplitude>().enabled = true;
			Stone3.GetComponent<MovementAmplitude>().enabled = true;

			BGPathMovement hands = HandsGroup.GetComponent<BGPathMovement>();
			// The hands group is restarted and then set on the end of its path, so it shows its
			// final pose at once.
			hands.SetOriginalTransformPositionStatus(false);
			hands.Restart();
			hands.SetOnEnd();

			BGPathMovement left = LeftHand.GetComponent<BGPathMovement>();
			// Each hand is disabled, restarted and has ScriptActivated cleared, and only then
			// re-enabled.
			left.enabled = false;
			left.Restart();
			left.ScriptActivated = false;
			left.enabled = true;

			BGPathMovement right = RightHand.GetComponent<BGPathMovement>();
			right.enabled = false;
			right.Restart();
			right.ScriptActivated = false;
			right.enabled = true;

			// TurnLightOn only fades lights whose alpha is below 0.9, so lights that are already
			// lit stay as they are.
			TurnLightOn(Lights0);
			TurnLightOn(Lights1);
			TurnLightOn(Lights2);
			TurnLightOn(Lights3);
			TurnLightOn(MonolithLights);
		}		

		//
		// Methods
		//

		public void StatueGrandOpening()
		{
			StartCoroutine(StatueGrandOpeningAfter(0.45f));
		}
		private IEnumerator StatueGrandOpeningAfter(float delay)
		{
			yield return new WaitForSeconds(delay);
			StatueGrandOpeningDelay();
		}
		public void StatueGrandOpeningDelay()
		{
			// OPENING
			SoundManager.Instance.PlaySound(AppearSfxName, this.gameObject);
			AppearPFX.SetActive(true);

			MoveStatue();
		}
		public void MoveStatue()
		{
			Statue.GetComponent<BGPlatformPathMovement>().AuthorizeMovement();
		}

		public void ShowTimeSwitch()
		{
			// Starts the coroutine by its name, so renaming ShowTimeSwitchDelay requires changing
			// this string too.
			StartCoroutine("ShowTimeSwitchDelay");
		}
		public IEnumerator ShowTimeSwitchDelay()
		{
			TurnLightOn(MonolithLights);

			SoundManager.Instance.PlaySound(MonolithLightsSfxName, this.gameObject);

			yield return new WaitForSeconds(0.5f);

			// TIME CHANGE
			Statue.GetComponent<AltarTimetravel>().StartMeditate();

			SoundManager.Instance.PlaySound(TimeChangeSfxName, this.gameObject);

			yield return new WaitForSeconds(0.5f);

			// Each wait is 0.5 s, so the time change happens about 1 s after ShowTimeSwitch is
			// called.
			BGLevelManager.Instance.DayNightManager.SetSpecificTime(.5f);
			BGLevelManager.Instance.DayNightManager.IsTimeFlowing = true;

			Statue.GetComponent<ShakeCamera>().Shake();
			StatueGraphics.GetComponent<MovementAmplitude>().enabled = true;
			
			GameManager.Instance.FirstTimeTravelActivated = true;
			GameManager.Instance.GameEvents.SetFirstTimeTravelProcess();

		}


		private void ShowHandsIntro()
		{
			ShowHandsIntroDelay();
		}

		public void ShowHandsIntroDelay()
		{
			BGPlatformPathMovement left = LeftHand.GetComponent<BGPlatformPathMovement>();
			left.enabled = true;
			left.ScriptActivated = false;

			BGPlatformPathMovement right = RightHand.GetComponent<BGPlatformPathMovement>();
			right.enabled = true;
			right.ScriptActivated = false;

			// The looped sound starts only when a sound name is set, and its ID is kept for
			// OnDisable.
			if (ActivatedIdleSfxName != "")
			{
				_loopSfxId = SoundManager.Instance.PlayLoopedSound(ActivatedIdleSfxName, _loopSfxId, gameObject, false);
			}

			Activator.SetActive(false);
			State = States.Activated;

			Statue.GetComponent<BGPlatformPathMovement>().enabled = false;
		}

		public void TurnLightOn(GameObject go)
		{
			float fadeDuration = 0.3f;

			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color spriteColor = sr.color;

			// Example: at alpha 0.5 the sprite is set to fully transparent and then faded to
			// opaque white over 0.3 s. At alpha 0.95 nothing happens. The light on the first child
			// fades only when the object has children.
			if (spriteColor.a < (0.9f))
			{
				spriteColor.a = 0;
				sr.color = spriteColor;
				StartCoroutine(MMFade.FadeSprite(sr, fadeDuration, new Color(1f, 1f, 1f, 1f)));

				if (go.transform.childCount > 0)
				{
					GameObject child = go.transform.GetChild(0).gameObject;
					child.GetComponent<LightColorAnimation>().FadeIn(fadeDuration);
				}
			}
		}

		public void TurnLightOff(GameObject go)
		{
			float fadeDuration = 0.3f;

			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color color = sr.color;

			// Mirrors TurnLightOn: above alpha 0.1 the sprite is set to opaque and faded to
			// transparent over 0.3 s.
			if (color.a > (0.1f))
			{
				color.a = 1;
				sr.color = color;
				StartCoroutine(MMFade.FadeSprite(sr, fadeDuration, new Color(1f, 1f, 1f, 0)));

				if (go.transform.childCount > 0)
				{
					GameObject child = go.transform.GetChild(0).gameObject;
					child.GetComponent<LightColorAnimation>().FadeOut(fadeDuration);
				}
			}
		}

		protected void OnEnable()
		{
			InitState();
		}


		protected void OnDisable()
		{
			// The check on SoundManager.Instance lets the object be disabled even when no sound
			// manager exists.
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.StopLoopedSound(_loopSfxId);
				_loopSfxId = 0;
			}
		}


		public int GetState()
		{
			return (int)State;
		}

		public void SetState(int state)
		{
			State = (States)state;
		}

	}
}
