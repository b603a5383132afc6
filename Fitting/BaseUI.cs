using UnityEngine;

/// <summary>
/// 界面基类：Unity 消息转给子类的虚方法
/// </summary>
public class BaseUI : MonoBehaviour
{
    void Awake()
    {
        OnInit();
    }

    void OnEnable()
    {
        Eneble();
    }

    void Start()
    {
        OnLoad();
    }

    void OnDestroy()
    {
        Relace();
    }

    /// <summary> 初始化 </summary>
    public virtual void OnInit() { }

    /// <summary> 显示 </summary>
    public virtual void Eneble() { }

    /// <summary> 加载 </summary>
    public virtual void OnLoad() { }

    /// <summary> 释放 </summary>
    public virtual void Relace() { }

    public virtual EnumUIType GetUIType()
    {
        return EnumUIType.MIN;
    }
}
