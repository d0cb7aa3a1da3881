// Stand-in for the Rewired input plug-in: the static entry point to players and controllers.
using System.Collections.Generic;

namespace Rewired
{
	/// <summary>
	/// Players and controllers are made on first request and the same object is returned for an
	/// id after that. Only the keyboard exists from the start; GetJoystick and
	/// GetCustomController connect the device the first time they are asked for it.
	/// </summary>
	public static class ReInput
	{
		public static bool isReady
		{
			get { return true; }
		}

		public static PlayerHelper players { get; private set; } = new PlayerHelper();
		public static ControllerHelper controllers { get; private set; } = new ControllerHelper();

		/// <summary>Host API: forgets all players, controllers and input state.</summary>
		public static void Reset()
		{
			players = new PlayerHelper();
			controllers = new ControllerHelper();
		}

		public class PlayerHelper
		{
			private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

			internal PlayerHelper()
			{
			}

			public Player GetPlayer(int playerId)
			{
				Player player;
				if (!byId.TryGetValue(playerId, out player))
				{
					player = new Player();
					byId[playerId] = player;
				}
				return player;
			}

			internal IEnumerable<Player> GetAllPlayers()
			{
				return byId.Values;
			}
		}

		public class ControllerHelper
		{
			public Controller Keyboard { get; private set; }

			/// <summary>The controller most recently pressed by the host (set by Controller.PressButton / PressNegativeButton).</summary>
			internal Controller lastActiveController;

			private readonly List<Controller> all = new List<Controller>();

			internal ControllerHelper()
			{
				Keyboard = Get(ControllerType.Keyboard, 0);
			}

			/// <summary>The joystick with that id (ids from 0); null for a negative id.</summary>
			public Controller GetJoystick(int joystickId)
			{
				return joystickId < 0 ? null : Get(ControllerType.Joystick, joystickId);
			}

			/// <summary>The custom (touch) controller with that id (ids from 0); null for a negative id.</summary>
			public Controller GetCustomController(int controllerId)
			{
				return controllerId < 0 ? null : Get(ControllerType.Custom, controllerId);
			}

			/// <summary>True in a frame where some button of some controller went down.</summary>
			public bool GetAnyButtonDown()
			{
				foreach (Controller controller in all)
				{
					if (controller.GetAnyButtonDown())
					{
						return true;
					}
				}
				return false;
			}

			public Controller GetLastActiveController()
			{
				return lastActiveController;
			}

			private Controller Get(ControllerType type, int id)
			{
				foreach (Controller controller in all)
				{
					if (controller.type == type && controller.id == id)
					{
						return controller;
					}
				}
				Controller created = new Controller(type, id);
				all.Add(created);
				return created;
			}
		}
	}
}
