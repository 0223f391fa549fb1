/*
 * Answers, on each OnEnter call, whether the player already owns one chosen ability by reading the
 * GameManager persistent singleton. It then invokes exactly one of two UnityEvents, so designers
 * can wire different reactions to the owned and not-owned cases.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	public class CheckAbilityTrigger : SimpleTrigger
	{
		/// <summary>
		/// Which GameManager value OnEnter reads; an enum value with no matching branch below
		/// leaves the result false.
		/// </summary>
		public AltarNewAbility.AbilitiesToUnlock AbilityToCheck;

		public UnityEvent EventHasAbility;
		public UnityEvent EventDontHaveAbility;

		public override void OnEnter(Collider2D collider)
		{
			bool _hasAbility = false;

			if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.Dash)
			{
				if (PersistentSingleton<GameManager>.Instance.DashEnabled)
				{
					_hasAbility = true;
				}
			}
			else if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.DoubleJump)
			{
				if (PersistentSingleton<GameManager>.Instance.DoubleJumpEnabled)
				{
					_hasAbility = true;
				}
			}
			else if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.EnergyBomb)
			{
				if (PersistentSingleton<GameManager>.Instance.BombEnabled)
				{
					_hasAbility = true;
				}
			}
			else if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.EnergyLight)
			{
				if (PersistentSingleton<GameManager>.Instance.EnergyLightEnabled)
				{
					_hasAbility = true;
				}
			}
			else if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.Megastomp)
			{
				if (PersistentSingleton<GameManager>.Instance.MegastompEnabled)
				{
					_hasAbility = true;
				}
			}
			else if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.TimeFreeze)
			{
				if (PersistentSingleton<GameManager>.Instance.TimeFreezeEnabled)
				{
					_hasAbility = true;
				}
			}
			else if (AbilityToCheck == AltarNewAbility.AbilitiesToUnlock.CrystalCollector)
			{
				// The crystal collector has a level rather than a flag, so any level from 1 upward
				// counts as owned and level 0 does not.
				if (PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel >= 1)
				{
					_hasAbility = true;
				}
			}

			if (_hasAbility)
			{
				EventHasAbility.Invoke();
			}
			else
			{
				EventDontHaveAbility.Invoke();
			}
		}
	}
}
