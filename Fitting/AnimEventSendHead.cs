/*
 * Animation events can call this method by name; it only writes a log line.
 */
using UnityEngine;
public class AnimEventSendHead : MonoBehaviour {

    public void ssss()
    {
        Debug.Log("头 第一针");
    }
}
