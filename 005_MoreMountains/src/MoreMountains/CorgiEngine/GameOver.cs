using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this class to a game over screen: it fades the screen in and selects the first button, so the menu can be used with a controller.
	/// </summary>
	public class GameOver : MonoBehaviour
	{
		[Space(10)]
		[Header("Sounds")]
		public string GameOverSfxName;
		public Image Hiro;
		public Text GameOverTextObject;
		public CanvasGroup GameOverMenu;
		public GameObject MenuCursor;

		[Space(10)]
		protected Button[] _buttons;

		private void Awake()
		{
			// Buttons are cached once; buttons added to the menu later are left out of the
			// sequence.
			_buttons = GameOverMenu.gameObject.GetComponentsInChildren<Button>();
		}

		private void OnEnable()
		{
			// Everything is hidden on each enable so the reveal replays every time.
			Hiro.gameObject.SetActive(false);
			Hiro.color = new Color(0, 0, 0, 0);

			Color col = GameOverTextObject.color;
			col.a = 0;
			GameOverTextObject.color = col;
			GameOverMenu.alpha = 0;

			MenuCursor.SetActive(false);

			// Buttons stay disabled until the menu has faded in, so nothing can be picked while
			// hidden.
			for (int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].interactable = false;
			}
            
			PersistentSingleton<SoundManager>.Instance.TurnOffIngameMusicWhenGameOver();

			// show canvas
			StartCoroutine(ShowGameOverScreen(0.2f));
        }

		private IEnumerator ShowGameOverScreen(float delay)
		{
			// From enable: image at 0.2 s, text at 0.7 s, menu at 1.2 s, buttons and cursor at 1.4
			// s.
			yield return new WaitForSeconds(delay);

			float duration = 0.2f;
			PersistentSingleton<SoundManager>.Instance.PlaySound(GameOverSfxName, gameObject);

			Hiro.gameObject.SetActive(true);
			// show hiro
			StartCoroutine(MMFade.FadeImage(Hiro, duration, Color.white));

			yield return new WaitForSeconds(0.5f);

			// show text
			Color col = GameOverTextObject.color;
			col.a = 1;
			StartCoroutine(MMFade.FadeText(GameOverTextObject, duration, col));

			yield return new WaitForSeconds(0.5f);

			// show menus
			StartCoroutine(MMFade.FadeCanvasGroup(GameOverMenu, duration, 1f));
			yield return new WaitForSeconds(duration);

			// enable buttons
			for (int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].interactable = true;

				if (i == 0)
				{
					// Gives controller navigation a starting button.
					_buttons[i].Select();
				}
			}

			// show cursor
			MenuCursor.SetActive(true);
        }

    }
}
