/*
 * While enabled, it listens to Unity's log and keeps the latest maxLines entries in a static
 * queue. On every message it rebuilds one display string from the queue. OnGUI draws that string
 * with a button that shows or hides it.
 */
using UnityEngine;
using System.Collections;

public class DebugMassage : MonoBehaviour 
{
	public string output = string.Empty;
	public string stack = string.Empty;

	private bool hidden = true;

	//显示的log条数
	public int maxLines = 30;
	private static string myLog;  
	/// <summary>
	/// The queue and text are static, so every instance shares them.
	/// </summary>
	private static System.Collections.Queue myLogQueue = new System.Collections.Queue();  
	private Vector2 scrollPos;

	private bool showBtn = true;
	void OnEnable () 
	{
		Application.logMessageReceived += HandleLog;
	}
	
	void OnDisable () 
	{
		Application.logMessageReceived -= HandleLog;
	}
	
	
	
	void HandleLog (string logString, string stackTrace, LogType type) 
	{  
		output = logString;  
		stack = stackTrace;  		
		
		string newString = "\n [" + type + "] : " + output;  
		myLogQueue.Enqueue(newString);
		
		// An exception adds its stack trace as a second entry, which also counts toward maxLines.
		if (type == LogType.Exception)  
		{  
			newString = "\n" + stackTrace;  
			myLogQueue.Enqueue(newString); 
		}  
		// Drops the oldest entries first; with maxLines 30, the 31st entry pushes out the first.
		while(myLogQueue.Count > maxLines)
		{
			myLogQueue.Dequeue();
		}

		myLog = string.Empty;  
		foreach(string entry in myLogQueue)  
		{  
			// Split always returns at least one field, so every queued entry is appended.
			string[] fields = entry.Split('-');  
			if (fields.Length > 0)  
			{  
				myLog += entry;  
			}  
		}  
	}  
	
	void Update()
	{
	}
	void OnGUI ()
	{	if (showBtn == true)
		{
			if(!hidden)
			{
				GUI.Label(new Rect(0,0,Screen.width/3,Screen.height),myLog);
				if (GUI.Button(new Rect(10,Screen.height-220,280,220), "隐藏debug"))
				{
					hide(true);
					// Hiding clears only the text; the queue stays, so the next message rebuilds
					// it in full.
					myLog = string.Empty;
				}
			}
			else
			{
				if (GUI.Button(new Rect(10,Screen.height-220,280,220), "显示debug"))
				{
					hide(false); 
				}
			}
		}
	}  
	
	public void hide(bool shouldHide)
	{
		hidden = shouldHide;
	}
}
