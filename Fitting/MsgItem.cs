/*
 * Shows a text label for a fixed time, then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 装配小提示
/// </summary>
public class MsgItem : MonoBehaviour
{
    UILabel showLabel;

    string content;
    float showTime;
    Vector3 showPos;

    /// <summary>
    /// Only stores the values; they take effect in Start, so call this right after instantiation,
    /// before Start runs.
    /// </summary>
    public void InitThis(string content, float showTime, Vector3 showPos)
    {
        this.content = content;
        this.showTime = showTime;
        this.showPos = showPos;
    }

    void Awake()
    {
        showLabel = transform.FindChild("Label").GetComponent<UILabel>();
    }


    void Start()
    {
        showLabel.text = content;
        StartCoroutine(WaitDestory(showTime));
    }

    IEnumerator WaitDestory(float showTime)
    {
        yield return new WaitForSeconds(showTime);
        // Destroys the whole item, not only its label.
        Destroy(gameObject);
    }
}
