/*
 * Sizes an ice block of one or two cells per side, setting its collider and its front and
 * perspective sprites from Width, Height and DefaultState; OnValidate applies this in the editor
 * too. In play mode the block is static. Health is 2, or 1 when the block starts Damaged, and each
 * of Start, enable and disable reapplies DefaultState to show or hide the block. DamageIceBlock
 * shows the damaged sprites while health remains above zero.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class BreakableIceBlock : MonoBehaviour
	{
		/// <summary>
		/// Only 1 and 2 are meaningful. GetSpriteIndex maps any other combination to index 0.
		/// </summary>
		[Range(1f, 2f)]
		public int Width = 1;
		[Range(1f, 2f)]
		public int Height = 1;
		public bool IsSlippery;
		public Sprite[] PristineSprites;
		public Sprite[] DamagedSprites;
		public Sprite[] PristinePerspectiveSprites;
		public Sprite[] DamagedPerspectiveSprites;
		public SpriteRenderer Graphics;
		public SpriteRenderer GraphicsPerspective;

		public enum BlockStates
		{
			Pristine,
			Damaged,
			Ruined
		}

		[Space(10)]
		[Header("Behaviour")]
		public BlockStates DefaultState; 
		public MMStateMachine<BlockStates> BlockState;

		[Space(10)]
		[Header("References")]
		public GameObject BlockGraphics;
		public GameObject OneWayCollider;
		public float[] ColliderOffset;
		public float[] OneWayColliderSize;


		[Space(10)]
		[Header("Particles")]
		public GameObject DamagePfx;
		public GameObject DestroyPfx;

		[Space(10)]
		[Header("Sounds")]
		public string DamageSfxName;
		public string DestroySfxName;
		
		[Space(10)]
		[Header("Numbers :)")]
		public float _colliderHorizontalAddition = 0.01f;
		public float _colliderVerticalAddition = 0.01f;
		public float _colliderPerspectiveAddition = 0.16f;
		[ReadOnly]
		public string CurrentState;

		#region VARIABLES
		protected float _timer;
		protected bool _wasStarted;
		protected bool _wasChanged;
		protected BoxCollider2D _boxCollider2D;
		protected Vector3 _positionOriginal;
		protected SurfaceModifier _surfaceModifier;
		protected BGHealth _health;
		protected Rigidbody2D _rigidBody;
		#endregion

		#region BEHAVIOUR

		protected void Awake()
		{
			_boxCollider2D = GetComponent<BoxCollider2D>();
			_surfaceModifier = GetComponent<SurfaceModifier>();
			_rigidBody = GetComponent<Rigidbody2D>();
			_health = GetComponent<BGHealth>();
			
			BlockState = new MMStateMachine<BlockStates>(gameObject, false);

			// In play mode only, the body is made static and health is set to 2. A block whose
			// DefaultState is Damaged gets 1 instead.
			if (Application.isPlaying)
			{
				_rigidBody.bodyType = RigidbodyType2D.Static;
				_wasStarted = false;
				_health.InitialHealth = 2;
				_health.MaximumHealth = 2;
				if (DefaultState == BlockStates.Damaged)
				{
					_health.InitialHealth = 1;
					_health.MaximumHealth = 1;
				}
			}
		}

		protected void Start()
		{
			if (Application.isPlaying)
			{
				_surfaceModifier.MakeActive(IsSlippery);
				OneWayCollider.GetComponent<SurfaceModifier>().MakeActive(IsSlippery);
				// The state machine is created again here, then Reset applies DefaultState.
				BlockState = new MMStateMachine<BlockStates>(gameObject, false);
				_wasStarted = true;
				Reset();
			}
		}
		#endregion

		#region INTERACTION

		/// <summary>
		/// The destroy particles play at half the collider's width, on every call. Health above
		/// zero swaps in the damaged sprites for this block's size; otherwise only the destroy
		/// sound plays.
		/// </summary>
		public void DamageIceBlock()
		{
			Helpers.PlayParticleLevel(DestroyPfx, this.gameObject, false, false,
				new Vector3(_boxCollider2D.size.x * 0.5f, 0f));

			if (_health && _health.CurrentHealth > 0)
			{
				PlayDamageSfx();
				var newSprite = DamagedSprites[GetSpriteIndex()];
				var newSpritePerspective = DamagedPerspectiveSprites[GetSpriteIndex()];
				Graphics.sprite = newSprite;
				GraphicsPerspective.sprite = newSpritePerspective;
			}
			else
			{
				PlayDestroySfx();
			}
		}
		#endregion

		#region SIZES_BEHAVIOUR

		protected void OnValidate()
		{
			SetSizes();
		}

		/// <summary>
		/// 1×1 maps to 0, 2×1 to 1, 1×2 to 2 and 2×2 to 3. So every sprite array needs four entries
		/// in that order.
		/// </summary>
		protected int GetSpriteIndex()
		{
			int index = 0;
			if (Width == 2 && Height == 1)
			{
				index = 1;
			}
			else if (Width == 1 && Height == 2)
			{
				index = 2;
			}
			else if (Width == 2 && Height == 2)
			{
				index = 3;
			}

			return index;
		}

		protected void SetSizes()
		{
			// The collider is fetched here because OnValidate can run before Awake.
			_boxCollider2D = GetComponent<BoxCollider2D>();
			if (_boxCollider2D)
			{
				// For Width 2 and Height 1 with the default additions, the size is 0.64 - 0.01 +
				// 0.16 = 0.79 by 0.32 - 0.01 = 0.31. The offset is then (0.395, -0.155), so the
				// box hangs right and down from the pivot.
				_boxCollider2D.size = new Vector2(Width * 0.32f - _colliderHorizontalAddition + _colliderPerspectiveAddition,
					Height * 0.32f - _colliderVerticalAddition);
				_boxCollider2D.offset = new Vector2(_boxCollider2D.size.x * 0.5f,
					-_boxCollider2D.size.y * 0.5f);
				
				var newSprite = PristineSprites[GetSpriteIndex()];
				var newSpritePerspective = PristinePerspectiveSprites[GetSpriteIndex()];

				if (DefaultState == BlockStates.Damaged)
				{
					newSprite = DamagedSprites[GetSpriteIndex()];
					newSpritePerspective = DamagedPerspectiveSprites[GetSpriteIndex()];
				}

				Graphics.sprite = newSprite;
				// The perspective sprite sits at the front face's right edge, for example at x
				// 0.64 for a two-wide block.
				GraphicsPerspective.transform.localPosition = new Vector2(Width * 0.32f, 0);
				GraphicsPerspective.sprite = newSpritePerspective;
			}
		}

		public void EnableCollidersCheck()
		{
			_boxCollider2D.enabled = true;
		}

		public void DisableColliders()
		{
			_boxCollider2D.enabled = false;
			OneWayCollider.SetActive(false);
		}
		#endregion

		#region RESET

		/// <summary>
		/// Pristine and Damaged both show the graphics and enable the box collider. Ruined hides
		/// the graphics and disables both colliders.
		/// </summary>
		protected void Reset()
		{
			BlockState.ChangeState(DefaultState);
			if (BlockState.CurrentState == BlockStates.Pristine || BlockState.CurrentState == BlockStates.Damaged)
			{
				BlockGraphics.SetActive(true);
				EnableCollidersCheck();
			}
			else if (BlockState.CurrentState == BlockStates.Ruined)
			{
				BlockGraphics.SetActive(false);
				DisableColliders();
			}
		}

		/// <summary>
		/// OnEnable and OnDisable both reapply the default state, but only after Start has run.
		/// </summary>
		protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}

		protected void OnEnable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
		#endregion

		#region Sounds
		protected void PlayDamageSfx()
		{
			SoundManager.Instance.PlaySound(DamageSfxName, this.gameObject);
		}

		protected void PlayDestroySfx()
		{
			SoundManager.Instance.PlaySound(DestroySfxName, this.gameObject);
		}
		#endregion
	}
}
