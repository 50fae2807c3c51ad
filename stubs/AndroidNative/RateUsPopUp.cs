// Stand-in for the third-party Android plugin: the rate-us popup, drawn with the engine's GUI.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent {
	public string name;
	public object dispatcher;
	public object data;
}

public class EventDispatcher : MonoBehaviour {
	readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();

	public void addEventListener(string eventName, Action<CEvent> listener){
		if (!listeners.ContainsKey(eventName)){
			listeners[eventName] = new List<Action<CEvent>>();
		}
		listeners[eventName].Add(listener);
	}

	public void removeEventListener(string eventName, Action<CEvent> listener){
		if (listeners.ContainsKey(eventName)){
			listeners[eventName].Remove(listener);
		}
	}

	/// <summary>Listeners may remove themselves while being called.</summary>
	public void dispatch(string eventName, object data){
		if (listeners.ContainsKey(eventName)){
			foreach (Action<CEvent> listener in listeners[eventName].ToArray()){
				listener(new CEvent { name = eventName, dispatcher = this, data = data });
			}
		}
	}
}

/// <summary>
/// Shows the title, the message and three answers; a click dispatches "complete" with "RATED",
/// "REMIND" or "DECLINED" and removes the popup.
/// </summary>
public class AndroidRateUsPopUp : EventDispatcher {
	string title, message;

	public static AndroidRateUsPopUp Create(string title, string message, string url){
		AndroidRateUsPopUp popup = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
		popup.title = title;
		popup.message = message;
		return popup;
	}

	void OnGUI(){
		GUI.Label(new Rect(280, 150, 400, 40), title, GUI.skin.label);
		GUI.Label(new Rect(280, 190, 400, 60), message, GUI.skin.label);
		string[] answers = { "Rate", "Remind me later", "No, thanks" };
		string[] results = { "RATED", "REMIND", "DECLINED" };
		for (int i = 0; i < answers.Length; i++){
			if (GUI.Button(new Rect(280 + 135 * i, 260, 130, 50), answers[i], GUI.skin.button)){
				dispatch("complete", results[i]);
				Destroy(gameObject);
				return;
			}
		}
	}
}
