/*
 * Holds the app's configuration collections as a singleton and fills them from loaded JSON text.
 * Init opens the loading UI and asks LoadManager for "AppFigureConfig", whose callback parses a
 * top-level JSON array into FigureData. Four loader callbacks fill Face, Hair, Skin and Scene and
 * each bump StepCount; once it reaches four, its setter starts the GetSkinConfig coroutine. That
 * coroutine reloads Skin from SkinConfig.json and then initialises ModuleManager. AnalyticData
 * turns a response holding a "data" array into Config entries, using JsonDataContainsKey to skip
 * absent or null fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ConfigManager : TSingleton<ConfigManager>
{
    public FigureCfgs FigureData;
    public HairConfigs Hair;
    public FaceConfigs Face;
    public SkinConfigs Skin;
    public SceneConfigs Scene;
    public bool IsInit;

    private int initStep = 0;
    /// <summary>
    /// Counts finished loader callbacks; the StepCount setter compares it against four.
    /// </summary>
    private int stepCount = 0;
    /// <summary>
    /// All collections exist from construction, so Add and AddAll calls in the callbacks work
    /// before any data has arrived.
    /// </summary>
    public ConfigManager()
    {
        Hair = new HairConfigs();
        Face = new FaceConfigs();
        Skin = new SkinConfigs();
        Scene = new SceneConfigs();
        FigureData = new FigureCfgs();
    }

    public void Init()
    {
        TSingleton<UIManager>.Instance.OpenLoadingUI();
        TSingleton<LoadManager>.Instance.LoadConfig( "AppFigureConfig", GetAppFigureConfig);
    }

    /// <summary>
    /// Every assignment of four or more starts the coroutine. A fifth increment, for example,
    /// starts a second fetch of SkinConfig.json.
    /// </summary>
    public int StepCount
    {
        get { return stepCount; }
        set
        {
            stepCount = value;
            if (stepCount >= 4)
            {
                // The coroutine runs on ExternalInteraction.Instance, whose StartCoroutine hosts
                // it.
                ExternalInteraction.Instance.StartCoroutine(GetSkinConfig());
            }
        }
    }

    /// <summary>
    /// The str argument is not read; five fixed entries are appended instead. Each texture value is
    /// a name prefix ending in an underscore.
    /// </summary>
    private void GetFaceConfig(string str)
    {
        Config config = new Config();
        config.imgUrl = "icon_head";
        config.model = "head_head";
        config.texture = "head_";
        Face.Add(config);

        Config config1 = new Config();
        config1.imgUrl = "icon_biaozhun";
        config1.model = "head_biaozhun";
        config1.texture = "biaozhun_";
        Face.Add(config1);

        Config config2 = new Config();
        config2.imgUrl = "icon_fanbingbing";
        config2.model = "head_fanbingbing";
        config2.texture = "fanbingbing_";
        Face.Add(config2);

        Config config3 = new Config();
        config3.imgUrl = "icon_liushishi";
        config3.model = "head_liushishi";
        config3.texture = "liushishi_";
        Face.Add(config3);

        Config config4 = new Config();
        config4.imgUrl = "icon_laowai";
        config4.model = "head_laowai";
        config4.texture = "laowai_";
        Face.Add(config4);

        StepCount++;
    }
    private void GetHairConfig(string str)
    {
        // AddAll appends to whatever Hair already holds, so a second call keeps the earlier
        // entries alongside the new ones.
        Hair.AddAll(AnalyticData(str));
        StepCount++;
    }
    /// <summary>
    /// Entries added here are replaced once GetSkinConfig runs, because the coroutine clears Skin
    /// before reloading it.
    /// </summary>
    private void GetSkinConfig(string str)
    {
        Skin.AddAll(AnalyticData(str));
        StepCount++;
    }
    private void GetSceneConfig(string str)
    {
        Scene.AddAll(AnalyticData(str));
        // This fixed scene entry is appended after the parsed ones, so it always ends up last in
        // Scene.
        Config config = new Config();
        config.imgUrl = "3d";
        config.model = "scene_01";
        config.mainImg = "Icon-X.png";
        Scene.Add(config);
        StepCount++;
    }
    /// <summary>
    /// Clearing first means repeated calls leave exactly five entries, whereas GetFaceConfig and
    /// GetFaceConfigByServer append on every call.
    /// </summary>
    public void AddFace()
    {
        Face.ClearAll();

        Config config = new Config();
        config.imgUrl = "icon_head";
        config.model = "head_head";
        config.texture = "head_";
        Face.Add(config);

        Config config1 = new Config();
        config1.imgUrl = "icon_biaozhun";
        config1.model = "head_biaozhun";
        config1.texture = "biaozhun_";
        Face.Add(config1);

        Config config2 = new Config();
        config2.imgUrl = "icon_fanbingbing";
        config2.model = "head_fanbingbing";
        config2.texture = "fanbingbing_";
        Face.Add(config2);

        Config config3 = new Config();
        config3.imgUrl = "icon_liushishi";
        config3.model = "head_liushishi";
        config3.texture = "liushishi_";
        Face.Add(config3);

        Config config4 = new Config();
        config4.imgUrl = "icon_laowai";
        config4.model = "head_laowai";
        config4.texture = "laowai_";
        Face.Add(config4);
    }
    /// <summary>
    /// This adds the same five entries as GetFaceConfig but does not touch StepCount, so it never
    /// counts toward the four-step trigger.
    /// </summary>
    private void GetFaceConfigByServer(string str)
    {
        Config config = new Config();
        config.imgUrl = "icon_head";
        config.model = "head_head";
        config.texture = "head_";
        Face.Add(config);

        Config config1 = new Config();
        config1.imgUrl = "icon_biaozhun";
        config1.model = "head_biaozhun";
        config1.texture = "biaozhun_";
        Face.Add(config1);

        Config config2 = new Config();
        config2.imgUrl = "icon_fanbingbing";
        config2.model = "head_fanbingbing";
        config2.texture = "fanbingbing_";
        Face.Add(config2);

        Config config3 = new Config();
        config3.imgUrl = "icon_liushishi";
        config3.model = "head_liushishi";
        config3.texture = "liushishi_";
        Face.Add(config3);

        Config config4 = new Config();
        config4.imgUrl = "icon_laowai";
        config4.model = "head_laowai";
        config4.texture = "laowai_";
        Face.Add(config4);

    }


    private void GetSceneConfigByServer(string str)
    {
        Scene.AddAll(AnalyticData(str));
        Config config = new Config();
        config.imgUrl = "3d";
        config.model = "scene_01";
        config.mainImg = "Icon-X.png";
        Scene.Add(config);
        // This starts the skin fetch directly rather than through StepCount.
        ExternalInteraction.Instance.StartCoroutine(GetSkinConfig());
    }

    /// <summary>
    /// The text must parse to an object with a "data" array; one Config is produced per element.
    /// Fields that are absent or null stay at their defaults.
    /// </summary>
    public List<Config> AnalyticData(string json)
    {
        JsonData jd = JsonMapper.ToObject(json.Trim());
        List<Config> configs = new List<Config>();
        for (int i = 0; i < jd["data"].Count; i++)
        {
            Config config = new Config();

            if (JsonDataContainsKey(jd["data"][i], "productId") && jd["data"][i]["productId"] != null)
            {
                config.productId = jd["data"][i]["productId"].ToString();
            }

            if (JsonDataContainsKey(jd["data"][i], "mainImg") && jd["data"][i]["mainImg"] != null)
            {
                config.mainImg = jd["data"][i]["mainImg"].ToString();
            }

            // When "sku" has several elements, later ones overwrite earlier values. For example,
            // skus with imgUrl "a" and then "b" leave imgUrl as "b".
            if (JsonDataContainsKey(jd["data"][i], "sku") && jd["data"][i]["sku"] != null)
            {
                for (int j = 0; j < jd["data"][i]["sku"].Count; j++)
                {
                    if (JsonDataContainsKey(jd["data"][i]["sku"][j], "imgUrl") && jd["data"][i]["sku"][j]["imgUrl"] != null)
                    {
                        config.imgUrl = jd["data"][i]["sku"][j]["imgUrl"].ToString();
                    }

                    if (JsonDataContainsKey(jd["data"][i]["sku"][j], "texture") && jd["data"][i]["sku"][j]["texture"] != null)
                    {
                        config.texture = jd["data"][i]["sku"][j]["texture"].ToString();
                    }

                    if (JsonDataContainsKey(jd["data"][i]["sku"][j], "model") && jd["data"][i]["sku"][j]["model"] != null)
                    {
                        config.model = jd["data"][i]["sku"][j]["model"].ToString();
                    }
                }
            }

            if (JsonDataContainsKey(jd["data"][i], "position") && jd["data"][i]["position"] != null)
            {
                // A non-empty array must hold at least three numbers, because indices 0 to 2 are
                // read. float.Parse without a culture argument uses the current culture here.
                if(jd["data"][i]["position"].Count > 0)
                {
                    config.position = new Vector3(float.Parse(jd["data"][i]["position"][0].ToString()), float.Parse(jd["data"][i]["position"][1].ToString()), float.Parse(jd["data"][i]["position"][2].ToString()));
                }
            }
            if (JsonDataContainsKey(jd["data"][i], "rotation") && jd["data"][i]["rotation"] != null)
            {
                if (jd["data"][i]["rotation"].Count > 0)
                {
                    config.rotation = new Vector3(float.Parse(jd["data"][i]["rotation"][0].ToString()), float.Parse(jd["data"][i]["rotation"][1].ToString()), float.Parse(jd["data"][i]["rotation"][2].ToString()));
                }
            }
            if (JsonDataContainsKey(jd["data"][i], "scale") && jd["data"][i]["scale"] != null)
            {
                if (jd["data"][i]["scale"].Count > 0)
                {
                    config.scale = new Vector3(float.Parse(jd["data"][i]["scale"][0].ToString()), float.Parse(jd["data"][i]["scale"][1].ToString()), float.Parse(jd["data"][i]["scale"][2].ToString()));
                }
            }
            configs.Add(config);
        }
        return configs;
    }

    public IEnumerator GetSkinConfig()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "SkinConfig.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Skin.ClearAll();
            Skin.AddAll(AnalyticData(www.text.Trim()));
            TSingleton<ModuleManager>.Instance.Init();
        }
        else
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// This replaces FigureData outright. Each array element must carry id, FigureType,
    /// ItemProfiles, SetFigureData and icon, since every one is read without a key check.
    /// </summary>
    private void GetAppFigureConfig(string str)
    {
        FigureData = new FigureCfgs();
        JsonData jd = JsonMapper.ToObject(str.Trim());
        for (int i = 0; i < jd.Count; i++)
        {
            FigureCfg figureCfg = new FigureCfg();
            figureCfg.id = jd[i]["id"].ToString();
            figureCfg.FigureType = jd[i]["FigureType"].ToString();
            figureCfg.ItemProfiles = jd[i]["ItemProfiles"].ToString();
            // SetFigureData is a comma list. "0.5,1,2" becomes [0.5f, 1f, 2f], parsed with the
            // invariant culture so "." is always the decimal mark.
            string[] dataArr = jd[i]["SetFigureData"].ToString().Split(',');
            figureCfg.FigureData = new float[dataArr.Length];
            for (int j = 0; j < dataArr.Length; j++)
            {
                figureCfg.FigureData[j] = float.Parse(dataArr[j], System.Globalization.CultureInfo.InvariantCulture);
            }
            figureCfg.icon = jd[i]["icon"].ToString();
            this.FigureData.Add(figureCfg);
        }
    }

    /// <summary>
    /// "1,2,3" gives (1, 2, 3). A string with fewer than three parts throws when a missing index is
    /// read.
    /// </summary>
    private Vector3 AnalysisVector3ByString(string str)
    {
        string[] strs = str.Split(',');
        float x = float.Parse(strs[0]);
        float y = float.Parse(strs[1]);
        float z = float.Parse(strs[2]);
        return new Vector3(x,y,z);
    }

    /// <summary>
    /// This returns false for null data and for non-object data such as arrays. A key that is
    /// present with a null value still returns true, which is why callers also test for null.
    /// </summary>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        bool result = false;
        if (data == null)
            return result;
        if (!data.IsObject)
            return result;
        System.Collections.IDictionary dictionary = data as System.Collections.IDictionary;
        if (dictionary == null)
            return result;
        if (dictionary.Contains(key))
        {
            result = true;
        }
        return result;
    }
}
