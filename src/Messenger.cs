using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Named events without arguments: listeners add and remove themselves, Broadcast calls every
/// listener of the event. When a scene loads, every event not marked permanent loses its listeners.
/// </summary>
static public class Messenger
{
	static private Dictionary<string, List<Callback>> eventTable = new Dictionary<string, List<Callback>>();
	static private List<string> permanentMessages = new List<string>();

	static Messenger()
	{
		SceneManager.sceneLoaded += (_scene, _mode) => Cleanup();
	}

	static public void MarkAsPermanent(string eventType)
	{
		if (!permanentMessages.Contains(eventType))
		{
			permanentMessages.Add(eventType);
		}
	}

	static public void Cleanup()
	{
		List<string> _toRemove = new List<string>();
		foreach (string _eventType in eventTable.Keys)
		{
			if (!permanentMessages.Contains(_eventType))
			{
				_toRemove.Add(_eventType);
			}
		}
		foreach (string _eventType in _toRemove)
		{
			eventTable.Remove(_eventType);
		}
	}

	static public void AddListener(string eventType, Callback handler)
	{
		if (!eventTable.ContainsKey(eventType))
		{
			eventTable.Add(eventType, new List<Callback>());
		}
		eventTable[eventType].Add(handler);
	}

	static public void RemoveListener(string eventType, Callback handler)
	{
		if (eventTable.ContainsKey(eventType))
		{
			eventTable[eventType].Remove(handler);
		}
	}

	static public void Broadcast(string eventType)
	{
		if (eventTable.ContainsKey(eventType))
		{
			foreach (Callback _callback in eventTable[eventType].ToArray())
			{
				_callback();
			}
		}
	}
}
