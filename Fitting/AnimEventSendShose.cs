/*
 * Animation events can call this method by name; it only writes a log line.
 */
using UnityEngine;
public class AnimEventSendShose : MonoBehaviour {

    public void ssss()
    {
        Debug.Log("鞋 第一针");
    }
}
