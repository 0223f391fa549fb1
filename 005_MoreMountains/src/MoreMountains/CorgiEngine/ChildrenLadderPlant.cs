/*
 * Drives a climbable plant. PlantGrow marks the StateComponent activated, plays the root grow
 * animation and sound, and disables the collider; StartPlantColumnGrow starts each column after a
 * staggered delay, and ChildrenLadderPlantHelper carries growth up segment by segment and grows
 * the ladder branches. Update counts the shared _timer down and, once it expires while activated,
 * calls PlantUngrow; the helper's last ungrow step calls PlantUngrowFinish, which revives health,
 * marks the plant inactivated and re-enables the collider. SetSizes lays out columns and ladder
 * for Width and Height, and Reset restores idle on enable and disable.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class ChildrenLadderPlant : MonoBehaviour
    {
		/// <summary>
		/// Width picks how many PlantColumns children are used, so PlantColumns needs at least that
		/// many children, each with the piece SetSizes moves at child 0.
		/// </summary>
		[Range(1f, 5)]
		public int Width = 1;
		[Range(1f, 5)]
		public int Height = 1;

		/// <summary>
		/// Seconds the plant stays grown; both PlantGrow and PlantLadderBranchesGrow reload the
		/// countdown with it.
		/// </summary>
		public float TimeToStayActive = 1f;

		public GameObject PlantColumns;
		public GameObject BiDirectionalLadder;
		public GameObject ParticleGrow;

		public Animator LadderBranchesLeft;
		public Animator LadderBranchesRight;

		[Space(10)]
		[Header("Sfx")]
		public string GrowSfx;
		public string HideSfx;

		protected BGHealth _health;
		protected float _timer;
		/// <summary>
		/// Set only in Start during play; OnEnable and OnDisable check it so Reset never runs
		/// before the components are cached, including on the first OnEnable, which comes before
		/// Start.
		/// </summary>
		protected bool _wasStarted = false;
		protected StateComponent _stateComponent;
		protected Animator _animator;
		protected bool _isLadderBranchesGrown = false;
		protected Collider2D _collider;

		void Start()
        {
			_stateComponent = GetComponent<StateComponent>();
			_animator = GetComponent<Animator>();
			_health = GetComponent<BGHealth>();
			_collider = GetComponent<Collider2D>();
			if (Application.isPlaying)
			{
				_wasStarted = true;
				Reset();
			}
        }

        protected void OnValidate()
        {
			SetSizes();
		}

		void Update()
		{
            if(!Application.isPlaying)
			{
				return;
			}
			_timer -= Time.deltaTime;

			// Only an activated plant ungrows; Reset leaves the state inactivated, so the zeroed
			// timer going negative does nothing.
			if (_timer < 0f &&
				((_stateComponent.State == StateComponent.States.Activated) ))
			{
				PlantUngrow();
				// The ungrow runs once; PlantGrow or PlantLadderBranchesGrow restart the timer.
				_timer = float.PositiveInfinity;
			}
		}

		private void SetSizes()
        {
			BiDirectionalLadder.GetComponent<BGLadder>().Width = Width;
			BiDirectionalLadder.GetComponent<BGLadder>().Height = Height;
			Vector2 _size = Vector2.zero;
			// Sizes count 0.32-unit tiles: Width 3 and Height 2 make the ladder body 0.96 by 0.64
			// and its top strip 0.32 by 0.64.
			_size.x = Width * 0.32f;
			_size.y = Height * 0.32f;
			Vector2 _topSize = _size;
			_topSize.x = 0.32f;
			BiDirectionalLadder.transform.GetChild(0).GetComponent<SpriteRenderer>().size = _topSize;
			BiDirectionalLadder.transform.GetChild(1).GetComponent<SpriteRenderer>().size = _size;

			Vector3 _ladderPosition = Vector3.zero;
			// Centres the ladder horizontally and raises it one tile above the plant: Width 3 and
			// Height 2 give x = -0.48 and y = 0.96.
			_ladderPosition.x = -Width * 0.32f*0.5f;
			_ladderPosition.y = (Height+1) * 0.32f;
			BiDirectionalLadder.transform.localPosition = _ladderPosition;

			for(int i=0; i < PlantColumns.transform.childCount; i++)
            {
				PlantColumns.transform.GetChild(i).gameObject.SetActive(false);
            }
			Vector3 _localPosition = Vector3.zero;
			float _offset = 0.32f;
            for(int i=0; i< Width; i++)
            {
				GameObject _plantElement = PlantColumns.transform.GetChild(i).gameObject;
				_plantElement.SetActive(true);
				// Spreads columns one tile apart around x = 0; for Width 3 they land at -0.32, 0
				// and 0.32.
				_localPosition.x = -((Width - 1) * _offset) * 0.5f + (i* _offset);
				_plantElement.transform.localPosition = _localPosition;
				Vector3 _plantMaskLocalPosition = _plantElement.transform.GetChild(0).gameObject.transform.localPosition;
				_plantMaskLocalPosition.y = Height * 0.32f - 0.29f;
				_plantElement.transform.GetChild(0).gameObject.transform.localPosition = _plantMaskLocalPosition;
			}
		}

		public void PlantGrow()
		{
			ParticleGrow.SetActive(true);
			_timer = TimeToStayActive;
			_stateComponent.SetState((int)StateComponent.States.Activated);

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Grow");
			_collider.enabled = false;

			PersistentSingleton<SoundManager>.Instance.PlaySound(GrowSfx, gameObject);
		}

		public void PlantLadderBranchesGrow()
		{
			// The flag makes repeated calls harmless while the branches are out;
			// PlantLadderBranchesUnGrow clears it.
			if(_isLadderBranchesGrown==false)
			{
				_isLadderBranchesGrown = true;
				Helpers.ResetParameters(LadderBranchesLeft);
				LadderBranchesLeft.SetTrigger("Grow");
				Helpers.ResetParameters(LadderBranchesRight);
				LadderBranchesRight.SetTrigger("Grow");
				BiDirectionalLadder.GetComponent<BoxCollider2D>().enabled = true;
				_timer = TimeToStayActive;
			}
		}

		public void PlantLadderBranchesUnGrow()
		{
			if(_isLadderBranchesGrown==true)
            {
				_isLadderBranchesGrown = false;
				Helpers.ResetParameters(LadderBranchesLeft);
				LadderBranchesLeft.SetTrigger("UnGrow");
				Helpers.ResetParameters(LadderBranchesRight);
				LadderBranchesRight.SetTrigger("UnGrow");
				BiDirectionalLadder.GetComponent<BoxCollider2D>().enabled = false;

				PersistentSingleton<SoundManager>.Instance.PlaySound(HideSfx, gameObject);
			}
			
		}

		protected void StartPlantColumnGrow()
        {
			for(int i=0; i < Width; i++)
            {
				StartCoroutine("StartGrowDelay", i);
			}
		}

		protected IEnumerator StartGrowDelay(int index)
        {
			// Column 0 starts at once; each later column waits a random 0.05–0.2 s times its
			// index, so column 2 waits 0.1–0.4 s.
			float _delay = Random.Range(0.05f, 0.2f) * index;
			yield return new WaitForSeconds(_delay);

			GameObject _plantElement = PlantColumns.transform.GetChild(index).gameObject;

			// Starts the first stem segment (child 1) and the last child together;
			// ChildrenLadderPlantHelper's finish handlers carry growth on to the following
			// children.
			Helpers.ResetParameters(_plantElement.transform.GetChild(1).GetComponent<Animator>());
			_plantElement.transform.GetChild(1).GetComponent<Animator>().SetTrigger("Grow");

			Helpers.ResetParameters(_plantElement.transform.GetChild(_plantElement.transform.childCount-1).GetComponent<Animator>());
			_plantElement.transform.GetChild(_plantElement.transform.childCount - 1).GetComponent<Animator>().SetTrigger("Grow");
		}

        public void PlantUngrow()
		{
			PlantLadderBranchesUnGrow();
			for (int i = 0; i < Width; i++)
			{
				StartCoroutine("StartUnGrowDelay", i);
			}
		}

		protected IEnumerator StartUnGrowDelay(int index)
		{
			float _delay = Random.Range(0.05f, 0.2f) * index;
			yield return new WaitForSeconds(_delay);

			GameObject _plantElement = PlantColumns.transform.GetChild(index).gameObject;
			Helpers.ResetParameters(_plantElement.transform.GetChild(0).GetComponent<Animator>());
			_plantElement.transform.GetChild(0).GetComponent<Animator>().SetTrigger("UnGrowTop");
		}

		public void PlantUngrowFinish()
		{
			if (_health)
			{
				_health.Revive();
			}
			_stateComponent.SetState((int)StateComponent.States.Inactivated);

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("UnGrow");
			// Invoke by name re-enables the collider half a second after the root ungrow animation
			// is triggered.
			Invoke("EnableCollider", 0.5f);
		}

		protected void EnableCollider()
        {
			if(_collider)
            {
				if(_collider.enabled==false)
                {
					_collider.enabled = true;
				}
            }
        }

		protected void PlantIdle()
        {
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Idle");
		}

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is reset; the
        /// _wasStarted check keeps that call from touching uncached components.
        /// </summary>
        protected void Reset()
		{
			if (_wasStarted)
			{
				BiDirectionalLadder.GetComponent<BoxCollider2D>().enabled = false;
				_timer = 0;
				if (_health)
				{
					_health.Revive();
				}
				_stateComponent.SetState((int)StateComponent.States.Inactivated);

				_isLadderBranchesGrown = false;
				EnableCollider();
				PlantIdle();

				for (int i = 0; i < Width; i++)
				{
					GameObject _plantElement = PlantColumns.transform.GetChild(i).gameObject;
					for(int j = 0; j < _plantElement.transform.childCount; j++)
                    {
						Helpers.ResetParameters(_plantElement.transform.GetChild(j).GetComponent<Animator>());
						_plantElement.transform.GetChild(j).GetComponent<Animator>().SetTrigger("Empty");
                    }
					Helpers.ResetParameters(_plantElement.transform.GetChild(_plantElement.transform.childCount - 1).GetComponent<Animator>());
					_plantElement.transform.GetChild(_plantElement.transform.childCount - 1).GetComponent<Animator>().SetTrigger("Empty");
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
