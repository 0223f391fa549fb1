/*
 * Stretches the chain sprite each frame so that it reaches ObjectOnChain below it. When a
 * LadderCollider is set, its box collider is resized to the same height and anchored under the
 * pivot, and a player who is climbing is moved by the change in height so they stay on the chain.
 * The player is looked up from the LevelManager until one is found.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Object on chain. When define ladder field - work as ladder
    /// </summary>

    public class FallingChainObject : MonoBehaviour
    {
        public GameObject ObjectOnChain;
        public float ObjectOnChainVerticalOffset = 0.68f;
        public float MinDistanceFromTop = 0.1f;
        public BoxCollider2D LadderCollider;

        public bool UpdatePlayerPosOnChain;

        protected BoxCollider2D _boxCollider2D;

        protected Ladder _ladder;
        protected BGCharacter _player;

        private SpriteRenderer _spriteRenderer;
        private Vector2 _spriteSize;

        private void Start()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteSize = _spriteRenderer.size;

            if (LadderCollider != null)
            {
                _boxCollider2D = LadderCollider.GetComponent<BoxCollider2D>();
                _ladder = LadderCollider.gameObject.GetComponent<Ladder>();
            }
        }

        private void Update()
        {
            // Height is the hanging object's depth minus the offset, e.g. localY -3 with 0.68
            // gives 2.32; the object must sit below the pivot for a positive height.
            _spriteSize.y = -ObjectOnChain.transform.localPosition.y - ObjectOnChainVerticalOffset;
            _spriteRenderer.size = _spriteSize;

            if (_player == null && LevelManager.Instance.Players[0] != null)
            {
                _player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
            }

            if (_boxCollider2D)
            {
                // Keeps the previous collider height so the change can be passed to the ladder
                // below.
                var temp = _boxCollider2D.size.y;
                _boxCollider2D.size = _spriteSize + new Vector2(0, -MinDistanceFromTop);
                // Shifts the box down by half its sprite height plus the top gap, e.g. height 2.32
                // and gap 0.1 give size.y 2.22 and offset.y -1.26.
                _boxCollider2D.offset = new Vector2(0, -MinDistanceFromTop - (_spriteSize.y / 2));
                if (UpdatePlayerPosOnChain && _ladder != null && _player != null &&
                    _player.MovementState.CurrentState == CharacterStates.MovementStates.LadderClimbing)
                {
                    // Passes old height minus new height, e.g. 2.22 to 2.0 gives 0.22, and a
                    // growing chain gives a negative value.
                    _ladder.UpdatePlayerOnLadder(temp - _boxCollider2D.size.y);
                }
            }
        }
    }
}
