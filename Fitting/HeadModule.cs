/*
 * Module that ModuleManager registers under HEADMODULE. Init copies the hair, face, skin, scene
 * and figure configuration lists out of ConfigManager, so other code can read them from the
 * module.
 */
using System.Collections.Generic;
using UnityEngine;



  /// <summary>
/// 角色属性模块
/// </summary>
public class HeadModule : BaseModule
{
     //列表中存储配置文件
    public List<Config> ListHairConfig;
    public List<Config> ListFaceConfig;
    public List<Config> ListSkinConfig;
    public List<Config> ListSceneConfig;
    public List<FigureCfg> ListFigureConfig;

    public HeadModule()
    {
    }

    public override void Init()
    {
        // The lists stay null until Init runs. ReadData replaces them with whatever GetAll returns
        // at that moment.
        ReadData();
    }

    /// <summary>
    /// 返回模块ID
    /// </summary>
    /// <returns></returns>
    public override EnumModuleType GetModuleType()
    {
        return EnumModuleType.HEADMODULE;
    }

    /// <summary>
    /// 读取配置数据
    /// </summary>
    public override void ReadData()
    {
        ListHairConfig = TSingleton<ConfigManager>.Instance.Hair.GetAll();
        ListFaceConfig = TSingleton<ConfigManager>.Instance.Face.GetAll();
        ListSkinConfig = TSingleton<ConfigManager>.Instance.Skin.GetAll();
        ListSceneConfig = TSingleton<ConfigManager>.Instance.Scene.GetAll();
        ListFigureConfig = TSingleton<ConfigManager>.Instance.FigureData.GetAll();
    }

    /// <summary>
    /// 写数据表 
    /// </summary>
    public override void WriteDate()
    {

    }

    /// <summary>
    /// 相应出路
    /// </summary>
    public override void OnRelace()
    {

    }
}
