/*
 * Tracks whether a secret area is Hidden or Revealed and fades a covering tilemap to match.
 * Entering its own trigger, or a child HiddenArea, reveals it. A HiddenAreaExit or a game event
 * hides it. GetState and SetState carry the state as an int, and InitState reapplies it visually.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace CreativeSpore.SuperTilemapEditor
{
    public class HiddenAreas : MonoBehaviour, Saveable
    {
        public enum States { Hidden, Revealed };

        [ReadOnly]
        public States State;

        [Header("Sounds")]
        public string RevealSfxName;

        // Start is called before the first frame update
        protected void Start()
        {
            InitState();
        }

        public void InitState()
        {
            // Re-applies the stored state with a near-instant 0.01s fade, so a state set through
            // SetState shows without animating.
            if (State == States.Hidden)
            {
                SetStateHidden();
            }
            else if (State == States.Revealed)
            {
                SetStateRevealed();
            }
        }
        public void SetStateHidden()
        {
            State = States.Hidden;
            SetVisible(0.01f, 1f);
        }
        public void SetStateRevealed()
        {
            State = States.Revealed;
            SetVisible(0.01f, 0f);
        }

        /// <summary>
        /// The int follows enum order: Hidden is 0 and Revealed is 1.
        /// </summary>
        public int GetState()
        {
            return ((int)State);
        }
        public void SetState(int state)
        {
            // SetState only stores the value; the visuals change after InitState runs.
            State = ((States)state);

        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            Reveal();
        }

        public void Reveal()
        {
            // The guard makes repeated triggers no-ops, so the sound and fade happen once per
            // transition.
            if (State == States.Hidden)
            {
                State = States.Revealed;
                SetVisible(0.75f, 0);
            }
        }
        public void Hide()
        {
            if (State == States.Revealed)
            {
                State = States.Hidden;
                SetVisible(0.75f, 1);
            }
        }

        private void SetVisible(float time = 0.75f, float alpha = 0)
        {
            if (gameObject.GetComponent<TilemapGroup>())
            {
                // An alpha under 0.1 means the cover is being cleared. SetStateRevealed therefore
                // also plays the sound.
                if (alpha < 0.1f)
                {
                    SoundManager.Instance.PlaySound(RevealSfxName, gameObject);
                }

                // The group needs at least two tilemaps. If either object is inactive the fade is
                // skipped, but State has already changed.
                if ((gameObject.activeInHierarchy) && (gameObject.GetComponent<TilemapGroup>().Tilemaps[1].gameObject.activeInHierarchy))
                {
                    StartCoroutine(MMFade.FadeTilemapGroup(gameObject.GetComponent<TilemapGroup>().Tilemaps[1], time, alpha, true));
                }
            }
        }
    }
}
