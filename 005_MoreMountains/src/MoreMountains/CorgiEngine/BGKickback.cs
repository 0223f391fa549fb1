/*
 * Applies knockback to a character controller. DoKickback checks the target first. For the first
 * player only, and only when asked, it also ends any roll, dash, ladder or rope state before
 * handing off to the private Kickback. Kickback looks up a preset force through
 * GetKickbackParameters. It points the horizontal part of that force away from the way the
 * character faces, unless a direction is given, and sets it on the controller. It then plays the
 * optional particle effect and sound, and it can paralyze the character. Nothing is stored between
 * calls.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public static class BGKickback
    {
        /// <summary>
        /// Does nothing when controller is null or its GameObject has no BGCharacter.
        /// checkMovementState only matters for the character that is Players[0] in the
        /// LevelManager; other characters are pushed without any ability being ended.
        /// </summary>
        public static void DoKickback(
            BGCorgiController controller,
            KickbackStyles kickbackStyle,
            bool checkMovementState,
            GameObject kickbackEffect = null,
            string kickbackSfxName = "yui_stun_enemy",
            Vector2 direction = default,
            bool makeParalyzed = false,
            float paralyzeTime = 0f)
        {

            // characterStatus is set only once a BGCharacter is found, so it gates the call to
            // Kickback below.
            bool characterStatus = false;

            if (controller != null)
            {
                BGCharacter controllerBGCharacter = controller.gameObject.GetComponentNoAlloc<BGCharacter>();
                if (controllerBGCharacter != null)
                {
                    characterStatus = true;
                    // The four state branches below are exclusive, so at most one ability is ended
                    // per call.
                    if ((controllerBGCharacter == LevelManager.Instance.Players[0]) && checkMovementState)
                    {
                        if (controllerBGCharacter.MovementState.CurrentState == CharacterStates.MovementStates.Rolling)
                        {
                            BGCharacterRoll rollAbility = controller.gameObject.GetComponentNoAlloc<BGCharacterRoll>();
                            rollAbility.StopAbility();
                        }
                        else if (controllerBGCharacter.MovementState.CurrentState == CharacterStates.MovementStates.Dashing)
                        {
                            BGCharacterDash dashAbility = controller.gameObject.GetComponentNoAlloc<BGCharacterDash>();
                            dashAbility.StopAbility();
                        }
                        else if (controllerBGCharacter.MovementState.CurrentState == CharacterStates.MovementStates.LadderClimbing)
                        {
                            BGCharacterLadder ladderAbility = controller.gameObject.GetComponentNoAlloc<BGCharacterLadder>();
                            // Ladder and rope states are left through their own exit methods
                            // instead of StopAbility.
                            ladderAbility.GetOffTheLadder();
                        }
                        else if (controllerBGCharacter.MovementState.CurrentState == CharacterStates.MovementStates.RopeClimbing)
                        {
                            BGCharacterRope ropeAbility = controller.gameObject.GetComponentNoAlloc<BGCharacterRope>();
                            ropeAbility.GetOffTheRope();
                        }
                    }
                }

                if (characterStatus)
                {
                    // Any ability is ended before the force is applied, so Kickback sees the
                    // character already out of that state.
                    Kickback(controller, kickbackStyle, controllerBGCharacter, kickbackEffect, kickbackSfxName, direction, makeParalyzed, paralyzeTime);
                }
            }
        }

        /// <summary>
        /// Maps a style to its static preset in KickbackParameters. Any style without a case,
        /// NoKickback included, falls to the default and gets KickbackParameters.NoKickback.
        /// </summary>
        public static KickbackParameters GetKickbackParameters(KickbackStyles kickbackStyle)
        {
            switch (kickbackStyle)
            {
                case KickbackStyles.DefaultKickback:
                    return KickbackParameters.DefaultKickback;
                case KickbackStyles.RollKickback:
                    return KickbackParameters.RollKickback;
                case KickbackStyles.StompKickback:
                    return KickbackParameters.StompKickback;
                case KickbackStyles.StompHighKickback:
                    return KickbackParameters.StompHighKickback;
                case KickbackStyles.UpOnlyKickback:
                    return KickbackParameters.UpOnlyKickback;
                case KickbackStyles.IceBlockUpKickback:
                    return KickbackParameters.IceBlockUpKickback;
                case KickbackStyles.PlatformHitKickback:
                    return KickbackParameters.PlatformHitKickback;
                case KickbackStyles.ButtonMegastompKickback:
                    return KickbackParameters.ButtonMegastompKickback;
                case KickbackStyles.SmallKickback:
                    return KickbackParameters.SmallKickback;
                case KickbackStyles.EnemyMegaStompKickback:
                    return KickbackParameters.EnemyMegaStompKickback;
                case KickbackStyles.SideOnlyKickback:
                    return KickbackParameters.SideOnlyKickback;
                case KickbackStyles.DashKickback:
                    return KickbackParameters.DashKickback;
                case KickbackStyles.StompSmallKickback:
                    return KickbackParameters.StompSmallKickback;
                case KickbackStyles.SmallUpOnlyKickback:
                    return KickbackParameters.SmallUpOnlyKickback;
                default:
                    return KickbackParameters.NoKickback;
            }
        }

        /// <summary>
        /// Computes a force to both send Corgi up in the air and away from the killer
        /// this thingy is used to emulate a mario-like behaviour
        /// you can tweak these force settings directly in the inspector
        /// </summary>
        static void Kickback(
            BGCorgiController controller,
            KickbackStyles kickbackStyle,
            BGCharacter character,
            GameObject kickbackEffect,
            string sfxName,
            Vector2 direction,
            bool makeParalyzed,
            float paralyzeTime
        )
        {
            // The NoKickback style stops here, so no force, effect, sound or paralysis happens for
            // it.
            if (kickbackStyle == KickbackStyles.NoKickback ||
                character == null ||
                controller == null)
            {
                return;
            }

            Vector2 styleDirection;
            // By default the push goes against the facing direction, so a character facing right
            // is pushed left.
            if (character.IsFacingRight)
            {
                styleDirection = Vector2.left;
            }
            else
            {
                styleDirection = Vector2.right;
            }
            // if there's a direction defined, I force my kick direction to that
            if (direction != Vector2.zero)
            {
                // Any non-zero direction replaces the facing-based one; Vector2.zero, the default
                // argument, keeps it.
                styleDirection = direction;
            }

            KickbackParameters kb = GetKickbackParameters(kickbackStyle);
            // Only the x of the direction scales the preset, while y always comes straight from
            // the preset. With a preset force of (10, 15), a right-facing character gets (-10,
            // 15), and a direction of (0.5, 1) gives (5, 15).
            Vector2 kickbackForce = new Vector2(styleDirection.x * kb.KickbackForce.x, kb.KickbackForce.y);

            CollisionWithPhysicsVolumeCheck mudCheck = controller.GetComponent<CollisionWithPhysicsVolumeCheck>();

            // In mud the controller is reset and its collider is turned off for 0.13 seconds, and
            // both happen before the force is set.
            if (mudCheck != null && mudCheck.IsInMud)
            {
                controller.ResetParameters();
                controller.DisableColliderForMoment(0.13f);
            }
            controller.SetForce(kickbackForce);

            // An ongoing megastomp is stopped only after the kickback force has been set.
            if (character && character.MovementState.CurrentState == CharacterStates.MovementStates.Megastomping)
            {
                character.gameObject.GetComponent<BGCharacterMegastomp>().StopAbility();
            }

            // if an effect is defined, instantiate it
            if (kickbackEffect != null)
            {
                // Calling Stop and then Play restarts the returned system from its beginning, even
                // if it was already playing.
                ParticleSystem particle = Helpers.PlayParticle(kickbackEffect, controller.gameObject);
                if (particle)
                {
                    particle.Stop();
                    particle.Play();
                }
            }

            // If a SoundManager is present, play the corresponding.
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                // The sound is attached to the controller's GameObject and is skipped when no
                // SoundManager exists.
                PersistentSingleton<SoundManager>.Instance.PlaySound(sfxName, controller.gameObject);
            }

            // paralyze
            if (makeParalyzed && character != null)
            {
                // Paralysis runs last, after the force and effects. paralyzeTime is passed through
                // unchanged and is ignored unless makeParalyzed is true.
                character.Paralyze(paralyzeTime);
            }
        }
    }
}
