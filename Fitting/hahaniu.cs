/*
 * Loads cloth-fitting data in three chained downloads and hands the results to the ClothManager
 * singleton. getTestFile fetches a JSON array from GlobeData.GetClothManagerDataUrl and rebuilds
 * ClothManager.meshData from it. It then starts getTestFileBody, which fills
 * ClothManager.Instance.vers from body.json under LoadManager's ConfigPath and starts
 * getTestFileBodyBasicVertex; that step fills bodyVers from bodyBasicVertex.json and then calls
 * ClothBodyVertices and Init, in that order. Each step runs only if the previous request reported
 * no error, so a failed download stops the chain after logging the error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;



public class hahaniu: MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it stays null until a hahaniu has awoken; with several instances it points
    /// at whichever ran Awake last.
    /// </summary>
    private static hahaniu instance;

    public Transform sceneCamrea;
    public Transform target;

    public static hahaniu Instance
    {
        get { return instance; }
    }

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// 换装数据处理开始
    /// </summary>
    ///

    public IEnumerator getTestFile()
    {
        // Must be run through StartCoroutine on this component, because the later steps are
        // started on this same MonoBehaviour and stop if it is disabled or destroyed.
        WWW www = new WWW(GlobeData.GetClothManagerDataUrl);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            var jd = JsonMapper.ToObject(www.text);
            // Cleared before the null check, so if the parse gives null the list stays empty and
            // the chain still goes on to the body step.
            ClothManager.meshData.Clear();
            if (jd != null)
            {
                // Each array element becomes one ClothMeshData; its abq and abh lists are read the
                // same way, with A and B given as comma-separated number strings, and Level cast
                // to int.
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
            UnityEngine.Debug.Log("压缩网格列表初始化完毕！");

            StartCoroutine(getTestFileBody());
        }
        else
        {
            UnityEngine.Debug.Log("看这里：" + www.error);
        }
    }

    IEnumerator getTestFileBody()
    {
        WWW www = new WWW (TSingleton<LoadManager>.Instance.ConfigPath + "body.json");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
            var abodyVtxJson = JsonMapper.ToObject(www.text);
            Debug.Log(abodyVtxJson.Count);
            Debug.Log(ClothManager.Instance.vers == null);

            // vers is reallocated to the number of entries, and the loop reads keys "0", "1" and
            // so on, so keys must run consecutively from zero; for example {"0":[1,2,3]} gives
            // vers[0] = (1,2,3).
            ClothManager.Instance.vers = new Vector3[abodyVtxJson.Count];
            for (var i = 0; i < abodyVtxJson.Count; i++)
            {
                var ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                var iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                var iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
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

        WWW www = new WWW (TSingleton<LoadManager>.Instance.ConfigPath + "bodybasicVertex.json");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            var abodyVtxJson = JsonMapper.ToObject(www.text);
            Vector3[] bodyBasicMesh = new Vector3[abodyVtxJson.Count];
            for (var i = 0; i < abodyVtxJson.Count; i++)
            {
                var ix = float.Parse(abodyVtxJson[i.ToString()][0].ToString());
                var iy = float.Parse(abodyVtxJson[i.ToString()][1].ToString());
                var iz = float.Parse(abodyVtxJson[i.ToString()][2].ToString());
                bodyBasicMesh[i] = new Vector3(ix, iy, iz);
            }
            // The array is filled completely before assignment, so bodyVers is swapped in whole
            // rather than updated piece by piece.
            ClothManager.Instance.bodyVers = bodyBasicMesh;
            Debug.Log(ClothManager.Instance.bodyVers.Length);
            // Called only after both vers and bodyVers are set, with ClothBodyVertices running
            // before Init.
            ClothManager.Instance.ClothBodyVertices();
            ClothManager.Instance.Init();
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    float[] StringToFloats(string value)
    {
        // Turns a string such as "1.5,2,3" into {1.5, 2, 3}; an empty piece, as in "1,,2", makes
        // float.Parse throw a FormatException.
        string[] stringList = value.Split(',');
        float[] floatList = new float[stringList.Length];
        for (int j = 0; j < stringList.Length; j++)
        {
            floatList[j] = float.Parse(stringList[j]);
        }
        return floatList;
    }
    /// <summary>
    /// 换装数据处理结束
    /// </summary>
    ///
}
