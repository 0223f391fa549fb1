// Stand-in for Rewired (Rewired): one player (id 0) with the keyboard and mouse, no joystick connected and no action data (unless the host gives some); an action is active only in the frame the host presses it.
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired.Data;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType { Keyboard, Mouse, Joystick, Custom }
	public enum InputActionType { Axis, Button }
	public enum AxisRange { Full, Positive, Negative }
	public enum Pole { Positive, Negative }

	/// <summary>
	/// Rewired's entry point. The action and map data (made in Rewired's editor) isn't here: the action
	/// categories are empty and there are no default maps unless the host gives them. No joystick is ever
	/// connected, so the controller events never fire.
	/// </summary>
	public static class ReInput
	{
		// A new start (UnityHost.Reset) begins with no data and a player without maps or presses.
		static ReInput()
		{
			UnityEngine.StandIn.PlayerLoop.Resetting += () =>
			{
				s_Mapping.StandInActions.Clear();
				s_Mapping.StandInDefaultMaps.Clear();
				s_Players.GetPlayer(0).StandInReset();
			};
		}

		// The controllers come first: making the player assigns the keyboard and mouse to it.
		static readonly ControllerHelper s_Controllers = new ControllerHelper();
		static readonly PlayerHelper s_Players = new PlayerHelper();
		static readonly MappingHelper s_Mapping = new MappingHelper();
		static readonly UnityTouch s_Touch = new UnityTouch();
		static readonly UserDataStore s_UserDataStore = new UserDataStore_PlayerPrefs();

		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get { return s_Players; } }
		public static ControllerHelper controllers { get { return s_Controllers; } }
		public static MappingHelper mapping { get { return s_Mapping; } }
		public static UnityTouch touch { get { return s_Touch; } }
		public static UserDataStore userDataStore { get { return s_UserDataStore; } }

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public class PlayerHelper
		{
			readonly Player m_Player = new Player(0);

			public Player GetPlayer(int playerId)
			{
				if (playerId == m_Player.id) return m_Player;
				Debug.LogError("Rewired: no player with id " + playerId + ".");
				return null;
			}
		}

		public class ControllerHelper
		{
			readonly List<Joystick> m_Joysticks = new List<Joystick>();

			public Keyboard Keyboard { get; private set; }
			public Mouse Mouse { get; private set; }
			public IList<Joystick> Joysticks { get { return m_Joysticks; } }

			public ControllerHelper()
			{
				Keyboard = new Keyboard();
				Mouse = new Mouse();
			}
		}

		public class MappingHelper
		{
			/// <summary>Stand-in only (the host's part): the data Rewired's editor would hold, none by default — actions by
			/// category, and the default controller maps LoadDefaultMaps gives a player.</summary>
			public readonly Dictionary<string, List<InputAction>> StandInActions = new Dictionary<string, List<InputAction>>();
			public readonly List<ControllerMap> StandInDefaultMaps = new List<ControllerMap>();

			public IEnumerable<InputAction> ActionsInCategory(string categoryName)
			{
				List<InputAction> actions;
				return StandInActions.TryGetValue(categoryName, out actions) ? actions : Enumerable.Empty<InputAction>();
			}

			/// <summary>A new instance of the rule set with this id (its rules live in the missing data, so it carries only the id).</summary>
			public ControllerMapEnabler.RuleSet GetControllerMapEnablerRuleSetInstance(int ruleSetId)
			{
				return new ControllerMapEnabler.RuleSet { id = ruleSetId };
			}
		}

		/// <summary>Touches, as Unity's Input reports them.</summary>
		public class UnityTouch
		{
			public int touchCount { get { return Input.touchCount; } }
			public Touch[] touches { get { return Input.touches; } }
			public Touch GetTouch(int index) { return Input.GetTouch(index); }
		}
	}

	public class Player
	{
		readonly ControllerHelper m_Controllers;

		public int id { get; private set; }
		public ControllerHelper controllers { get { return m_Controllers; } }

		public Player(int id)
		{
			this.id = id;
			m_Controllers = new ControllerHelper(this);
			m_Controllers.AddController(ReInput.controllers.Keyboard, false);
			m_Controllers.AddController(ReInput.controllers.Mouse, false);
		}

		readonly Dictionary<int, int> m_PressFrames = new Dictionary<int, int>();

		/// <summary>Stand-in only (the host's part): the action's button goes down in the next frame and is up again after it.</summary>
		public void StandInPressButton(int actionId) { m_PressFrames[actionId] = Time.frameCount + 1; }

		internal void StandInReset()
		{
			m_PressFrames.Clear();
			m_Controllers.maps.AllMaps.Clear();
			m_Controllers.maps.mapEnabler = new ControllerMapEnabler();
		}

		/// <summary>Whether the action was pressed in the frame that is this many frames back (by id; the name is looked up in the data).</summary>
		bool Pressed(int actionId, int framesAgo)
		{
			int frame;
			return m_PressFrames.TryGetValue(actionId, out frame) && frame == Time.frameCount - framesAgo;
		}

		bool Pressed(string actionName, int framesAgo)
		{
			foreach (var actions in ReInput.mapping.StandInActions.Values)
				foreach (var a in actions)
					if (a.name == actionName) return Pressed(a.id, framesAgo);
			return false;
		}

		public bool GetButton(string actionName) { return Pressed(actionName, 0); }
		public bool GetButtonDown(string actionName) { return Pressed(actionName, 0); }
		public bool GetButtonDown(int actionId) { return Pressed(actionId, 0); }
		public bool GetButtonUp(string actionName) { return Pressed(actionName, 1); }
		public float GetAxis(string actionName) { return Pressed(actionName, 0) ? 1f : 0f; }
		public float GetAxisRaw(string actionName) { return GetAxis(actionName); }
		public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName) { return new Vector2(GetAxis(xAxisActionName), GetAxis(yAxisActionName)); }
		public Vector2 GetAxis2DPrev(string xAxisActionName, string yAxisActionName)
		{
			return new Vector2(Pressed(xAxisActionName, 1) ? 1f : 0f, Pressed(yAxisActionName, 1) ? 1f : 0f);
		}

		/// <summary>Sets the motor on every joystick the player has (none here).</summary>
		public void SetVibration(int motorIndex, float motorLevel) { SetVibration(motorIndex, motorLevel, 0f); }
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			foreach (var j in m_Controllers.Joysticks) j.SetVibration(motorIndex, motorLevel, duration);
		}

		public void StopVibration()
		{
			foreach (var j in m_Controllers.Joysticks) j.StopVibration();
		}

		public class ControllerHelper
		{
			readonly List<Controller> m_Controllers = new List<Controller>();
			readonly MapHelper m_Maps;

			public ControllerHelper(Player player)
			{
				m_Maps = new MapHelper(player);
			}

			public MapHelper maps { get { return m_Maps; } }
			public IList<Joystick> Joysticks { get { return m_Controllers.OfType<Joystick>().ToList(); } }
			public int joystickCount { get { return m_Controllers.Count(c => c is Joystick); } }
			public Mouse Mouse { get { return m_Controllers.OfType<Mouse>().FirstOrDefault(); } }

			public Controller GetController(ControllerType controllerType, int controllerId)
			{
				return m_Controllers.FirstOrDefault(c => c.type == controllerType && c.id == controllerId);
			}

			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (controller != null && !m_Controllers.Contains(controller)) m_Controllers.Add(controller);
			}

			public void ClearControllersOfType(ControllerType controllerType)
			{
				m_Controllers.RemoveAll(c => c.type == controllerType);
			}
		}

		/// <summary>The player's controller maps (loaded when input starts, see InputManager) and its map enabler.</summary>
		public class MapHelper
		{
			readonly List<ControllerMap> m_Maps = new List<ControllerMap>();

			public MapHelper(Player player)
			{
				mapEnabler = new ControllerMapEnabler();
			}

			public ControllerMapEnabler mapEnabler { get; internal set; }
			public IList<ControllerMap> AllMaps { get { return m_Maps; } }

			public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
			{
				return m_Maps.FirstOrDefault(m => m.controllerType == controllerType && m.controllerId == controllerId
					&& m.categoryName == categoryName && m.layoutName == layoutName);
			}

			/// <summary>Replaces the maps of this controller type by copies of the defaults from the data.</summary>
			public void LoadDefaultMaps(ControllerType controllerType)
			{
				m_Maps.RemoveAll(m => m.controllerType == controllerType);
				foreach (var map in ReInput.mapping.StandInDefaultMaps)
					if (map.controllerType == controllerType) m_Maps.Add(map.StandInCopy());
			}

			public void SetMapsEnabled(bool state, string categoryName)
			{
				foreach (var m in m_Maps) if (m.categoryName == categoryName) m.enabled = state;
			}
		}
	}

	public abstract class Controller
	{
		public int id { get; protected set; }
		public ControllerType type { get; protected set; }
	}

	public class Keyboard : Controller
	{
		public Keyboard() { id = 0; type = ControllerType.Keyboard; }
	}

	/// <summary>The mouse, as Unity's Input reports it.</summary>
	public class Mouse : Controller
	{
		public Mouse() { id = 0; type = ControllerType.Mouse; }

		public Vector2 screenPosition { get { return Input.mousePosition; } }
		// The stand-in's mouse position changes only when set, so the previous frame's is the same.
		public Vector2 screenPositionPrev { get { return Input.mousePosition; } }

		public bool GetAnyButton() { return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2); }
	}

	public class Joystick : Controller
	{
		public int vibrationMotorCount { get { return 0; } }

		public void SetVibration(int motorIndex, float motorLevel, float duration) { }

		public void StopVibration() { }
	}

	public class ControllerStatusChangedEventArgs : EventArgs
	{
		public string name { get; private set; }
		public int controllerId { get; private set; }
		public ControllerType controllerType { get; private set; }
		public Controller controller { get; private set; }
	}

	public class InputAction
	{
		public int id;
		public string name;
		public InputActionType type;
		public string positiveDescriptiveName;
		public string negativeDescriptiveName;
	}

	/// <summary>One binding in a map: an element of the controller bound to an action.</summary>
	public class ActionElementMap
	{
		public int id;
		public int actionId;
		public int elementIdentifierId;
		public string elementIdentifierName;
		public AxisRange axisRange = AxisRange.Positive;
		public Pole axisContribution = Pole.Positive;

		public ActionElementMap StandInCopy() { return (ActionElementMap)MemberwiseClone(); }

		/// <summary>Whether a field for this axis range shows this binding (full axes in Full, one-sided ones by their pole).</summary>
		public bool ShowInField(AxisRange fieldAxisRange)
		{
			if (fieldAxisRange == AxisRange.Full) return axisRange == AxisRange.Full;
			if (axisRange == AxisRange.Full) return false;
			return fieldAxisRange == AxisRange.Positive ? axisContribution == Pole.Positive : axisContribution == Pole.Negative;
		}
	}

	public class ControllerMap
	{
		public ControllerType controllerType;
		public int controllerId;
		public string categoryName;
		public string layoutName;
		public bool enabled = true;
		public readonly List<ActionElementMap> AllMaps = new List<ActionElementMap>();

		public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId) { return AllMaps.Where(m => m.actionId == actionId); }

		/// <summary>Stand-in only: a copy holding copies of the bindings.</summary>
		public ControllerMap StandInCopy()
		{
			var copy = new ControllerMap { controllerType = controllerType, controllerId = controllerId, categoryName = categoryName, layoutName = layoutName, enabled = enabled };
			foreach (var a in AllMaps) copy.AllMaps.Add(a.StandInCopy());
			return copy;
		}
	}

	/// <summary>Enables maps by rule sets; keeps the rule sets and whether it is enabled.</summary>
	public class ControllerMapEnabler
	{
		public bool enabled;
		public List<RuleSet> ruleSets = new List<RuleSet>();

		/// <summary>Applies the rule sets to the player's maps (their rules live in the missing data).</summary>
		public void Apply() { }

		public class RuleSet
		{
			public int id;
		}
	}

	public struct ControllerPollingInfo
	{
		public ControllerPollingInfo(Controller controller, int elementIdentifierId) : this()
		{
			this.controller = controller;
			this.elementIdentifierId = elementIdentifierId;
		}

		public Controller controller { get; private set; }
		public int elementIdentifierId { get; private set; }
	}

	/// <summary>Rewired's Input Manager component (the scene object that owns the data). Input starts when it wakes:
	/// the player's keyboard and mouse get the data's default maps, then the user data store loads the saved maps.</summary>
	public class InputManager : MonoBehaviour
	{
		void Awake()
		{
			var maps = ReInput.players.GetPlayer(0).controllers.maps;
			maps.LoadDefaultMaps(ControllerType.Keyboard);
			maps.LoadDefaultMaps(ControllerType.Mouse);
			ReInput.userDataStore.Load();
		}
	}
}

namespace Rewired.Data
{
	public abstract class UserDataStore
	{
		public abstract void Save();
		public abstract void Load();
	}

	/// <summary>Saves each player's controller maps to PlayerPrefs (one key per map: its bindings as text), and loads
	/// them back into the player's maps of the same controller, category and layout.</summary>
	public class UserDataStore_PlayerPrefs : UserDataStore
	{
		public string playerPrefsKeyPrefix = "RewiredSaveData";

		string Key(Player player, ControllerMap map)
		{
			return playerPrefsKeyPrefix + "|playerId=" + player.id + "|controllerType=" + map.controllerType + "|controllerId=" + map.controllerId
				+ "|category=" + map.categoryName + "|layout=" + map.layoutName;
		}

		public override void Save()
		{
			var player = ReInput.players.GetPlayer(0);
			foreach (var map in player.controllers.maps.AllMaps)
				PlayerPrefs.SetString(Key(player, map), string.Join(";", map.AllMaps.Select(a =>
					a.actionId + ":" + a.elementIdentifierId + ":" + a.axisRange + ":" + a.axisContribution + ":" + a.elementIdentifierName)));
			PlayerPrefs.Save();
		}

		public override void Load()
		{
			var player = ReInput.players.GetPlayer(0);
			foreach (var map in player.controllers.maps.AllMaps)
			{
				string key = Key(player, map);
				if (!PlayerPrefs.HasKey(key)) continue;
				map.AllMaps.Clear();
				foreach (var binding in PlayerPrefs.GetString(key).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var f = binding.Split(new[] { ':' }, 5);
					map.AllMaps.Add(new ActionElementMap { actionId = int.Parse(f[0]), elementIdentifierId = int.Parse(f[1]),
						axisRange = (AxisRange)Enum.Parse(typeof(AxisRange), f[2]), axisContribution = (Pole)Enum.Parse(typeof(Pole), f[3]), elementIdentifierName = f[4] });
				}
			}
		}
	}
}

namespace Rewired.Data.Mapping
{
	// Imported by the project without naming a type; the class makes the namespace exist.
	public class HardwareJoystickMap
	{
	}
}

namespace Rewired.Integration.UnityUI
{
	/// <summary>Rewired's UI input module; the stand-in's input comes through Unity's.</summary>
	public class RewiredStandaloneInputModule : UnityEngine.EventSystems.StandaloneInputModule
	{
	}
}
