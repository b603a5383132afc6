/*
 * Runs the loading screen that fills the shared config and mesh stores before the main scene
 * opens. LoadData starts seven coroutines in one frame. Each one reads a local config file, a
 * server endpoint or fixed values into ConfigManager, ClothManager or GlobeData. On success it
 * adds to alreadyOverDataCount and calls LoadAllDataIsOver, while a failed request restarts its
 * coroutine instead of counting the step. The cloth chain reads phone101.json, body.json and
 * bodybasicVertex.json in sequence and counts as three steps. When the count reaches dataCount,
 * InitModuleData builds the base mesh data, primes the figure panel and loads NewMainScene
 * asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System.Text;
using System;
using System.Net;
using LitJson;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading-screen UI registered under EnumUIType.LOADUI. Its counters are changed only from
/// coroutines on this object, so every update runs on Unity's main thread.
/// </summary>
public class LoadUI : BaseUI
{

    /// <summary>
    /// Shows the percentage text written by LoadAllDataIsOver, e.g. "44%".
    /// </summary>
    public UILabel LoadLabel;
    /// <summary>
    /// Progress bar set to the same whole percentage divided by 100, so it moves in 0.01 steps from
    /// 0 to 1.
    /// </summary>
    public UISlider LoadingSlider;
    private int dataCount; //加载数据总数
    private int alreadyOverDataCount; //已经完成数据总数

    public override EnumUIType GetUIType()
    {
        return EnumUIType.LOADUI;
    }

    public override void OnInit()
    {
        alreadyOverDataCount = 0;
        // Nine must equal the sum of all increments: one each from the face, hair, skin, scene,
        // figure and user-figure steps, plus three from the cloth chain in GetBasicBodyByFile. If
        // a step is added or removed without changing this, loading either never reaches
        // InitModuleData or reaches it early.
        dataCount = 9;
        LoadLabel.text = "0%";
        LoadingSlider.value = 0;
    }



    public override void OnLoad()
    {
        LoadData();
    }

    /// <summary>
    /// 获得api集合的相关数据信息
    /// </summary>
    private void GetAppConfig()
    {
    }

    /// <summary>
    /// Starts every loading step at once. They run interleaved on this MonoBehaviour and finish in
    /// no fixed order, which is why completion is tracked by a counter rather than by sequence. The
    /// cloth step uses the bool overload, which reads the local phone101.json.
    /// </summary>
    private void LoadData()
    {
        //读取场景配置
        StartCoroutine(GetSceneConfig());

        //读取头发配置
        StartCoroutine(GetHairConfig());

        //读取衣服压缩数据
        StartCoroutine(GetAllClothCompressData(true));//获取本地压缩数据 

        //读取脸部配置
        StartCoroutine(GetFaceConfig());

        //读取皮肤配置
        StartCoroutine(GetSkinConfig());

        //读取身材配置
        StartCoroutine(GetFigureConfig());

        //获得用户的身材数据
        StartCoroutine(GetUserFigureData());

        Debug.Log(GlobeData.PlatformStr);
        
    }

    //显示界面加载数据情况

    public void LoadAllDataIsOver(string methodName)
    {
        // The float division keeps the fraction, and the int cast then floors it. Example: 4 of 9
        // done gives 4/9*100 = 44.4, shown as 44% with a slider value of 0.44; 9 of 9 gives
        // exactly 100.
        int overpercent = (int)((float)alreadyOverDataCount / dataCount * 100);
        LoadLabel.text = overpercent + "%";
        LoadingSlider.value = overpercent / 100f;
        // Because the test is >= rather than ==, every call made at or above the total reaches
        // InitModuleData.
        if (alreadyOverDataCount >= dataCount)
        {
            InitModuleData();
        }
    }

    //数据加载完成初始化项目数据 
    private void InitModuleData()
    {
        //初始化网格数据
        InitBaseModel();

        //老代码残留
        GlobeData.InitLerp();

        TSingleton<ModuleManager>.Instance.Init("new");

        //模拟好身材按钮被点击一次
        GlobeData.OnceOpenSunPanel = "accurate";
        // OnceOpenSunPanel is "accurate" only for this one open and is set back to "hair" after
        // CloseAllUI. OpenUI must come first, because GetOpenUI on the next line fetches the
        // instance this call creates.
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.SETROLEPROPERTYUI); //先实例化要双击面板
        // The opened panel is fetched as SetHeadUI and its AccurateScript.SetShenGao runs once
        // while the panel exists, before every UI is closed again.
        TSingleton<UIManager>.Instance.GetOpenUI<SetHeadUI>(EnumUIType.SETROLEPROPERTYUI).AccurateScript.SetShenGao();
        TSingleton<UIManager>.Instance.CloseAllUI(); //关闭面板

        //重置打开面板为头发
        GlobeData.OnceOpenSunPanel = "hair";

        Debug.Log("全部模块数据初始化完成！");

        //进入场景

        ExternalInteraction.Instance.UnityCallPhoneInitOver();

        Debug.Log("跳转MainScene");
        GlobeData.IsInit = true; //初始化模型完毕后设置 已经初始化为 true
        // Asynchronous load: this method returns before NewMainScene is active, with IsInit
        // already true and UnityCallPhoneInitOver already sent.
        SceneManager.LoadSceneAsync("NewMainScene");
    }

    //初始化基本网格数据
    private void InitBaseModel()
    {
        //读取底版模型  
        GlobeData.BaseMesh = GameObject.Find("BaseMesh").transform.GetComponentInChildren<SkinnedMeshRenderer>();
        //初始化底版顶点坐标  
        if (GlobeData.BaseMesh != null)
        {
            // BakeMesh snapshots the skinned renderer's current deformed shape into a new Mesh, so
            // the list holds posed vertex positions rather than those of the unskinned source
            // mesh.
            GlobeData.ListBaseMeshVer3 = new List<Vector3>();
            Mesh basemesh = new Mesh();
            GlobeData.BaseMesh.BakeMesh(basemesh);
            Vector3[] vertexs = basemesh.vertices;
            for (int i = 0; i < vertexs.Length; i++)
            {
                // List index i matches baked vertex index i, and each entry is a separate Vector3
                // value.
                GlobeData.ListBaseMeshVer3.Add(new Vector3(vertexs[i].x, vertexs[i].y, vertexs[i].z));
            }
            Debug.Log("BaseMesh初始化完成！");
        }
        else
        {
            Debug.Log("BaseMesh 空引用 重新加载！");
            // Calls itself again at once when GetComponentInChildren finds no SkinnedMeshRenderer.
            InitBaseModel();
        }
    }

    //获取脸部配置
    IEnumerator GetFaceConfig()
    {
        // Waits half a second of scaled game time before AddFace, so this step cannot finish
        // before that delay even though all steps start in the same frame.
        yield return new WaitForSeconds(0.5f); //延迟 一般情况下会导致报错..
        TSingleton<ConfigManager>.Instance.AddFace();  
        alreadyOverDataCount++;
        LoadAllDataIsOver("GetFaceConfig()");
    }

    //获取头发配置
    IEnumerator GetHairConfig()
    {
        // Waits one frame, then adds five fixed local hair entries in the order written below.
        // Hair is not cleared first, so running this twice would append a second set.
        yield return null;
        Config cfg2 = new Config();
        cfg2.DataType = "本地";
        cfg2.mainImg = "hair_05";
        cfg2.model = "hair_05_new";
        cfg2.position = new Vector3(1.425195f ,0.2704584f ,0f);
        cfg2.rotation = new Vector3(-79.5064f,270.0004f,179.9995f);
        cfg2.scale = new Vector3(1,1,1);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg2);

        Config cfg = new Config();
        cfg.DataType = "本地";
        cfg.mainImg = "hair_06";
        cfg.model = "hair_06_01";
        cfg.position = new Vector3(1.425195f, 0.2704584f, 0f);
        cfg.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f);
        cfg.scale = new Vector3(1, 1, 1);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg);

        Config cfg1 = new Config();
        cfg1.DataType = "本地";
        cfg1.mainImg = "hair_02";
        cfg1.model = "hair_02";
        cfg1.position = new Vector3(1.490197f, 0.2830068f, 0f);
        // -449.9996 degrees is the same angle as the 270.0004 used by the other entries (-449.9996
        // + 720 = 270.0004). This entry differs from them only in position and scale.
        cfg1.rotation = new Vector3(-79.5064f, -449.9996f, 179.9995f);
        cfg1.scale = new Vector3(1,1.036989f,0.9624152f);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg1);

        Config cfg3 = new Config();
        cfg3.DataType = "本地";
        cfg3.mainImg = "hair_04_01";
        cfg3.model = "hair_04_01";
        cfg3.position = new Vector3(1.425195f, 0.2704584f, 0f);
        cfg3.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f);
        cfg3.scale = new Vector3(1,1,1);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg3);

        Config cfg4 = new Config();
        cfg4.DataType = "本地";
        cfg4.mainImg = "hair_07";
        // mainImg and model are separate names: this entry pairs image hair_07 with model hair_06.
        cfg4.model = "hair_06";
        cfg4.position = new Vector3(1.425195f, 0.2704584f, 0f);
        cfg4.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f);
        cfg4.scale = new Vector3(1, 1, 1);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg4);

        alreadyOverDataCount++;
        LoadAllDataIsOver("GetHairConfig()");
    }

    //获取皮肤配置
    IEnumerator GetSkinConfig()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "SkinConfig.json");
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            Debug.Log("皮肤数据读取完毕！");
            // Skin is cleared before AddAll, so each successful read replaces the list instead of
            // adding to it.
            TSingleton<ConfigManager>.Instance.Skin.ClearAll();
            TSingleton<ConfigManager>.Instance.Skin.AddAll(TSingleton<ConfigManager>.Instance.AnalyticData(www.text.Trim()));
            alreadyOverDataCount++;
            LoadAllDataIsOver("GetSkinConfig()");
        }
        else
        {
            Debug.Log(www.error);
            // A read error starts a fresh copy of this coroutine and the current one ends. The
            // step is not counted until a read succeeds.
            StartCoroutine(GetSkinConfig());
        }
    }

    //获取场景配置
    IEnumerator GetSceneConfig()
    {
        //先连接URL  访问Url后返回接口真正地址
        WWW lookup = new WWW(GlobeData.SceneConfigUrl);
        yield return lookup;
        if (String.IsNullOrEmpty(lookup.error))
        {
            // The lookup reply must be a JSON object with a "code" field, and any value other than
            // "200" restarts the whole lookup. On "200", its "path" field is used as the address
            // for the second request.
            JsonData data = JsonMapper.ToObject(lookup.text.Trim());
            if (data["code"].ToString() != "200")
            {
                Debug.Log("未找到sceneConfigUrl");
                StartCoroutine(GetSceneConfig());
            }
            else
            {
                // The real config address is kept apart from the lookup URL, so a retry asks the
                // lookup again for it.
                string configUrl = data["path"].ToString();
                //大概理解，先加载接口访问一次，然后在把它取出进行第二次加载
                WWW www = new WWW(configUrl);
                yield return www;
                if (String.IsNullOrEmpty(www.error))
                {
                    // Scene is not cleared before AddAll, unlike Skin. Only a successful second
                    // request reaches this line, and the coroutine ends right after it.
                    TSingleton<ConfigManager>.Instance.Scene.AddAll(TSingleton<ConfigManager>.Instance.AnalyticData(www.text.Trim()));
                    alreadyOverDataCount++;
                    LoadAllDataIsOver("GetSceneConfig()");
                }
                else
                {
                    Debug.Log(www.error);
                    StartCoroutine(GetSceneConfig());
                }
            }
        }
        else
        {
            Debug.Log(lookup.error);
            StartCoroutine(GetSceneConfig());
        }
    }

    /// <summary>
    /// Reads AppFigureConfig.json, a JSON array of objects, and appends one FigureCfg per element
    /// to ConfigManager.FigureData. Each object is read for id, FigureType, ItemProfiles,
    /// SetFigureData and icon.
    /// </summary>
    IEnumerator GetFigureConfig()
    {
        //图片在手机上

        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "AppFigureConfig.json");
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            JsonData data = JsonMapper.ToObject(www.text.Trim());
            for (int i = 0; i < data.Count; i++)
            {
                FigureCfg cfg = new FigureCfg();
                cfg.id = data[i]["id"].ToString();
                cfg.FigureType = data[i]["FigureType"].ToString();
                cfg.ItemProfiles = data[i]["ItemProfiles"].ToString();
                // SetFigureData is a comma-separated list of floats. float.Parse throws on an empty
                // entry, which would stop this coroutine without retrying or counting.
                string[] dataArr = data[i]["SetFigureData"].ToString().Split(',');
                cfg.FigureData = new float[dataArr.Length];
                for (int s = 0; s < dataArr.Length; s++)
                {
                    // InvariantCulture makes '.' the decimal separator whatever the device locale.
                    // Example: "0.5,1.2" gives FigureData {0.5, 1.2}, and the array length always
                    // equals the number of comma-separated items.
                    cfg.FigureData[s] = float.Parse(dataArr[s], System.Globalization.CultureInfo.InvariantCulture);
                }
                cfg.icon = data[i]["icon"].ToString();
                TSingleton<ConfigManager>.Instance.FigureData.Add(cfg);
            }

            alreadyOverDataCount++;
            LoadAllDataIsOver("GetFigureConfig()");
        }
        else
        {
            Debug.Log(www.error);
            StartCoroutine(GetFigureConfig());
        }
    }





    /// <summary>
    /// 获得当前用户的信息
    /// </summary>
    IEnumerator GetUserFigureData()
    {
        //为防止uid没有 强制调用 反着获取用户信息
        ExternalInteraction.Instance.UnityGetUserByPhone();

        // Stays empty when parsing succeeds. It only adds text to the label passed to
        // LoadAllDataIsOver.
        string expstr = string.Empty;
        // GlobeData.User is read in the same frame as the UnityGetUserByPhone call, so only a
        // value already present now is used. With no user, the request is skipped and the step
        // still counts, so loading can finish.
        if (!string.IsNullOrEmpty(GlobeData.User))
        {
            Debug.Log("开始读取身材数据 用户：" + GlobeData.User);
            WWWForm form = new WWWForm();
            // The form makes WWW send a POST; the user id travels in the URL path, not in the
            // form.
            form.AddField("getFigureData", "null");
            string url = GlobeData.ServerUrl + "u/getFigureData/v1.0/" + GlobeData.User;
            Debug.Log(url);
            WWW www = new WWW(url, form);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.text);
                JsonData data = JsonMapper.ToObject(www.text.Trim());
                if (data["code"].ToString() != "200")
                {
                    // A non-200 code counts the step as done with the base figure, as a parse
                    // failure does, so loading still reaches 100%.
                    Debug.Log("后台数据异常！不能正常初始化用户身材数据！");
                    alreadyOverDataCount++;
                    LoadAllDataIsOver("GetUserFigureData() 后台数据异常！");
                }
                else
                {
                    try
                    {
                        // Each of the four fields is optional: a missing or null key keeps the
                        // GlobeData value already held. A value that float.Parse rejects jumps to
                        // the catch, leaving fields parsed before it set and the rest unchanged.
                        if (ConfigManager.JsonDataContainsKey(data["data"], "height") && data["data"]["height"] != null)
                        {
                            GlobeData.UserShenGao = float.Parse(data["data"]["height"].ToString());
                        }
                        if (ConfigManager.JsonDataContainsKey(data["data"], "chest") && data["data"]["chest"] != null)
                        {
                            GlobeData.UserXiongWei = float.Parse(data["data"]["chest"].ToString());
                        }
                        if (ConfigManager.JsonDataContainsKey(data["data"], "waist") && data["data"]["waist"] != null)
                        {
                            GlobeData.UserYaoWei = float.Parse(data["data"]["waist"].ToString());
                        }
                        if (ConfigManager.JsonDataContainsKey(data["data"], "hip") && data["data"]["hip"] != null)
                        {
                            GlobeData.UserTunWei = float.Parse(data["data"]["hip"].ToString());
                        }
                        Debug.Log(GlobeData.UserShenGao);
                    }
                    catch
                    {
                        expstr = " 身材数据未能正确解析！";
                    }
                    // Reached after both a clean parse and a caught failure, so the step always
                    // counts once the server answered with code 200.
                    alreadyOverDataCount++;
                    LoadAllDataIsOver("GetUserFigureData()" + expstr);
                }
            }
            else
            {
                Debug.Log(www.error);
                // A network error restarts the coroutine from the top, including another
                // UnityGetUserByPhone call.
                StartCoroutine(GetUserFigureData());
            }
        }
        else
        {
            alreadyOverDataCount++;
            LoadAllDataIsOver("GetUserFigureData() 用户未登录无法获得身材数据！");
        }
    }

    //辅助函数 字符串分割转换为 float 数组
    float[] StringToFloats(string value)
    {
        // Splits on commas and parses each piece with InvariantCulture. Example: "1.5,-2,3e-1"
        // gives {1.5, -2, 0.3}. An empty piece, for example from an empty input, makes float.Parse
        // throw.
        string[] valueStrs = value.Split(',');
        float[] fs = new float[valueStrs.Length];
        for (int i = 0; i < valueStrs.Length; i++)
        {
            fs[i] = float.Parse(valueStrs[i], System.Globalization.CultureInfo.InvariantCulture);
        }
        return fs;
    }



    /// <summary>
    /// （首次加载程序时加载所有衣服压缩网格信息）远程读取json
    /// </summary>
    public IEnumerator GetAllClothCompressData()
    {
        // Remote variant: reads the cloth list from GlobeData.GetClothManagerDataUrl, then runs
        // the same body-vertex chain as the local overload. Unlike the local overload, it parses
        // the text without trimming it.
        WWW www = new WWW(GlobeData.GetClothManagerDataUrl); //先保持原有程序 方便别的方式哪里依然可以调用
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            JsonData jd = JsonMapper.ToObject(www.text);
            // meshData is cleared before filling, so a repeated or retried load replaces the list
            // rather than doubling it.
            ClothManager.meshData.Clear();
            if (jd != null)
            {
                for (int i = 0; i < jd.Count; i++)
                {
                    ClothMeshData ms = new ClothMeshData();
                    ms.abq = new List<ClothAB>();
                    // abq and abh elements share one format: TYPE, plus A and B, each a
                    // comma-separated float string turned into an array by StringToFloats.
                    for (int s = 0; s < jd[i]["abq"].Count; s++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abq"][s]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abq"][s]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abq"][s]["B"].ToString());
                        ms.abq.Add(ab);
                    }
                    ms.abh = new List<ClothAB>();
                    for (int s = 0; s < jd[i]["abh"].Count; s++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abh"][s]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abh"][s]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abh"][s]["B"].ToString());
                        ms.abh.Add(ab);
                    }
                    ms.Name = jd[i]["Name"].ToString();
                    ms.Pos = jd[i]["Pos"].ToString();
                    ms.HPos = jd[i]["HPos"].ToString();
                    ms.LingKou = jd[i]["LingKou"].ToString();
                    ms.XiShu = jd[i]["XiShu"].ToString();
                    // The explicit cast reads Level as a JSON integer.
                    ms.Level = (int)jd[i]["Level"];
                    ClothManager.meshData.Add(ms);
                }
            }
            Debug.Log("压缩网格列表初始化完毕！");

            // The cloth step is not counted here. Counting waits for GetBasicBodyByFile at the end
            // of the chain.
            StartCoroutine(GetBodyByFile());

        }
        else
        {
            Debug.Log(www.error);
            StartCoroutine(GetAllClothCompressData());
        }
    }
    /// <summary>
    /// （首次加载程序时加载所有衣服压缩网格信息）本地读取json
    /// </summary>
    public IEnumerator GetAllClothCompressData(bool isbool)
    {
        // Local variant used by LoadData. The bool only selects this overload, and its value is
        // not read. Apart from reading phone101.json under ConfigPath and trimming the text, it
        // builds meshData the same way as the remote variant.
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "phone101.json");
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            JsonData jd = JsonMapper.ToObject(www.text.Trim());
            ClothManager.meshData.Clear();
            if (jd != null)
            {
                for (int i = 0; i < jd.Count; i++)
                {
                    ClothMeshData ms = new ClothMeshData();
                    ms.abq = new List<ClothAB>();
                    for (int s = 0; s < jd[i]["abq"].Count; s++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abq"][s]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abq"][s]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abq"][s]["B"].ToString());
                        ms.abq.Add(ab);
                    }
                    ms.abh = new List<ClothAB>();
                    for (int s = 0; s < jd[i]["abh"].Count; s++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abh"][s]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abh"][s]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abh"][s]["B"].ToString());
                        ms.abh.Add(ab);
                    }
                    ms.Name = jd[i]["Name"].ToString();
                    ms.Pos = jd[i]["Pos"].ToString();
                    ms.HPos = jd[i]["HPos"].ToString();
                    ms.LingKou = jd[i]["LingKou"].ToString();
                    ms.XiShu = jd[i]["XiShu"].ToString();
                    ms.Level = (int)jd[i]["Level"];
                    ClothManager.meshData.Add(ms);
                }
            }
            Debug.Log("压缩网格列表初始化完毕！");

            StartCoroutine(GetBodyByFile());

        }
        else
        {
            Debug.Log(www.error);
            // A read error retries this local overload, not the remote one.
            StartCoroutine(GetAllClothCompressData(true));
        }
    }

    /// <summary>
    /// body.json is a JSON object keyed "0", "1", … with a three-number array per key. Count is the
    /// number of keys, and a key must exist for each i from 0 to Count-1. Example:
    /// {"0":[0.1,0.2,0.3]} makes vers a one-element array holding (0.1, 0.2, 0.3).
    /// </summary>
    IEnumerator GetBodyByFile()
    {
        //身体顶点
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "body.json");
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            JsonData abodyVtxJson = JsonMapper.ToObject(www.text);
            ClothManager.Instance.vers = new Vector3[abodyVtxJson.Count];
            for (int i = 0; i < abodyVtxJson.Count; i++)
            {
                float ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                float iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                float iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
                ClothManager.Instance.vers[i] = new Vector3(ix, iy, iz);
            }

            // The chain moves on to the basic body vertices only after vers has been filled.
            StartCoroutine(GetBasicBodyByFile());
        }
        else
        {
            Debug.Log(www.error);
            // A failure reading body.json restarts the local phone101.json loader that started
            // this chain.
            StartCoroutine(GetAllClothCompressData(true));
        }
    }


    /// <summary>
    /// Reads bodybasicVertex.json, in the same keyed format as body.json, into a local array. It
    /// assigns that array to bodyVers in one step after parsing every vertex, so ClothBodyVertices
    /// and Init both run with vers and bodyVers already set.
    /// </summary>
    IEnumerator GetBasicBodyByFile()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "bodybasicVertex.json");
        yield return www;
        if (String.IsNullOrEmpty(www.error))
        {
            JsonData abodyVtxJson = JsonMapper.ToObject(www.text);
            Vector3[] bodyBasicMesh = new Vector3[abodyVtxJson.Count];
            for (int i = 0; i < abodyVtxJson.Count; i++)
            {
                float ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                float iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                float iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());

                bodyBasicMesh[i] = new Vector3(ix, iy, iz);
            }
            ClothManager.Instance.bodyVers = bodyBasicMesh;
            ClothManager.Instance.ClothBodyVertices();
            ClothManager.Instance.Init();//一开始就初始化ClothManager
            // Adds three because this chain (phone101.json, body.json, bodybasicVertex.json)
            // accounts for three of the nine steps in dataCount.
            alreadyOverDataCount += 3;
            LoadAllDataIsOver("GetAllClothCompressData()");
        }
        else
        {
            Debug.Log(www.error);
            // The same applies here: a failure on bodybasicVertex.json restarts the whole local
            // cloth chain.
            StartCoroutine(GetAllClothCompressData(true));
        }
    }
    /// <summary>
    /// post提交
    /// </summary>
    /// <param name="postUrl">地址</param>
    /// <param name="paramData">参数</param>
    /// <param name="dataEncode">编码</param>
    /// <returns></returns>
    private string PostWebRequest(string postUrl, string paramData, Encoding dataEncode)
    {
        // Blocking POST through HttpWebRequest. paramData is encoded with dataEncode and sent as
        // form-urlencoded with a matching ContentLength, and the reply is read with
        // Encoding.Default. Any exception is logged and an empty string is returned, so an empty
        // result can mean either a failure or an empty reply.
        string ret = string.Empty;
        try
        {
            byte[] byteArray = dataEncode.GetBytes(paramData); //转化
            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
            webReq.Method = "POST";
            webReq.ContentType = "application/x-www-form-urlencoded";

            webReq.ContentLength = byteArray.Length;
            Stream newStream = webReq.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);//写入参数
            newStream.Close();
            HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.Default);
            ret = sr.ReadToEnd();
            sr.Close();
            response.Close();
            newStream.Close();
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
        return ret;
    }


}
