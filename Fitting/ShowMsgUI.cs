/*
 * Exposes the most recently awakened instance statically and spawns MsgItem clones under itself,
 * each initialized with text, display time and position.
 */
using UnityEngine;

public class ShowMsgUI : MonoBehaviour
{
    public GameObject MsgItem;
    static ShowMsgUI instance;

    public static ShowMsgUI Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        MsgItem = TSingleton<LoadManager>.Instance.LoadItem("MsgItem");
    }

    public void ShowMsg(string content,float showTime,Vector3 showPos)
    {
        GameObject showMsg = NGUITools.AddChild(gameObject, MsgItem);
        showMsg.AddComponent<MsgItem>();
        showMsg.GetComponent<MsgItem>().InitThis(content, showTime, showPos);
    }    
}
