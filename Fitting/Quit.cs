/*
 * Quits the application when Escape or Home is pressed, checked every frame and only on Android.
 */
using UnityEngine;

public class Quit : MonoBehaviour {
	
	void Update () {
		if (Application.platform == RuntimePlatform.Android) {	// Android平台
			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Home)) {	//  添加Android平台上下文菜单回退键 

				Application.Quit();	// Android平台上下文菜单回退键 退出
			}
		}
	}
}
