/*
 * Shows a floating prompt with up to four directional labels and fades it in and out through a
 * CanvasGroup. Awake caches each label's Text and starts fully transparent. Show places the
 * prompt, hides each label whose text is empty, and starts a fade-in after stopping any pending
 * fade-out; Hide does the reverse. The two stored coroutines let each fade cancel the other, so
 * quick Show/Hide sequences don't leave two fades driving alpha at once.
 */
using Assets.SimpleLocalization;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
    public class PointerPromptObject : MonoBehaviour
    {
        public GameObject TextLeft;
        public GameObject TextRight;
        public GameObject TextUp;
        public GameObject TextDown;

        public CanvasGroup CanvasGroup;

        protected Text _promptTextLeft;
        protected Text _promptTextRight;
        protected Text _promptTextUp;
        protected Text _promptTextDown;

        /// <summary>
        /// Fade durations in seconds; fading in is quicker than fading out.
        /// </summary>
        protected const float _fadeInTime = 0.2f;
        protected const float _fadeOutTime = 0.5f;

        private Coroutine _showCoroutine;
        private Coroutine _hideCoroutine;

        protected void Awake()
        {
            GetReferences();
            // Starts invisible, so nothing shows until the first Show.
            CanvasGroup.alpha = 0;
        }

        protected void GetReferences()
        {
            _promptTextLeft = TextLeft.GetComponent<Text>();
            _promptTextRight = TextRight.GetComponent<Text>();
            _promptTextUp = TextUp.GetComponent<Text>();
            _promptTextDown = TextDown.GetComponent<Text>();
        }

        public void Show(Vector2 position, Vector2 offset, string leftText = "", string rightText = "", string upText = "", string downText = "")
        {
            // The Vector2 sum becomes a world position with z = 0; a position of (3,2) plus an
            // offset of (0,1.5) places the prompt at (3,3.5,0).
            transform.position = position + offset;
            
            // An empty string hides a label. Its text is still assigned below, so a hidden label
            // also loses its old text.
            if (leftText == "")
            {
                TextLeft.SetActive(false);
            }
            else
            {
                TextLeft.SetActive(true);
            }
            if (_promptTextLeft)
            {
                _promptTextLeft.text = leftText;
            }
            
            if (rightText == "")
            {
                TextRight.SetActive(false);
            }
            else
            {
                TextRight.SetActive(true);
            }
            if (_promptTextRight)
            {
                _promptTextRight.text = rightText;
            }
            
            if (upText == "")
            {
                TextUp.SetActive(false);
            }
            else
            {
                TextUp.SetActive(true);
            }
            if (_promptTextUp)
            {
                _promptTextUp.text = upText;
            }
            
            if (downText == "")
            {
                TextDown.SetActive(false);
            }
            else
            {
                TextDown.SetActive(true);
            }
            if (_promptTextDown)
            {
                _promptTextDown.text = downText;
            }

            // The parent of TextUp is switched on only if at least one label has text; with all
            // four empty it is turned off, though the fade-in below still runs.
            if (leftText != "" || rightText != "" || upText != "" || downText != "")
            {
                TextUp.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                TextUp.transform.parent.gameObject.SetActive(false);
            }

            // Stops a running fade-out so it cannot pull alpha back down while the fade-in raises
            // it.
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
            }

            _showCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(CanvasGroup, _fadeInTime, 1f));
        }

        public void Hide()
        {
            if (_showCoroutine != null)
            {
                StopCoroutine(_showCoroutine);
            }

            // Fades toward 0 over _fadeOutTime; the object itself stays active.
            _hideCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(CanvasGroup, _fadeOutTime, 0f));

        }
    }
}
