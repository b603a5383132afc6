using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色：挂点与部件 (由场景设置)
/// </summary>
public class Role : MonoBehaviour
{
    private static Role instance;
    public static Role Instance
    {
        get { return instance; }
    }

    public Transform HeadPos;            //头
    public Transform RoleHairPos;        //头发
    public Transform ClassesPos;         //眼镜
    public Transform NeckPos;            //项链
    public Transform EarringsPos;        //耳环
    public Transform bag;                //包
    public Transform ShowPriceUITarget;  //价格标签指向的点 (0 上装, 1 下装)
    public Animation RoleAnima;          //身体动画
    public Animation testShoseAnimi;     //鞋动画
    public GameObject SpinMesh;          //身体网格
    public SkinnedMeshRenderer SpinSMR;
    public List<AnimationClip> listAnimClip = new List<AnimationClip>();

    void Awake()
    {
        instance = this;
    }
}
