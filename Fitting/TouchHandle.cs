using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单指左右滑动旋转角色 (挂在角色根节点上)
/// </summary>
public class TouchHandle : MonoBehaviour
{
    private static TouchHandle instance;
    public static TouchHandle Instance
    {
        get { return instance; }
    }

    public delegate void TouchMonthd(float value);

    /// <summary> 是否响应触摸 </summary>
    public bool TouchSwicth;

    private List<TouchMonthd> list3dScene = new List<TouchMonthd>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!TouchSwicth || Input.touchCount != 1)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        if (touch.phase != TouchPhase.Moved)
        {
            return;
        }
        //手指右滑，角色正面向右转
        float angle = -touch.deltaPosition.x;
        transform.Rotate(0, angle, 0);
        for (int i = 0; i < list3dScene.Count; i++)
        {
            list3dScene[i](angle);
        }
    }

    public void AddMonthdTolist3dScene(TouchMonthd monthd)
    {
        list3dScene.Add(monthd);
    }

    public void RemoveMonthdToList3dScene(TouchMonthd monthd)
    {
        list3dScene.Remove(monthd);
    }
}
