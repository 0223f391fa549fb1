/*
 * Lays out and runs a circular saw that travels along a two-point BGPathMovement path. In the
 * editor, OnValidate places the path's far point PathDistance tiles away on the chosen axis, then
 * sizes and places the front, back and circular holder sprites and the parent's snap offset to
 * match, mirroring them when IsFlipped. At play, Start reverses the rotor if IsRevertDirection,
 * Update starts the looped rotating sound once, and Reset stops it on enable and disable so the
 * next Update starts it afresh.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class CircularSaw : MonoBehaviour
    {
        [Space(10)]
        [Header("Objects")]
        public GameObject CircularSawRotator;
        public GameObject SparksObject;
        /// <summary>
        /// Mirrors the holders across the path axis and moves the parent's snap offset; on a
        /// vertical saw it also hides the back holder.
        /// </summary>
        public bool IsFlipped = false;
        public GameObject HolderFront;
        public GameObject HolderBack;
        public GameObject HolderCircular;

        [Header("Sounds")]
        public string RotatingSfxName;

        public bool IsHorizontal = true;
        /// <summary>
        /// Reverses the rotor's spin at Start and swaps which path element receives the
        /// PathDistance offset.
        /// </summary>
        public bool IsRevertDirection = false;

        [Space(10)]
        public float PathDistance = 1f;

        private const float _tileWidth = 0.32f;
        private const float _holderOffset = 0.32f;

        /// <summary>
        /// Zero means no loop is playing; Update only starts a sound while it is zero, and Reset
        /// sets it back.
        /// </summary>
        protected uint _loopSfxId = 0;
        protected bool _wasStarted = false;

        protected void Start()
        {
            if (Application.isPlaying)
            {
                _wasStarted = true;
                if (IsRevertDirection)
                {
                    // Negating the RotateObject rotation flips the spin; ChangeDirection does the
                    // same at any time.
                    CircularSawRotator.GetComponent<RotateObject>().Rotation = 
                        CircularSawRotator.GetComponent<RotateObject>().Rotation * (-1);
                }
                Reset();
            }
        }

        public void ChangeDirection()
        {
            CircularSawRotator.GetComponent<RotateObject>().Rotation = 
                CircularSawRotator.GetComponent<RotateObject>().Rotation * (-1);
            if (IsHorizontal) {
                // Sparks are mirrored on the movement axis only, by negating that scale component
                // and setting the others to 1.
                SparksObject.transform.localScale = new Vector3(SparksObject.transform.localScale.x * (-1), 1 ,1);
            } else {
                SparksObject.transform.localScale = new Vector3(1, SparksObject.transform.localScale.y * (-1), 1);
            }
        }

        protected void OnValidate()
        {
            SetSizes();
        }

        private void Update()
        {
            if (!Application.isPlaying) 
            {
                return;
            }
            // Runs each frame but starts the loop only once, because the returned id makes
            // _loopSfxId non-zero; an empty name plays nothing.
            if ( RotatingSfxName != "" && (_loopSfxId == 0) )
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(RotatingSfxName, _loopSfxId, gameObject, false);
            }
        }

        private void SetSizes()
        {
            BGPathMovement _pathMovement = gameObject.GetComponent<BGPathMovement>();
            if (_pathMovement)
            {
                //sometimes length of path can not be changed, so we make 0 length
                _pathMovement.PathElements[0].PathElementPosition.x = 0f;
                _pathMovement.PathElements[1].PathElementPosition.x = 0f;

                //sometimes length of path can not be changed, so we make 0 length
                _pathMovement.PathElements[0].PathElementPosition.y = 0f;
                _pathMovement.PathElements[1].PathElementPosition.y = 0f;

                // Only two path elements are touched, so the path must have at least two; a
                // reverted saw puts the offset point first.
                int firstIndex = 0;
                int secondIndex = 1;
                if (IsRevertDirection)
                {
                    firstIndex = 1;
                    secondIndex = 0;
                }
                if (IsHorizontal)
                {
                    _pathMovement.PathElements[firstIndex].PathElementPosition.x = 0f;
                    // PathDistance counts 0.32-unit tiles: PathDistance 3 puts the far point 0.96
                    // from the start.
                    _pathMovement.PathElements[secondIndex].PathElementPosition.x = PathDistance * _tileWidth;
                } 
                else 
                {
                    _pathMovement.PathElements[firstIndex].PathElementPosition.y = 0f;
                    _pathMovement.PathElements[secondIndex].PathElementPosition.y = PathDistance * _tileWidth;
                }        

                Vector2 _holderFrontSize = HolderFront.GetComponent<SpriteRenderer>().size; 
                Vector2 _holderBackSize = HolderBack.GetComponent<SpriteRenderer>().size; 
                Vector3 _holderFrontPosition = HolderFront.transform.localPosition;
                Vector3 _holderBackPosition = HolderBack.transform.localPosition;
                Vector3 _holderCircularPosition = HolderCircular.transform.localPosition;
                Vector3 _holderFrontScale = HolderFront.transform.localScale;
                if (IsHorizontal) 
                {
                    _holderFrontPosition.y = 0f;
                    _holderBackPosition.y = 0f;
                    _holderCircularPosition.y = 0f;
                    _holderFrontScale.y = 1f;
                    HolderBack.GetComponent<SpriteRenderer>().enabled = true;
                    // Reads SnapParameters from the parent, so the saw must sit under an object
                    // that has one.
                    gameObject.transform.parent.GetComponent<SnapParameters>().Offset.y = 0f;
                    if (IsFlipped)
                    {
                        // Flipped horizontal saws sit a quarter tile (0.08) higher, with the
                        // parent snap offset moved down by the same amount.
                        _holderFrontPosition.y = _tileWidth * 0.25f;
                        _holderBackPosition.y = _tileWidth * 0.25f;
                        _holderCircularPosition.y = _tileWidth * 0.25f;
                        _holderFrontScale.y = -1f;
                        gameObject.transform.parent.GetComponent<SnapParameters>().Offset.y = -_tileWidth * 0.25f;
                    }

                    // For PathDistance 3: front width 0.96 + 0.32 - 0.12 = 1.16 and back width
                    // 1.48; front x 0.58 - 0.08 = 0.50 and back x 0.66.
                    _holderFrontSize.x = (PathDistance * _tileWidth) + _holderOffset - (_tileWidth * 0.375f);
                    _holderBackSize.x = _holderFrontSize.x + (_holderOffset);

                    _holderFrontPosition.x = _holderFrontSize.x * 0.5f - _tileWidth * 0.25f;
                    _holderBackPosition.x = _holderFrontPosition.x + (_tileWidth * 0.5f);
                } 
                else 
                {
                    _holderFrontPosition.x = -_tileWidth * 0.3125f;
                    _holderBackPosition.x = -_tileWidth * 0.25f;
                    _holderCircularPosition.x = -_tileWidth * 0.375f;
                    _holderFrontScale.x = 1f;
                    HolderBack.GetComponent<SpriteRenderer>().enabled = true;
                    gameObject.transform.parent.GetComponent<SnapParameters>().Offset.x = _tileWidth * 0.25f;
                    if (IsFlipped)
                    {
                        HolderBack.GetComponent<SpriteRenderer>().enabled = false;
                        _holderFrontPosition.x = _tileWidth * 0.25f;
                        _holderBackPosition.x = _tileWidth * 0.25f;
                        _holderCircularPosition.x = _tileWidth * 0.3125f;
                        _holderFrontScale.x = -1f;
                        gameObject.transform.parent.GetComponent<SnapParameters>().Offset.x = -_tileWidth * 0.1875f;
                    }
                
                    // Vertical holders share one height; for PathDistance 3 it is 0.96 + 0.32 +
                    // 0.24 = 1.52, centred at y = 0.76 - 0.32 + 0.04 = 0.48.
                    _holderFrontSize.y = (PathDistance * _tileWidth) + _holderOffset + (_tileWidth * 0.75f);
                    _holderBackSize.y = _holderFrontSize.y;

                    _holderFrontPosition.y = _holderFrontSize.y * 0.5f - _holderOffset + (_tileWidth * 0.125f);
                    _holderBackPosition.y = _holderFrontPosition.y;
                }
                HolderFront.GetComponent<SpriteRenderer>().size = _holderFrontSize;
                HolderBack.GetComponent<SpriteRenderer>().size = _holderBackSize;

                HolderFront.transform.localPosition = _holderFrontPosition;
                HolderBack.transform.localPosition = _holderBackPosition;
                HolderCircular.transform.localPosition = _holderCircularPosition;

                HolderFront.transform.localScale = _holderFrontScale;
                // All three holders take the front scale, so a flip mirrors them together.
                HolderBack.transform.localScale = _holderFrontScale;
                HolderCircular.transform.localScale = _holderFrontScale;
            }
        }

        /// <summary>
        /// Called when changing states
        /// </summary>
        public void Reset()
        {
            // Unity also calls a method named Reset in the editor; the play and _wasStarted checks
            // make that call do nothing.
            if (Application.isPlaying && _wasStarted) 
            {
                // Stops the loop and clears the id only when a SoundManager exists; otherwise the
                // id stays unchanged.
                if (PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
                    _loopSfxId = 0;
                }
            }
        }

        protected void OnEnable()
        {
            if (Application.isPlaying && _wasStarted)
            {
                Reset();
            }
        }

        protected void OnDisable()
        {
            if (Application.isPlaying && _wasStarted)
            {
                Reset();
            }
        }
    }
}
