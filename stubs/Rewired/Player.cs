// Stand-in for the Rewired input plug-in: a player, which reads actions from the controllers assigned to it.
using System;
using System.Collections.Generic;

namespace Rewired
{
	/// <summary>
	/// A player starts with no controllers; it reads actions only from controllers given to it by
	/// controllers.AddController, and of those only the ones whose maps it still has. Each assigned
	/// controller carries one map holding every action: AddController (re)loads it, ClearMaps and
	/// RemoveMap drop it, so that controller gives this player nothing until it is added again.
	/// With several controllers, a button is on if it is on for any of them, and an axis is the
	/// value of largest magnitude.
	/// </summary>
	public class Player
	{
		public ControllerHelper controllers { get; private set; }

		internal Player()
		{
			controllers = new ControllerHelper();
		}

		public bool GetButton(string actionName)
		{
			return AnyController(c => c.GetButton(actionName, false));
		}

		public bool GetButtonDown(string actionName)
		{
			return AnyController(c => c.GetButtonDown(actionName, false));
		}

		public bool GetButtonUp(string actionName)
		{
			return AnyController(c => c.GetButtonUp(actionName, false));
		}

		public bool GetNegativeButtonDown(string actionName)
		{
			return AnyController(c => c.GetButtonDown(actionName, true));
		}

		public float GetAxis(string actionName)
		{
			float result = 0f;
			foreach (Controller controller in controllers.GetActiveControllers())
			{
				float value = controller.GetAxis(actionName);
				if (Math.Abs(value) > Math.Abs(result))
				{
					result = value;
				}
			}
			return result;
		}

		/// <summary>The stand-in has no smoothing or dead zones, so raw equals GetAxis.</summary>
		public float GetAxisRaw(string actionName)
		{
			return GetAxis(actionName);
		}

		private bool AnyController(Func<Controller, bool> test)
		{
			foreach (Controller controller in controllers.GetActiveControllers())
			{
				if (test(controller))
				{
					return true;
				}
			}
			return false;
		}

		public class ControllerHelper
		{
			public MapHelper maps { get; private set; }

			internal readonly List<Controller> assigned = new List<Controller>();
			internal readonly HashSet<Controller> withoutMaps = new HashSet<Controller>();

			internal ControllerHelper()
			{
				maps = new MapHelper(this);
			}

			/// <summary>Assigns the controller (with a fresh map). A null controller is ignored.</summary>
			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (controller == null)
				{
					return;
				}
				if (removeFromOtherPlayers)
				{
					foreach (Player other in ReInput.players.GetAllPlayers())
					{
						if (other.controllers != this)
						{
							other.controllers.Drop(controller);
						}
					}
				}
				if (!assigned.Contains(controller))
				{
					assigned.Add(controller);
				}
				withoutMaps.Remove(controller);
			}

			/// <summary>Unassigns the controller of that type and id, if this player has it.</summary>
			public void RemoveController(ControllerType controllerType, int controllerId)
			{
				Controller controller = Find(controllerType, controllerId);
				if (controller != null)
				{
					Drop(controller);
				}
			}

			internal IEnumerable<Controller> GetActiveControllers()
			{
				foreach (Controller controller in assigned)
				{
					if (!withoutMaps.Contains(controller))
					{
						yield return controller;
					}
				}
			}

			internal Controller Find(ControllerType controllerType, int controllerId)
			{
				foreach (Controller controller in assigned)
				{
					if (controller.type == controllerType && controller.id == controllerId)
					{
						return controller;
					}
				}
				return null;
			}

			private void Drop(Controller controller)
			{
				assigned.Remove(controller);
				withoutMaps.Remove(controller);
			}
		}

		public class MapHelper
		{
			private readonly ControllerHelper owner;

			internal MapHelper(ControllerHelper owner)
			{
				this.owner = owner;
			}

			/// <summary>Drops the map of every assigned controller of that type. All maps count as user-assignable.</summary>
			public void ClearMaps(ControllerType controllerType, bool userAssignableOnly)
			{
				foreach (Controller controller in owner.assigned)
				{
					if (controller.type == controllerType)
					{
						owner.withoutMaps.Add(controller);
					}
				}
			}

			/// <summary>Drops the map of the assigned controller of that type and id; each controller has one map, so any mapId names it.</summary>
			public void RemoveMap(ControllerType controllerType, int controllerId, int mapId)
			{
				Controller controller = owner.Find(controllerType, controllerId);
				if (controller != null)
				{
					owner.withoutMaps.Add(controller);
				}
			}
		}
	}
}
