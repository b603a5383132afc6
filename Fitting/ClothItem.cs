using UnityEngine;

/// <summary>
/// 穿在身上的服装/饰品的配置
/// </summary>
public class ClothItem : MonoBehaviour
{
    public ClothCfg cfg;
}
