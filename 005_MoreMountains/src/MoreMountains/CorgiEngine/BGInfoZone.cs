/*
 * Shows a text box above a trigger zone while the player is inside it. Entering instantiates the
 * dialogue prefab, then places, colours and fades it in. Leaving fades it out and destroys it
 * after the fade. _dialogueBox and _playing keep a second box from being made while one exists.
 */
using System.Collections;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [RequireComponent(typeof(Collider2D))]
    public class BGInfoZone : MonoBehaviour
    {
        
        [Header("Dialogue Look")]
        public Color TextBackgroundColor = Color.white;
        public Color TextColor = Color.white;
        
        [Space(10f)]
        private bool ActivableMoreThanOnce = true;
        private float FadeDuration = 0.2f;
        
        [Space(10f)]
        [Header("Dialogue Position")]
        public float DistanceFromTop = 0.2f;
        private bool ArrowVisible = false;

        [Space(10f)]
        [Multiline]
        public string InfoText = "Text";

        protected DialogueBox _dialogueBox;
        public GameObject DialogueObject;
        protected bool _playing;
        protected bool _activable = true;
        protected Collider2D _collider;
        
        
        private void Awake()
        {
            _collider = GetComponent<Collider2D>();
        }
        
        public virtual void OnTriggerEnter2D(Collider2D collider)
        {          
            // Only objects tagged Player open the box, and not while a box exists, including one
            // still fading out.
            if (collider.tag != "Player" || _dialogueBox != null || !_activable)
                return;

            if (!_playing && DialogueObject != null)
            {
                // We instantiate the dialogue box, set the color, and initial fade.
                GameObject dialogueInstantiated = Instantiate(DialogueObject) as GameObject;
                _dialogueBox = dialogueInstantiated.GetComponent<DialogueBox>();
                // The box is centred on the zone and placed above its top. Example: a bounds top
                // at y 3 with DistanceFromTop 0.2 places it at y 3.2.
                _dialogueBox.transform.position = new Vector2(_collider.bounds.center.x, (_collider.bounds.max.y) + DistanceFromTop);
                _dialogueBox.ChangeColor(TextBackgroundColor, TextColor);            
                _dialogueBox.ButtonActive(false);
                
                if (!ArrowVisible)
                {
                    _dialogueBox.HideArrow();
                }
                
                _dialogueBox.ChangeText(InfoText);
                _playing = true;
                _dialogueBox.FadeIn(FadeDuration);
            }
        }
        
        /// <summary>
        /// Returning IEnumerator makes Unity run this as a coroutine, so the destroy waits for the
        /// fade to finish.
        /// </summary>
        public virtual IEnumerator OnTriggerExit2D(Collider2D collider)
        {
            if ((collider.tag != "Player") || (_dialogueBox == null))
            {
                yield break;
            }

            if (_playing)
            {
                // With ActivableMoreThanOnce off, the zone never opens a box again after the first
                // exit.
                if (!ActivableMoreThanOnce)
                {
                    _activable = false;
                }
                _playing = false;
                _dialogueBox.FadeOut(FadeDuration);
                yield return new WaitForSeconds(FadeDuration);
                // After the destroy, _dialogueBox compares equal to null under Unity's rules, so
                // the next entry can create a new box.
                Destroy(_dialogueBox.gameObject);
            }
        }
    }
}
