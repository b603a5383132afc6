/*
 * Drives the loading screen: LoadData starts six coroutines together, and each one, once its data
 * is in, raises alreadyOverDataCount and calls LoadAllDataIsOver to update the label and slider.
 * Scene, skin and figure data arrive as JSON over WWW, hair entries are built in code, and face
 * data comes from ConfigManager.AddFace. The cloth step is a chain: server path, mesh list, body
 * vertices, then basic body vertices, ending in ClothManager setup; a failure anywhere in it
 * restarts from the server request. When the count reaches dataCount, InitModuleData bakes the
 * base mesh, starts the modules, tells the phone side and loads NewMainScene.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using DG.Tweening;

public class LoadUINew : BaseUI
{
    public UILabel LoadLabel;
    public UISlider LoadingSlider;
    int dataCount;
    /// <summary>
    /// Steps finished so far; reset to 0 in OnInit and only ever raised, by 1 per step or by 3 when
    /// the cloth chain ends.
    /// </summary>
    private int alreadyOverDataCount;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.LOADUI;
    }
    public override void OnInit()
    {
        // Resets the count so a fresh load starts from 0% of dataCount rather than from a leftover
        // total.
        alreadyOverDataCount = 0;
        // 8 steps in total: scene, hair, face, skin and figure add 1 each, and the cloth/body
        // chain adds 3 at its end. A new loader must raise this number or the scene opens early or
        // never.
        dataCount = 8;
        LoadLabel.text = 0 + "%";
        LoadingSlider.value = 0;
    }
    public override void OnLoad()
    {
        LoadData();
    }
    void LoadData()
    {
        // All six coroutines run side by side on this behaviour and may finish in any order;
        // nothing waits for another, and only the shared counter ties them together. The cloth
        // step starts from the overload without arguments, which is the server request.
        StartCoroutine(GetSceneConfig());
        StartCoroutine(GetHairConfig());
        StartCoroutine(GetAllClothCompressData());
        StartCoroutine(GetFaceConfig());
        StartCoroutine(GetSkinConfig());
        StartCoroutine(GetFigureConfig());
        Debug.Log(GlobeData.PlatformStr);
    }
    /// <summary>
    /// Called after every step finishes. The argument is only a label and is not used. With 4 of 8
    /// done, percent = (int)(4/8*100) = 50, shown as "50%" and a slider value of 0.5.
    /// </summary>
    public void LoadAllDataIsOver(string methodName)
    {
        // The count is cast to float before dividing; integer division would give 0 until every
        // step is done. Truncating to int means 1 of 8 shows 12% (12.5 cut down) and sets the
        // slider to 0.12.
        int percent = (int)(((float)alreadyOverDataCount / dataCount) * 100);
        LoadLabel.text = percent + "%";
        LoadingSlider.value = (float)percent / 100;
        // Steps count only on success and failed ones start again, so the setup runs only once
        // every step has reported in.
        if (alreadyOverDataCount >= dataCount)
        {
            InitModuleData();
        }
    }
    void InitModuleData()
    {
        // The base mesh is captured from the current scene first, and GlobeData.IsInit is set
        // before the asynchronous load of NewMainScene begins.
        InitBaseModel();
        GlobeData.InitLerp();
        TSingleton<ModuleManager>.Instance.Init("new");
        Debug.Log("全部模块数据初始化完成！");
        ExternalInteraction.Instance.UnityCallPhoneInitOver();
        Debug.Log("跳转MainScene");
        GlobeData.IsInit = true;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("NewMainScene");
    }
    void InitBaseModel()
    {
        // Looks up the object named BaseMesh and takes the first SkinnedMeshRenderer on it or its
        // children.
        GlobeData.BaseMesh = GameObject.Find("BaseMesh").transform.GetComponentInChildren<SkinnedMeshRenderer>();
        if (GlobeData.BaseMesh != null)
        {
            GlobeData.ListBaseMeshVer3 = new List<Vector3>();
            Mesh mesh = new Mesh();
            // BakeMesh writes the renderer's current skinned pose into the new mesh, so the stored
            // vertices are the deformed positions, not the rest pose of the shared mesh.
            GlobeData.BaseMesh.BakeMesh(mesh);
            // Reading mesh.vertices returns a new array each time, so it is fetched once before
            // the loop.
            Vector3[] vers = mesh.vertices;
            for (int i = 0; i < vers.Length; i++)
            {
                GlobeData.ListBaseMeshVer3.Add(new Vector3(vers[i].x, vers[i].y, vers[i].z));
            }
            Debug.Log("BaseMesh初始化完成！");
        }
        else
        {
            // With no renderer found it logs and calls itself again straight away, in the same
            // frame.
            Debug.Log("BaseMesh 空引用 重新加载！");
            InitBaseModel();
        }
    }
    IEnumerator GetSceneConfig()
    {
        WWW www = new WWW(GlobeData.SceneConfigUrl);
        yield return www;
        // On success the trimmed text goes through ConfigManager.AnalyticData into Scene, which is
        // not cleared first; on error the same coroutine is started again and this one ends.
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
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
    IEnumerator GetHairConfig()
    {
        // Yielding null defers the rest by one frame, so this step never completes inside the
        // LoadData call itself. No file or server is read: five fixed local entries are added.
        yield return null;
        Config cfg2 = new Config();
        cfg2.DataType = "本地";
        cfg2.mainImg = "hair_05";
        cfg2.model = "hair_05_new";
        cfg2.position = new Vector3(1.425195f, 0.2704584f, 0);
        cfg2.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f );
        cfg2.scale = new Vector3(1f,1f, 1f);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg2);
        Config cfg = new Config();
        cfg.DataType = "本地";
        cfg.mainImg = "hair_06";
        cfg.model = "hair_06_01";
        cfg.position = new Vector3(1.425195f, 0.2704584f, 0);
        cfg.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f);
        cfg.scale = new Vector3(1f, 1f, 1f);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg);
        Config cfg1 = new Config();
        cfg1.DataType = "本地";
        cfg1.mainImg = "hair_02";
        cfg1.model = "hair_02";
        cfg1.position = new Vector3(1.490197f, 0.2830068f, 0);
        // A Y rotation of -449.9996 is 270.0004 minus 720, the same angle as the other entries;
        // this entry differs from them only in position and scale.
        cfg1.rotation = new Vector3(-79.5064f, -449.9996f , 179.9995f);
        cfg1.scale = new Vector3(1, 1.036989f, 0.9624152f);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg1);

        Config cfg3 = new Config();
        cfg3.DataType = "本地";
        cfg3.mainImg = "hair_04_01";
        cfg3.model = "hair_04_01";
        cfg3.position = new Vector3(1.425195f, 0.2704584f, 0);
        cfg3.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f);
        cfg3.scale = new Vector3(1f,1f, 1f);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg3);

        Config cfg4 = new Config();
        cfg4.DataType = "本地";
        cfg4.mainImg = "hair_07";
        cfg4.model = "hair_06";
        cfg4.position = new Vector3(1.425195f, 0.2704584f, 0);
        cfg4.rotation = new Vector3(-79.5064f, 270.0004f, 179.9995f);
        cfg4.scale = new Vector3(1f,1f, 1f);
        TSingleton<ConfigManager>.Instance.Hair.Add(cfg4);
        alreadyOverDataCount++;
        LoadAllDataIsOver("GetHairConfig()");
    }
    /// <summary>
    /// Reads the mesh list from the local phone101.json under ConfigPath instead of the server,
    /// parses it the same way as GetJson and then goes on to GetBodyByFile. On error it restarts
    /// itself with true.
    /// </summary>
    public IEnumerator GetAllClothCompressData(bool isbool)
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "phone101.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text.Trim());
            // Cleared before filling, so a repeat run replaces the list instead of appending to
            // it.
            ClothManager.meshData.Clear();
            if (jd != null)
            {
                for (int i = 0; i < jd.Count; i++)
                {
                    ClothMeshData ms = new ClothMeshData();
                    ms.abq = new List<ClothAB>();
                    for (int k = 0; k < jd[i]["abq"].Count; k++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abq"][k]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abq"][k]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abq"][k]["B"].ToString());
                        ms.abq.Add(ab);
                    }
                    ms.abh = new List<ClothAB>();
                    for (int k = 0; k < jd[i]["abh"].Count; k++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abh"][k]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abh"][k]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abh"][k]["B"].ToString());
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
            StartCoroutine(GetAllClothCompressData(true));
        }
    }
    /// <summary>
    /// Asks the server for the path of the compressed mesh file, then fetches that file from
    /// LineSever. A failed request is logged and asked again.
    /// </summary>
    public IEnumerator GetAllClothCompressData()
    {
        // The request body is a small JSON object with type and name, encoded with the platform's
        // default encoding; passing a body makes WWW send a POST.
        JsonData data = new JsonData();
        data["type"] = "app_room_config";
        data["name"] = "app_room_config_persion";
        string content = JsonMapper.ToJson(data);
        byte[] contentBytes = System.Text.Encoding.Default.GetBytes(content);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        WWW www = new WWW(GlobeData.LineSeverFace, contentBytes, headers);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            JsonData datas = JsonMapper.ToObject(www.text.Trim());
            // The reply must hold data.value, a path that is appended to LineSever to form the
            // address of the mesh list.
            string url_in = datas["data"]["value"].ToString();
            StartCoroutine(GetJson(GlobeData.LineSever + url_in));
        }
        else
        {
            Debug.Log(www.error);
            StartCoroutine(GetAllClothCompressData());
        }
    }
    IEnumerator GetJson(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The mesh list is a JSON array with one object per cloth mesh. Each object has abq
            // and abh arrays of TYPE, A, B items, where A and B are comma-separated number strings
            // that StringToFloats turns into float arrays, plus string fields and an integer
            // Level.
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text);
            // Cleared here too, because a failure later in the chain restarts from the server
            // request and runs this parse again.
            ClothManager.meshData.Clear();
            if (jd != null)
            {
                for (int i = 0; i < jd.Count; i++)
                {
                    ClothMeshData ms = new ClothMeshData();
                    ms.abq = new List<ClothAB>();
                    for (int k = 0; k < jd[i]["abq"].Count; k++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abq"][k]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abq"][k]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abq"][k]["B"].ToString());
                        ms.abq.Add(ab);
                    }
                    ms.abh = new List<ClothAB>();
                    for (int k = 0; k < jd[i]["abh"].Count; k++)
                    {
                        ClothAB ab = new ClothAB();
                        ab.TYPE = jd[i]["abh"][k]["TYPE"].ToString();
                        ab.A = StringToFloats(jd[i]["abh"][k]["A"].ToString());
                        ab.B = StringToFloats(jd[i]["abh"][k]["B"].ToString());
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
            // Only after the list is built does the chain move on to the body vertices.
            StartCoroutine(GetBodyByFile());
        }
        else
        {
            Debug.Log(www.error);
            // A failure here goes back to the server request rather than retrying this URL.
            StartCoroutine(GetAllClothCompressData());
        }
    }
    IEnumerator GetBodyByFile()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "body.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // body.json is an object keyed "0", "1", "2" and so on, each holding [x, y, z]; Count
            // is the number of keys, so the keys must run from 0 without gaps, and key "0" fills
            // vers[0].
            JsonData abodyVtxJson = JsonMapper.ToObject(www.text);
            ClothManager.Instance.vers = new UnityEngine.Vector3[abodyVtxJson.Count];
            for (int i = 0; i < abodyVtxJson.Count; i++)
            {
                // These parses use the current culture, unlike StringToFloats, which fixes the
                // invariant one.
                float ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                float iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                float iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
                ClothManager.Instance.vers[i] = new UnityEngine.Vector3(ix, iy, iz);
            }
            StartCoroutine(GetBasicBodyByFile());
        }
        else
        {
            Debug.Log(www.error);
            // Errors here restart the whole chain from the server request, so the mesh list is
            // fetched again as well.
            StartCoroutine(GetAllClothCompressData());
        }
    }
    IEnumerator GetBasicBodyByFile()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "bodybasicVertex.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {// 返回加载的文本
            // Same layout as body.json; the result becomes ClothManager.bodyVers.
            JsonData abodyVtxJson = JsonMapper.ToObject(www.text);
            Vector3[] bodyBasicMesh = new UnityEngine.Vector3[abodyVtxJson.Count];
            for (int i = 0; i < abodyVtxJson.Count; i++)
            {
                float ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                float iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                float iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
                bodyBasicMesh[i] = new Vector3(ix, iy, iz);
            }
            // Both vers, set by GetBodyByFile, and bodyVers are in place before ClothBodyVertices
            // and Init run, which is why this setup sits at the end of the chain.
            ClothManager.Instance.bodyVers = bodyBasicMesh;
            ClothManager.Instance.ClothBodyVertices();
            ClothManager.Instance.Init();
            // Adds 3 at once, so finishing the cloth chain takes the bar from, say, 5 of 8 (62%)
            // straight to 8 of 8 (100%).
            alreadyOverDataCount+=3;
            LoadAllDataIsOver("GetAllClothCompressData()");
        }
        else
        {
            Debug.Log(www.error);
            StartCoroutine(GetAllClothCompressData());
        }
    }
    /// <summary>
    /// Parses a comma-separated list with '.' as the decimal mark whatever the culture. An empty or
    /// badly formed entry makes float.Parse throw.
    /// </summary>
    private float[] StringToFloats(string value)
    {
        // For example "0.5,1,2.25" gives {0.5, 1, 2.25}.
        string[] parts = value.Split(',');
        float[] floats = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            floats[i] = float.Parse(parts[i], System.Globalization.CultureInfo.InvariantCulture);
        }
        return floats;
    }
    IEnumerator GetFaceConfig()
    {
        // Waits half a second before ConfigManager.AddFace; nothing is downloaded in this step.
        yield return new WaitForSeconds(0.5f);
        TSingleton<ConfigManager>.Instance.AddFace();
        alreadyOverDataCount++;
        LoadAllDataIsOver("GetFaceConfig()");
    }
    IEnumerator GetSkinConfig()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "SkinConfig.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("皮肤数据读取完毕！");
            // Skin is cleared before adding, so a repeated load does not keep older skin entries;
            // Scene and FigureData are not cleared this way.
            TSingleton<ConfigManager>.Instance.Skin.ClearAll();
            TSingleton<ConfigManager>.Instance.Skin.AddAll(TSingleton<ConfigManager>.Instance.AnalyticData(www.text.Trim()));
            alreadyOverDataCount++;
            LoadAllDataIsOver("GetSkinConfig()");
        }
        else
        {
            Debug.Log(www.error);
            StartCoroutine(GetSkinConfig());
        }
    }
    IEnumerator GetFigureConfig()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "AppFigureConfig.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // Each figure entry has id, FigureType, ItemProfiles, icon and SetFigureData, a comma
            // string parsed with the invariant culture into FigureData.
            JsonData jd = LitJson.JsonMapper.ToObject(www.text.Trim());
            for (int i = 0; i < jd.Count; i++)
            {
                FigureCfg cfg = new FigureCfg();
                cfg.id = jd[i]["id"].ToString();
                cfg.FigureType = jd[i]["FigureType"].ToString();
                cfg.ItemProfiles = jd[i]["ItemProfiles"].ToString();
                string[] dataArr = jd[i]["SetFigureData"].ToString().Split(',');
                cfg.FigureData = new float[dataArr.Length];
                for(int j=0;j<dataArr.Length;j++)
                {
                    cfg.FigureData[j] = float.Parse(dataArr[j], System.Globalization.CultureInfo.InvariantCulture);
                }
                cfg.icon= jd[i]["icon"].ToString(); 
                // Entries are appended as they are parsed; FigureData is not emptied first.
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
}
