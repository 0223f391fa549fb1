/*
 * Builds a map from each unlockable ability kind to its display button. For each button, it calls
 * Initialize with the status menu controller and whether GameManager currently reports that
 * ability as available. The constructor only stores the list and creates an empty dictionary. The
 * dictionary is filled during each RefreshAbilitiesDisplay call, so buttons are first initialized
 * by a refresh. If two list items share a kind, the last one stays in the dictionary, but each is
 * still initialized when its index is visited.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class AbilityDisplay
{
	public AltarNewAbility.AbilitiesToUnlock AbilityEnum;
	public AbilityDisplayButton Button;
}
public class AbilitiesDisplayController
{
	 
	 
	private Dictionary<AltarNewAbility.AbilitiesToUnlock,AbilityDisplayButton > _abilitiesButtonsDictionary;
	private StatusMenuController _statusMenuController;
	private List<AbilityDisplay> _abilityDisplayButtons = new List<AbilityDisplay>();
	public AbilitiesDisplayController(StatusMenuController statusMenuController, List<AbilityDisplay> abilityDisplayButtons)
	{
		_statusMenuController = statusMenuController;
		_abilityDisplayButtons = abilityDisplayButtons;
		_abilitiesButtonsDictionary = new Dictionary<AltarNewAbility.AbilitiesToUnlock, AbilityDisplayButton>();
	 
	}
	public void RefreshAbilitiesDisplay()
	{
		for (int i = 0; i < _abilityDisplayButtons.Count; i++)
		{
			// Storing the entry before the switch means the switch's lookup always returns the
			// button of the current index, not an earlier one with the same kind.
			_abilitiesButtonsDictionary[_abilityDisplayButtons[i].AbilityEnum] = _abilityDisplayButtons[i].Button;
			switch (_abilityDisplayButtons[i].AbilityEnum)
			{
				 
				// CrystalCollector is derived from a level rather than a flag: level 0 gives
				// false, level 2 gives true. Every other case passes a boolean straight from
				// GameManager.
				case AltarNewAbility.AbilitiesToUnlock.CrystalCollector:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.CrystalCollector].
						Initialize(_statusMenuController, GameManager.Instance.AncientInterfaceCrystalCollectorLevel >0 );
					break;
				case AltarNewAbility.AbilitiesToUnlock.Dash:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.Dash].
						Initialize(_statusMenuController, GameManager.Instance.DashEnabled );
					
					break;
				case AltarNewAbility.AbilitiesToUnlock.DoubleJump:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.DoubleJump].
						Initialize(_statusMenuController, GameManager.Instance.DoubleJumpEnabled );
					
					break;
				case AltarNewAbility.AbilitiesToUnlock.EnergyBomb:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.EnergyBomb].
						Initialize(_statusMenuController, GameManager.Instance.BombEnabled );
					
					break;
				case AltarNewAbility.AbilitiesToUnlock.EnergyLight:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.EnergyLight].
						Initialize(_statusMenuController, GameManager.Instance.EnergyLightEnabled );
					
					break;
				case AltarNewAbility.AbilitiesToUnlock.Megastomp:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.Megastomp].
						Initialize(_statusMenuController, GameManager.Instance.MegastompEnabled );
					
					break;
				case AltarNewAbility.AbilitiesToUnlock.TimeFreeze:
					_abilitiesButtonsDictionary[AltarNewAbility.AbilitiesToUnlock.TimeFreeze].
						Initialize(_statusMenuController, GameManager.Instance.TimeFreezeEnabled );
					break;
				 
					 
				// Kinds without a case are still put in the dictionary, but their button is never
				// initialized here.
				default:
					break;
			}
		}
		 
		 
	}
}
