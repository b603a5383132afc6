/*
 * Loads the scene named by loadName as soon as this object starts.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
	public string loadName;
	void Start()
	{
		Application.LoadLevel(loadName);
	}
}
