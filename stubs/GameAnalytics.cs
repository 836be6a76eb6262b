// Stand-in for the GameAnalytics Unity SDK (legacy GA.API.Design.NewEvent): own code written from the
// callers in src/, not the product's source. Plain: nothing is sent; each design event is logged and kept.
using System.Collections.Generic;
using UnityEngine;

public class GA {
	/// <summary>Every design event name, in order (the host may clear it).</summary>
	public static readonly List<string> Events = new List<string>();
	public static readonly GA_API API = new GA_API();
	public class GA_API { public readonly GA_Design Design = new GA_Design(); }
}

public class GA_Design {
	public void NewEvent(string eventName) {
		GA.Events.Add(eventName);
		Debug.Log("[GA] design event " + eventName);
	}
}
