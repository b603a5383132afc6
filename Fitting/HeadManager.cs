//======================================
//介        绍: 用于人物头部模型管理
//=====================================
using UnityEngine;

public class HeadManager : TSingleton<HeadManager>
{
    /// <summary> 模型路径 </summary>
    public string ModPath = "HeadPrefab/";

    /// <summary>
    /// 得到当前头的名字
    /// </summary>
    /// <returns></returns>
    public string GetHeadName()
    {
        // Splits the name of HeadPos's first child on underscores and returns the second part with
        // an underscore added. For example, a head named "h_01_a" gives "01_", which SetHeadTex
        // joins with the colour number. The call throws if there is no head or the name has no
        // underscore.
        string[] arr = Role.Instance.HeadPos.GetChild(0).name.Split('_');

        return arr[1] + "_";
    }

    /// <summary>
    /// 根据导出的配置来设置它的模型和贴图
    /// </summary>
    /// <param name="modelName">模型名字</param>
    /// <param name="texName">贴图名字</param>
    public void SetHead(string modelName, string texName)
    {
        // The old head is destroyed at once, so that GetChild(0) here and in SetHeadTex finds the
        // new head rather than the old one.
        RemoveImmediateHead();

        GameObject mod = Object.Instantiate(Resources.Load(ModPath + modelName)) as GameObject;
        mod.transform.localScale = Role.Instance.transform.localScale;
        mod.transform.parent = Role.Instance.HeadPos;
        mod.transform.localPosition = Vector3.zero;
        mod.transform.localEulerAngles = Vector3.zero;
        mod.transform.name = modelName;
        SkinnedMeshRenderer smr = mod.GetComponentInChildren<SkinnedMeshRenderer>();
        // The prefab must contain a SkinnedMeshRenderer; otherwise smr is null and AddComponent
        // throws.
        smr.gameObject.AddComponent<HandleFace>();
        TSingleton<SkinManager>.Instance.SetHeadTex(texName);
        // Restarts the idle animation so that the new head plays in step with the body.
        DressManager.Instance.SetAnimByName(RoleAnimContorller.Instance.Idle);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 删除当前头
    /// </summary>
    public void RemoveImmediateHead()
    {
        // This walks backwards, because childCount drops with each DestroyImmediate.
        for (int i = Role.Instance.HeadPos.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(Role.Instance.HeadPos.GetChild(i).gameObject);
        }
    }

}
