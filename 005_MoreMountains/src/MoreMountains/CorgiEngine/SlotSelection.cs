/*
 * Radial weapon selector: slot icons sit on a circle of Radius, and the selected slot is turned to
 * the top, where SelectedItemBackground sits. A first Show fades the canvas group in and places
 * the slots. Each later Show, while the wheel is fully shown and not turning, moves to the next
 * filled slot, equips that weapon and starts a turn that Update steps once per frame through
 * DrawSlots. Once the wheel is not turning, Update fades it out after 1.1 seconds without a Show.
 * Slot counts and the step angle are re-read from the weapon inventory before use, and
 * weapon-inventory events set slot icons and the selected index.
 */
using DG.Tweening;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
    public class SlotSelection : MonoBehaviour, MMEventListener<MMInventoryEvent>
    {
        /// <summary>
        /// Radians taken off Angle each frame while turning; a 1.571 step over 4 slots takes 17
        /// frames, as the snap comes only once Angle is more than one step past the target.
        /// </summary>
        const float _RotationSpeed = 0.1f;

        /// <summary>
        /// Seconds after the last Show before Update starts hiding; _fadeTime is the length of each
        /// fade in or out.
        /// </summary>
        const float _hideAfterTime = 1.1f;
        const float _fadeTime = 0.25f;

        public GameObject[] ItemSlots;
        public GameObject SelectedItemBackground;
        public float Radius = 30;

        CanvasGroup _canvasGroup;
        float _lastTimeButtonWasPressed;
        bool _isShown = false;
        bool _isHiding = false;
        bool _isRotating = false;
        /// <summary>
        /// Current wheel rotation in radians; slot i is drawn at Angle + i * _addRotation, measured
        /// clockwise from the top.
        /// </summary>
        float Angle;
        float _destAngle;
        /// <summary>
        /// Index into WeaponInventory.Content of the selected weapon.
        /// </summary>
        int _selectedSlotIndex;

        int _slotsFilled;
        int _inventorySlotsCount;
        float _addRotation;
        BGCharacterInventory _inventory;

        Coroutine _showCoroutine;
        Coroutine _hideCoroutine;

        protected void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
            // Sin(0), Cos(0) is (0, 1), so the background sits Radius straight above the centre,
            // the spot the selected slot turns to.
            SelectedItemBackground.transform.localPosition = new Vector2(Mathf.Sin(0f), Mathf.Cos(0)) * Radius;
        }

        void SyncWithInventory()
        {
            _inventory = BGLevelManager.Instance.GetInventory();

            if (_inventory != null && _inventory.WeaponInventory != null)
            {
                _inventorySlotsCount = _inventory.WeaponInventory.Content.Length;
                _slotsFilled = _inventory.WeaponInventory.NumberOfFilledSlots;
                // Step between neighbouring slots: 4 slots give 2π/4 ≈ 1.571. Slots are spread
                // over all Content entries, filled or not, while turning only cycles through the
                // first _slotsFilled.
                _addRotation = Mathf.PI * 2f / _inventorySlotsCount;
            }
        }

        void Update()
        {
            // Nothing is drawn or hidden until the level manager reports the level as started.
            if (BGLevelManager.Instance.IsLevelStarted == false) return;
            
            if (_isRotating && _isShown && _isHiding == false)
            {
                DrawSlots(true);
            }
            else
            {
                if (_isShown && _isHiding == false)
                {
                    // Show refreshes _lastTimeButtonWasPressed on each call, so repeated presses
                    // keep the wheel up.
                    if (Time.time - _lastTimeButtonWasPressed > _hideAfterTime)
                        Hide();
                }
            }
        }

        public void Show()
        {
            _lastTimeButtonWasPressed = Time.time;

            // A first press or a press during fade-out stops any hide fade and fades in. _isShown
            // turns true only after _fadeTime, so presses during the fade-in come here again
            // instead of turning the wheel.
            if (_isHiding || _isShown == false)
            {
                if (_hideCoroutine != null) StopCoroutine(_hideCoroutine);

                _isHiding = false;
                _showCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(_canvasGroup, _fadeTime, 1f));
                Invoke(nameof(SetShownParameters), _fadeTime);
                // Places the selected slot at the top without animation: index 2 of 4 slots gives
                // Angle = -3.142.
                Angle = (_selectedSlotIndex) * -_addRotation;
                DrawSlots(false);
            }
            else
            {
                if (_isShown && _isRotating == false && _isHiding == false)
                {
                    // With one filled slot or none there is nothing to turn to; the press only
                    // keeps the wheel visible.
                    if (_slotsFilled > 1)
                        Rotate();
                }
            }
        }

        public void Hide()
        {
            if (_showCoroutine != null) StopCoroutine(_showCoroutine);

            _isHiding = true;
            _hideCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(_canvasGroup, _fadeTime, 0f));
            Invoke(nameof(SetHiddenParameters), _fadeTime);
        }

        void SetHiddenParameters()
        {
            _isShown = false;
            _isHiding = false;
        }

        void SetShownParameters()
        {
            _isShown = true;
        }
        
        void Rotate()
        {
            // A running fade-out is stopped and the wheel fades back to full opacity while it
            // turns.
            if (_hideCoroutine != null) StopCoroutine(_hideCoroutine);
            _showCoroutine = StartCoroutine(MMFade.FadeCanvasGroup(_canvasGroup, _fadeTime, 1f));

            // Refreshes _addRotation and _slotsFilled before the angles below use them.
            SyncWithInventory();
            
            _isRotating = true;
            Angle = (_selectedSlotIndex) * -_addRotation;

            // With 4 slots, 3 filled and index 1: Angle = -1.571, index becomes 2, target -3.142.
            // From index 2 the index wraps to 0 and the target becomes -4 × 1.571 = -6.283, a full
            // turn, so the wheel keeps turning the same way past the empty slot to the first one.
            _selectedSlotIndex++;
            _destAngle = _selectedSlotIndex * -_addRotation;

            if (_selectedSlotIndex >= _slotsFilled)
            {
                _selectedSlotIndex = 0;
                _destAngle = -_inventorySlotsCount * _addRotation;
            }

            // Equips the weapon now at the top, looked up by its ItemID in the inventory's
            // Content.
            _inventory.EquipWeapon(_inventory.WeaponInventory.Content[_selectedSlotIndex].ItemID);
        }

        void DrawSlots(bool doRotate = true)
        {
            SyncWithInventory();
            
            if (doRotate)
            {
                Angle -= _RotationSpeed;

                // Angle falls each frame; once it is more than one step past _destAngle it snaps
                // onto the target and the turn ends.
                if (_destAngle > (Angle + _RotationSpeed))
                {
                    Angle = _destAngle;
                    _isRotating = false;

                    // An index past the last filled slot goes back to 0, and so does Angle.
                    if (_selectedSlotIndex > _slotsFilled - 1)
                    {
                        _selectedSlotIndex = 0;
                        Angle = 0;
                    }
                }
            }

            // An ItemSlots entry is needed for every Content entry of the weapon inventory.
            for (int i = 0; i < _inventorySlotsCount; i++)
            {
                ItemSlots[i].transform.localPosition = new Vector2((Mathf.Sin((Angle + (i * _addRotation)))),
                    (Mathf.Cos((Angle + (i * _addRotation))))) * Radius;
            }
        }

        public virtual void OnMMEvent(MMInventoryEvent inventoryEvent)
        {
            // Only events for the inventory named "WeaponInventory" affect the wheel.
            if (inventoryEvent.TargetInventoryName != "WeaponInventory") return;
            switch (inventoryEvent.InventoryEventType)
            {
                case MMInventoryEventType.EquipRequest:
                    SyncWithInventory();
                    // An equip request sets the selection straight to the event's index and shows
                    // its icon in that slot; the angle follows at the next Show or Rotate.
                    _selectedSlotIndex = inventoryEvent.Index;
                    ItemSlots[_selectedSlotIndex].GetComponent<Image>().sprite = inventoryEvent.EventItem.Icon;
                    SyncWithInventory();
                    break;
                case MMInventoryEventType.PickWeapon:
                    SyncWithInventory();
                    // A picked weapon only sets the icon of the slot at the event's index; the
                    // selection is kept.
                    ItemSlots[inventoryEvent.Index].GetComponent<Image>().sprite = inventoryEvent.EventItem.Icon;
                    SyncWithInventory();
                    break;
            }
        }

        protected void OnEnable()
        {
            // Listening is paired with OnDisable, so a disabled wheel ignores inventory events.
            this.MMEventStartListening<MMInventoryEvent>();
        }
        
        protected void OnDisable()
        {
            this.MMEventStopListening<MMInventoryEvent>();
        }
    }
}
