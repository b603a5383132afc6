/*
 * Adds a one-second animation event to the T_Walk02 clip of this object's Animation and of the
 * role's shoe animation. The event calls the method named in functionName, and that method only
 * writes a log line.
 */
using UnityEngine;
public class AnimEventSendSpin : MonoBehaviour
{
    /// <summary>
    /// 动画
    /// </summary>
    public Animation SpinAnim;

    /// <summary>
    /// 配饰类别
    /// </summary>
    public EnumEquipType EquipType;
    AnimationEvent ev = new AnimationEvent();

    void Awake()
    {
        SpinAnim = GetComponent<Animation>();
        ev.time = 1.0f;
        ev.functionName = "chaochaochao";
        TShowFirstFrame();
    }

    void Start()
    {
        TShowFirstFrame();
    }

    void Update()
    {

    }

    public void TShowFirstFrame()
    {
        SpinAnim.GetClip("T_Walk02").AddEvent(ev);
        Role.Instance.testShoseAnimi.GetClip("T_Walk02").AddEvent(ev);
    }
    public void chaochaochao()
    {
        Debug.Log("caocaocao");
    }

}
