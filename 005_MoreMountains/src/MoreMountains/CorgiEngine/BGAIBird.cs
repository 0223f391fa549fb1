/*
 * Drives a bird character through three modes, each entered by a public method: idle on the
 * ground, a jump, and flight along a spline. Start caches the sibling components and the
 * controller's platform mask. SetFly zeroes that mask and turns gravity off, and SetFlyStop
 * restores both. Each mode first clears all three animator bools and then raises its own. A looped
 * movement sound plays from SetFly until SetIdle or Reset, and SetNextEndPoint rewires the spline
 * from the bird's position to a randomly chosen point.
 */
using MoreMountains.Tools;
using UnityEngine;
using Pixelplacement;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this behaviour to a character with a CharacterFly ability: it switches it between idle, jumping and flying away along a spline towards a random end point
	/// </summary>
	public class BGAIBird : MonoBehaviour
	{
		[Header("Sounds")]
		public string MovingSfxName="";
		
		/// <summary>
		/// Candidate destinations for SetNextEndPoint; the array must not be empty, since that
		/// method always reads an element from it.
		/// </summary>
		public GameObject[] StartPoints;
        [Header("References")]
        public Spline FlyAwaySplinePath;

        /// <summary>
        /// Number of SetFlip calls since the last SetFly or Reset; both set it back to zero.
        /// </summary>
        [ReadOnly]
        public int FlipCounter;

        #region PUBLIC_METHODS
        /// <summary>
        /// On Start, we grab our components, store the platform mask and reset the AI
        /// </summary>
        protected void Start()
		{
			_animator = GetComponent<Animator>();
			_character=GetComponent<BGCharacter>();		
			_characterJump=GetComponent<BGCharacterJump>();				
			_controller=GetComponent<BGCorgiController>();		
			// Kept so SetFlyStop can restore the platform collisions that SetFly switches off by
			// setting the mask to 0.
			_platformMask=_controller.PlatformMask;
			_fly=GetComponent<CharacterFly>();		
			_brain=GetComponent<AIBrain>();		
			// Set before Reset is called, because Reset and SetIdle return early until Start has
			// run.
			_wasStarted=true;							
			Reset();
		}

		/// <summary>
		/// Resets the AI, reinitializing facing direction and behaviour
		/// </summary>
		public void Reset()
		{
			// Reset can be reached through OnDisable or an outside call before Start has cached
			// the components; in that case it does nothing.
			if(_wasStarted)
			{
				if(_character != null)	
				{
					_character.Face(_character.InitialFacingDirection);	
				}

				SetIdle();
    
                if(SoundManager.Instance!=null)
                {
                    // The id comes from PlayLoopedSound in SetFly; setting it back to 0 after
                    // stopping means the next SetFly starts a fresh loop.
                    SoundManager.Instance.StopLoopedSound(_loopSfxId);
                    _loopSfxId=0;
                }

                FlipCounter=0;

                FlyAwaySplinePath.ResetFollower(0);

            }
		}

        public void SetIdle()
        {
            if(! _wasStarted)
            {
                return;
            }

            // Stops any flight and zeroes both move inputs, so no leftover input carries into the
            // idle state.
            if(_fly!=null)
            {
                _fly.StopFlight();   
                _fly.AlwaysFlying=false;
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            
            // Also restores gravity and the stored platform mask and deactivates the spline path.
            SetFlyStop();
            
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);

            InitializeAnimatorParameters();

            MMAnimator.UpdateAnimatorBool(_animator, "Idle", true);
            
            if(SoundManager.Instance!=null)
            {
                SoundManager.Instance.StopLoopedSound(_loopSfxId);
                _loopSfxId=0;
            }
        }

        /// <summary>
        /// Unlike SetIdle, this has no Start guard and relies on the components Start cached.
        /// </summary>
        public void SetJump()
        {
            if(_fly!=null)
            {
                _fly.StopFlight();   
                _fly.AlwaysFlying=false;
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            
            SetFlyStop();
            
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Null);

            InitializeAnimatorParameters();

            MMAnimator.UpdateAnimatorBool(_animator, "Jump", true);
         
            _characterJump.JumpStart();
        }

        /// <summary>
        /// While flying no layer counts as a platform for the controller and gravity is off, until
        /// SetFlyStop restores both.
        /// </summary>
        public void SetFly()
        {
            _controller.GravityActive(false);
            _controller.PlatformMask=0;
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Flying);
            _fly.AlwaysFlying=true;

            InitializeAnimatorParameters();

            MMAnimator.UpdateAnimatorBool(_animator, "Flying", true);

            // The loop starts only when a sound name is set; the returned id is stored so Reset
            // and SetIdle can stop it.
            if((MovingSfxName!="")&&(SoundManager.Instance!=null))
            {
                _loopSfxId=SoundManager.Instance.PlayLoopedSound(MovingSfxName, _loopSfxId, this.gameObject);
            }

            FlipCounter=0;
            FlyAwaySplinePath.SetActive(true);
        }

        /// <summary>
        /// Reverses the controller changes made by SetFly and deactivates the spline, leaving the
        /// character idle.
        /// </summary>
        public void SetFlyStop()
        {
            if(_controller!=null)
            {
                _controller.GravityActive(true);
                _controller.PlatformMask=_platformMask;
            }
 
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);

            InitializeAnimatorParameters();

            MMAnimator.UpdateAnimatorBool(_animator, "Idle", true);

            FlyAwaySplinePath.SetActive(false);
        }

        public void SetFlip()
        {
            _character.Flip();                
            FlipCounter++;
        }

        /// <summary>
        /// Avoids repeating the previous point when it can: a roll equal to the last index is moved
        /// up one and wrapped. For example, with 3 points and a previous index of 2, a roll of 2
        /// becomes 3 and wraps to 0; with a single point the result is always 0.
        /// </summary>
        public void SetNextEndPoint()
        {
            int position = Random.Range(0, StartPoints.Length);
            if (position == _selectedStartPoint)
            {
                position++;
            }

             _selectedStartPoint =position;


            if (_selectedStartPoint >= StartPoints.Length)
            {
                _selectedStartPoint = 0;
            }

            // The spline's first child is moved to the bird and its second child to the chosen
            // point, so the path starts where the bird stands; the follower is then reset to the
            // start of the new path.
            FlyAwaySplinePath.transform.GetChild(0).gameObject.transform.position = this.gameObject.transform.position;
            FlyAwaySplinePath.transform.GetChild(1).gameObject.transform.position = StartPoints[_selectedStartPoint].transform.position;

            FlyAwaySplinePath.ResetFollower(0);
        }
        #endregion PUBLIC_METHODS
        
        #region PRIVATE_METHODS
        /// <summary>
        /// Initializes our animator's parameters so that none of them is true
        /// </summary>
        protected void InitializeAnimatorParameters()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Idle", false);					
			MMAnimator.UpdateAnimatorBool(_animator, "Flying", false);					
 			MMAnimator.UpdateAnimatorBool(_animator, "Jump", false);						
		}

        /// <summary>
        /// Resets this AI and its brain when it's disabled
        /// </summary>
        protected void OnDisable()
        {
			// Stops flight before Reset and sends the brain to its "IdleRandom" state, so the
			// brain matches the idle state Reset sets.
			if(_wasStarted)
			{
	            if(_fly!=null)
		        {
		            _fly.StopFlight();    
		        }
		        
		        Reset();
	            _brain.TransitionToState("IdleRandom");
	        }
        }
                #endregion PRIVATE_METHODS
        
        //flow variables
        protected float _time;
		
		protected BGCharacter _character;
		private Animator _animator;
		protected CharacterFly _fly;
		protected BGCharacterJump _characterJump;	
		protected BGCorgiController _controller;						
		/// <summary>
		/// Id of the looped movement sound; it is 0 before the first loop and after each stop.
		/// </summary>
		protected uint _loopSfxId;		
		protected bool _wasStarted;	
		/// <summary>
		/// Index into StartPoints last chosen by SetNextEndPoint; it starts at 0.
		/// </summary>
		protected int _selectedStartPoint;
        protected AIBrain _brain;

        protected LayerMask _platformMask;	
	}
}
