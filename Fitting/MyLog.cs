/*
 * Collects Unity log messages while enabled, keeping the newest maxLines entries in a queue shared
 * by all instances. After each message it rebuilds the static myLog text from that queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyLog : MonoBehaviour {
	
	private static string myLog;
	private static Queue myLogQueue = new Queue();

	private Vector2 scrollPos;
	public string output = string.Empty;
	public string stack = string.Empty;

	private bool hidden = true;

	public int maxLines = 30;

    private bool showBtn = true;

	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog(string logString, string stackTrace, LogType type) {
		output = logString;
		stack = stackTrace;
		string newString = "\n [" + type + "] : " + output;
		myLogQueue.Enqueue( newString );
		
		// An exception adds a second entry holding its stack trace, so one message can take two
		// queue slots.
		if (type == LogType.Exception) {
			newString = "\n" + stackTrace;
			myLogQueue.Enqueue( newString );
		}
	    // The oldest entries are dropped first: with maxLines at 30, a 31st entry removes the
	    // first one.
	    while ( myLogQueue.Count > maxLines )
        {
            myLogQueue.Dequeue();
		}
		myLog = string.Empty;
		foreach ( string entry in myLogQueue )
		{
			string[] fields=entry.Split('-');
			if(fields.Length>0)
			{
				myLog +=entry;
			}
		}
	}

	void Update()
	{

	}

	void OnGUI() {
      
	}

    public void hide(bool shouldHide)
    {
        hidden = shouldHide;
    }

}
