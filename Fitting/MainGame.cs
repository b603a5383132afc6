/*
 * Loads the cloth and body data this scene needs and keeps a snapshot of the base mesh's vertices.
 * Start runs three coroutines in a chain. Each one reads a JSON file from LoadManager's ConfigPath
 * and starts the next only if its own download had no error. The cloth and body data go to
 * ClothManager, and the last step calls ClothManager's ClothBodyVertices and then its Init. On
 * destroy or quit, ClothManager.ClothDressBodyOld is called.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MainGame : BaseUI
{
    /// <summary>
    /// Set only in Awake, so Instance is null until an instance has woken, and it points to
    /// whichever instance woke last.
    /// </summary>
    private static MainGame instance;

    public static MainGame Instance {
        get {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public SkinnedMeshRenderer BaseMesh;
    public List<Vector3> ListBaseMeshVer3;
    public List<Vector3> lerpList;
    public GameObject _cube;

    public string testData;

    void Start()
    {   
        // The coroutine runs only up to its first yield here, so the lists below are created
        // before any downloaded data is handled.
        StartCoroutine(getTestFile());
        ListBaseMeshVer3 = new List<Vector3>();
        lerpList = new List<Vector3>();
        //暂定大概分配500M
        Caching.maximumAvailableDiskSpace = 524288000L; 
        // InitBaseModel must run before InitLerp, because InitLerp subtracts ListBaseMeshVer3
        // entry by entry.
        InitBaseModel();
        InitLerp();
        TSingleton<ConfigManager>.Instance.Init();
    }

    IEnumerator getTestFile()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "phone101.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            ClothConst.Decode(www.text.ToString());
            // The downloaded text passes through ClothConst.Decode before LitJson parses it.
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(ClothConst.Decode(www.text.ToString()));
            // Clearing first means a reload replaces the cloth list rather than appending to it.
            ClothManager.meshData.Clear();
            if (jd != null)
            {
                for (int i = 0; i < jd.Count; i++)
                {
                    ClothMeshData ms = new ClothMeshData();
                    ms.abq = new List<ClothAB>();
                    // Each entry has abq and abh arrays whose items carry TYPE and comma-separated
                    // A and B strings, which StringToFloats turns into float arrays.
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
                    // The explicit cast needs Level to be stored as an integer in the JSON.
                    ms.Level = (int)jd[i]["Level"];
                    ClothManager.meshData.Add(ms);
                }
            }
            // The body file is only fetched after the cloth data is parsed, so an error at any
            // step stops every later step.
            StartCoroutine(getTestFileBody());
        }
        else
        {
             Debug.Log(www.error);
        }
    }

    IEnumerator getTestFileBody()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "body.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            LitJson.JsonData abodyVtxJson = LitJson.JsonMapper.ToObject(www.text);
            // body.json is an object keyed "0", "1", ... with one three-number array per key. Keys
            // are looked up by index, so they must run from 0 to Count - 1 with no gaps.
            ClothManager.Instance.vers = new Vector3[abodyVtxJson.Count];
            for (int i = 0; i < abodyVtxJson.Count; i++)
            {
                float ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                float iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                float iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
                ClothManager.Instance.vers[i] = new Vector3(ix, iy, iz);
            }
            StartCoroutine(getTestFileBodyBasicVertex());
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    IEnumerator getTestFileBodyBasicVertex()
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.ConfigPath + "bodybasicVertex.json");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            LitJson.JsonData abodyVtxJson = LitJson.JsonMapper.ToObject(www.text);
            Vector3[] bodyBasicMesh = new Vector3[abodyVtxJson.Count];
            for (int i = 0; i < abodyVtxJson.Count; i++)
            {
                float ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                float iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                float iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
                bodyBasicMesh[i] = new Vector3(ix, iy, iz);
            }
            // bodyVers is assigned before ClothBodyVertices and Init are called, in that order.
            ClothManager.Instance.bodyVers = bodyBasicMesh;
            ClothManager.Instance.ClothBodyVertices();
            ClothManager.Instance.Init();
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    private float[] StringToFloats(string value)
    {
        // Expects a comma separated list such as "1.5,2,3", which gives {1.5, 2, 3}, with '.' as
        // the decimal mark whatever the culture; an empty or malformed part throws.
        string[] str = value.Split(',');
        float[] floats = new float[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            floats[i] = float.Parse(str[i], System.Globalization.CultureInfo.InvariantCulture);
        }
        return floats;  
    }

    void InitBaseModel()
    {
        Mesh tempMesh = new Mesh();
        // BakeMesh snapshots the skinned renderer's current pose into a plain mesh, so these are
        // the posed vertex positions.
        BaseMesh.BakeMesh(tempMesh);
        var vertices = tempMesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            ListBaseMeshVer3.Add(new Vector3(vertices[i].x, vertices[i].y, vertices[i].z));
        }
    }

    /// <summary>
    /// Rebakes the mesh and stores each vertex's offset from the base snapshot. For example, base
    /// (0, 1, 0) and current (0, 1.2, 0) give (0, 0.2, 0). It needs the bake to have at least as
    /// many vertices as ListBaseMeshVer3.
    /// </summary>
    public void InitLerp()
    {
        Mesh tempMesh = new Mesh();
        BaseMesh.BakeMesh(tempMesh);
        lerpList.Clear();
        var vertices = tempMesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            lerpList.Add(new Vector3(vertices[i].x, vertices[i].y, vertices[i].z) - ListBaseMeshVer3[i]);
        }
    }


    /// <summary>
    /// Places a 0.01-scale copy of _cube at every vertex's base position plus its offset, which is
    /// its position when InitLerp last ran. Each copy is named by its vertex index.
    /// </summary>
    void testMonthd()
    {
        for (int i = 0; i < ListBaseMeshVer3.Count; i++)
        {
            GameObject g= Instantiate(_cube);
            g.transform.position = ListBaseMeshVer3[i] + lerpList[i];
            g.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            g.name = i.ToString();
        }
    }

    void LogScreenValue()
    {
        
    }

    void OnDestroy()
    {
        // OnDestroy and OnApplicationQuit make the same call, so on quit it can run twice.
        ClothManager.Instance.ClothDressBodyOld();
    }

    private void OnApplicationQuit()
    {
        ClothManager.Instance.ClothDressBodyOld();
    }
}
