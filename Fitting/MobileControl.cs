/*
 * At startup it caps the asset cache at 50,000,000 bytes, keeps the screen awake and sets MUI to
 * "A"; on Android, Escape or Home quits.
 */
using UnityEngine;

public class MobileControl : MonoBehaviour
{
	public static string MUI;
	void Awake()
	{
		Caching.maximumAvailableDiskSpace = 50000000;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		MUI = "A";
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
			{
				Application.Quit ();
			}
		}
	}
}
