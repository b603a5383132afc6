using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皮肤轮播：每 3 秒换下一套皮肤，直到 CloseCarousel
/// </summary>
public class AutoSetSkin : MonoBehaviour
{
    private static AutoSetSkin instance;
    public static AutoSetSkin Instance
    {
        get { return instance; }
    }

    private bool carousel = true;
    private int index;

    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        while (carousel)
        {
            yield return new WaitForSeconds(3f);
            if (!carousel)
            {
                break;
            }
            List<Config> skins = TSingleton<ModuleManager>.Instance.Get<HeadModule>(EnumModuleType.HEADMODULE).ListSkinConfig;
            if (skins.Count > 0)
            {
                index = index % skins.Count;
                string[] skinReg = skins[index].texture.Split(',');
                TSingleton<SkinManager>.Instance.SetSkin(skinReg[0], skinReg[1], skinReg[2], skinReg[3]);
                index++;
            }
        }
    }

    /// <summary> 停止轮播 </summary>
    public void CloseCarousel()
    {
        carousel = false;
    }
}
