// Stand-in for the Unity Logs Viewer's Reporter: it keeps the messages logged through Debug and
// OnGUIDraw writes them out as the overlay's text.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public readonly List<string> messages = new List<string>();
	public string drawnText = "";
	public int drawCount;

	void OnEnable() { Application.logMessageReceived += OnLog; }

	void OnDisable() { Application.logMessageReceived -= OnLog; }

	void OnLog(string condition, string stackTrace, LogType type) { messages.Add(type + ": " + condition); }

	public void OnGUIDraw()
	{
		StringBuilder text = new StringBuilder();
		foreach (string message in messages)
			text.AppendLine(message);
		drawCount++;
		// The overlay only grows: what is new since the last draw is written out.
		System.Console.Write(text.ToString().Substring(drawnText.Length));
		drawnText = text.ToString();
	}
}
