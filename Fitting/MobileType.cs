using UnityEngine;

/// <summary>
/// Sets a shared static marker early, before other scripts' Start runs.
/// </summary>
public class MobileType : MonoBehaviour {
	public static string MUI;

	// Use this for initialization
	void Awake () {
				// Assigned in Awake so Start code elsewhere can already read it.
				MUI = "A";
	}
}
