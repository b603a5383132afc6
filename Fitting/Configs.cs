using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 头发/脸/皮肤/场景 配置项
/// </summary>
public class Config
{
    public string imgUrl;
    public string model;
    public string texture;
    public string mainImg;
    public string productId;
    public string DataType;
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale;
}

/// <summary>
/// 身材预设
/// </summary>
public class FigureCfg
{
    public string id;
    public string FigureType;
    public string ItemProfiles;
    public float[] FigureData;
    public string icon;
}

/// <summary>
/// 服装配置
/// </summary>
public class ClothCfg
{
    public string category;
    public string name;
    public string skuId;
    public string price;
    public string texture;
    public string model;
    public string user;
    public string mutex;
    public string brandId;
    public int level;
}

/// <summary>
/// 配置列表，GetAll 返回列表本身
/// </summary>
public class BaseConfigs
{
    private List<Config> list = new List<Config>();

    public void Add(Config cfg)
    {
        list.Add(cfg);
    }

    public void AddAll(List<Config> cfgs)
    {
        list.AddRange(cfgs);
    }

    public List<Config> GetAll()
    {
        return list;
    }

    public void ClearAll()
    {
        list.Clear();
    }
}

public class HairConfigs : BaseConfigs { }
public class FaceConfigs : BaseConfigs { }
public class SkinConfigs : BaseConfigs { }
public class SceneConfigs : BaseConfigs { }

public class FigureCfgs
{
    private List<FigureCfg> list = new List<FigureCfg>();

    public void Add(FigureCfg cfg)
    {
        list.Add(cfg);
    }

    public List<FigureCfg> GetAll()
    {
        return list;
    }
}
