/*
 * Holds the three materials of the role's body renderer and swaps their textures, along with the
 * head texture chosen by the skin colour number. The constructor reads materials 0, 1 and 2 from
 * Role.Instance, so the role must exist when the singleton is first used. The string overload of
 * SetSkin loads textures from Resources and then reapplies the head texture for the new colour.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皮肤贴图管理
/// </summary>
public class SkinManager : TSingleton<SkinManager>
{
    /// <summary> 手脚材质 </summary>
    public Material HandAndFootMaterial;

    /// <summary> 四肢材质 </summary>
    public Material ArmAndLegMaterial;

    /// <summary> 身体材质 </summary>
    public Material SpinMaterial;

    /// <summary> 肤色编号 </summary>
    public string ColorNumber;

    /// <summary> 贴图路径 </summary>
    public string SkinPath = "RoleTex/";

    public SkinManager()
    {
        ColorNumber = "01";
        // Reading .materials gives this renderer its own material instances, so texture changes
        // affect only this role.
        HandAndFootMaterial = Role.Instance.SpinMesh.GetComponent<SkinnedMeshRenderer>().materials[2];
        ArmAndLegMaterial = Role.Instance.SpinMesh.GetComponent<SkinnedMeshRenderer>().materials[1];
        SpinMaterial = Role.Instance.SpinMesh.GetComponent<SkinnedMeshRenderer>().materials[0];
    }

    /// <summary>
    /// 按肤色和贴图名设置皮肤
    /// </summary>
    public void SetSkin(string color, string shenti, string shoujiao, string sizhi)
    {
        ColorNumber = color;
        SpinMaterial.mainTexture = Resources.Load(SkinPath + shenti) as Texture;
        HandAndFootMaterial.mainTexture = Resources.Load(SkinPath + shoujiao) as Texture;
        ArmAndLegMaterial.mainTexture = Resources.Load(SkinPath + sizhi) as Texture;
        // Reapplies the head texture so that it matches the new ColorNumber.
        SetHeadTex(TSingleton<HeadManager>.Instance.GetHeadName());
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 按贴图名后缀设置皮肤
    /// </summary>
    internal void SetSkin(Texture[] arrTex)
    {
        Dictionary<string, Texture> dicTex = new Dictionary<string, Texture>();
        for (int i = 0; i < arrTex.Length; i++)
        {
            string[] arr = arrTex[i].name.Split('_');
            // A texture named "x_a" is stored under "a". Names need at least one underscore, and
            // two textures sharing the same second part make Add throw.
            dicTex.Add(arr[1], arrTex[i]);
        }
        // Keys a, b, c and d must all be present. d goes to hands and feet, c to limbs and b to
        // the body; a is passed for eyes and face, which that overload does not apply.
        SetSkin(dicTex["d"], dicTex["c"], dicTex["b"], dicTex["a"], dicTex["a"]);
    }

    public void SetSkin(Texture handAndFoot, Texture armAndLeg, Texture spin, Texture eyes, Texture face)
    {
        HandAndFootMaterial.mainTexture = handAndFoot;
        ArmAndLegMaterial.mainTexture = armAndLeg;
        SpinMaterial.mainTexture = spin;
    }

    public void SetSkin(Texture spin)
    {
        SpinMaterial.mainTexture = spin;
    }

    /// <summary>
    /// 设置头部贴图
    /// </summary>
    public void SetHeadTex(string headTexPath)
    {
        SkinnedMeshRenderer smr = Role.Instance.HeadPos.GetChild(0).GetComponentInChildren<SkinnedMeshRenderer>();
        // Builds the path from SkinPath, the head part and the colour; for example "RoleTex/" +
        // "01_" + "01" gives "RoleTex/01_01".
        smr.material.mainTexture = Resources.Load(SkinPath + headTexPath + ColorNumber) as Texture;
        Debug.Log(SkinPath + headTexPath + ColorNumber);
    }
}
