/// <summary>
/// 模块基类：构造时即调用 Init
/// </summary>
public abstract class BaseModule
{
    public BaseModule()
    {
        Init();
    }

    public abstract void Init();

    public abstract EnumModuleType GetModuleType();

    /// <summary> 读取配置数据 </summary>
    public abstract void ReadData();

    /// <summary> 写数据表 </summary>
    public abstract void WriteDate();

    public abstract void OnRelace();
}
