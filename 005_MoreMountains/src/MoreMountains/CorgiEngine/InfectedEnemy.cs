/*
 * Turns an infected enemy back to normal by releasing its shadow. BanishShadow takes the next
 * pooled object for Shadows[0] from CFX_SpawnSystem and places it at the enemy plus
 * SpawnShadowOffset. It resets the shadow's chase, flight and collider settings and activates it,
 * then sets the enemy's visuals to Normal and inactivates its state. Start must have cached the
 * components before BanishShadow is called.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class InfectedEnemy : MonoBehaviour
    {
        /// <summary>
        /// Only the first element is used. Its child 0 must carry AIBrain, CharacterFly,
        /// BoxCollider2D and AIShadowInfectedChaser, and its child 1 is the visual.
        /// </summary>
        public GameObject[] Shadows;
        public Vector3 SpawnShadowOffset;

        [Header("Sounds")]
        public string BanishSfxName;

        protected BGCharacter _bgCharacter;
        protected Animator _animator;
        protected AIBrain _brain;
        protected VisualStateParameters _visualStateParameters;
        protected StateComponent stateComponent;
        
        protected void Start ()
        {
            _bgCharacter = GetComponent<BGCharacter> ();
            _animator = GetComponent<Animator> ();
            _brain = GetComponent<AIBrain> ();
            _visualStateParameters = GetComponent<VisualStateParameters>();
            stateComponent = GetComponent<StateComponent>();
        }
        
        public void BanishShadow()
        {
            // Does nothing unless the enemy has VisualStateParameters marked infected, or if the
            // pool returns no object.
            if (_visualStateParameters && _visualStateParameters.IsInfected)
            {
                GameObject spawn = CFX_SpawnSystem.GetNextObject(Shadows[0], false);

                if (spawn)
                {
                    Vector3 spawnposition = gameObject.transform.position;
                    spawnposition += SpawnShadowOffset;
                    spawn.transform.position = spawnposition;
                    spawn.transform.GetChild(0).GetComponent<AIBrain>().SetPlayerAsTargetOnStart = true;

                    Transform visual = spawn.transform.GetChild(1).transform;
                    Vector3 localScale = visual.localScale;
                    // Sets the visual's x scale to 1, so the spawned shadow is not mirrored.
                    localScale.x = 1f;
                    visual.localScale = localScale;

                    CharacterFly _bgShadowMovement = spawn.transform.GetChild(0).GetComponent<CharacterFly>();
                    // Movement modifiers are set back to 1, the chaser targets the player on
                    // start, and it is flagged as not a cutscene shadow.
                    _bgShadowMovement.HorizontalSpeedModifier = 1f;
                    _bgShadowMovement.VerticalSpeedModifier = 1f;
                    _bgShadowMovement.MovementSpeedMultiplier = 1f;

                    spawn.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;

                    spawn.transform.GetChild(0).GetComponent<AIShadowInfectedChaser>().IsCutSceneBanishShadow = false;
                    
                    ActivateOnDistanceMovingEnemy ae = spawn.GetComponent<ActivateOnDistanceMovingEnemy>();

                    spawn.gameObject.SetActive(true);
                    spawn.GetComponent<Collider2D>().enabled = true;
                    
                    // The enemy is changed only after the shadow is active, so an empty pool
                    // leaves it infected.
                    _visualStateParameters.SetVisualParameters(VisualStateParameters.VisualParametersStates.Normal, true);

                    stateComponent.SetStateInactivated();
                }
            }
        }
    }
}
