/*
 * Bridges outside calls to the fitting scene: it sets the body-size sliders from measurement
 * strings, turns slider values back into measurements and posts them as JSON to a web service,
 * dresses the model from asset bundle and texture URLs fetched from that service, and toggles mask
 * channels on the body material. Slider values live on the UISwich component found in Awake, so
 * Awake must run before anything reads _uiSwich. showSliderUI stores the measured person's id and
 * snapshots the sliders. commitBodyParams then uses that id to choose between adding and updating
 * a record, hides the panel and re-enables CharactorControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// 数据通信类
/// </summary>
public class Communicate : MonoBehaviour
{
    public GameObject role;
    public SkinnedMeshRenderer body;
    public SkinnedMeshRenderer head;
    public ActiveHair hairswich;
    /// <summary>
    /// Holds the last comma-split measurement string from setPersonParam; only indices 0 to 11 are
    /// read.
    /// </summary>
    private string[] personParams;
    [SerializeField]
    private Material bg;
    [SerializeField]
    private Texture2D[] bgPics;
    private UISwich _uiSwich;
    [SerializeField]
    private GameObject UISetBodySize;
    /// <summary>
    /// Last measurement string applied by setPersonParam; when the same string arrives again, the
    /// undress and rebake are skipped.
    /// </summary>
    private string _bodyArgs;
    /// <summary>
    /// Set true by setPersonParam; nothing in this class sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool bodyChanging;
    /// <summary>
    /// Set by showSliderUI. If it contains 未命名 the body data is posted as a new record, otherwise
    /// as an update to this id, so it must be set before commitBodyParams runs.
    /// </summary>
    private string MEASURED_ID;
    /// <summary>
    /// The comma-split input of addHairOrGlass.
    /// </summary>
    private string[] goodsId;
    /// <summary>
    /// True only between showSliderUI and the next setUIShow or setPersonParam call.
    /// </summary>
    [HideInInspector]
    public bool isShowUI;

    /// <summary>
    /// Snapshot of the twelve slider values, written by TempSaveBodyPams and read back by
    /// ResetBodyPams in the same index order.
    /// </summary>
    private float[] flt_Body = new float[12];
    private static Communicate _instance;
    /// <summary>
    /// The first access searches the scene and caches the result; while no Communicate exists it
    /// returns null and searches again on the next access.
    /// </summary>
    public static Communicate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Communicate>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Needs a UISwich on the same GameObject; every slider read or write below goes through
        // it.
        _uiSwich = GetComponent<UISwich>();
    }
    /// <summary>
    /// Scratch value shared by the calculate methods; each one overwrites it, so it only holds the
    /// last result.
    /// </summary>
    private float temp;
    /// <summary>
    /// Per-channel counters for the body material's _Chn0 to _Chn35 properties. setBodyAlpha adds
    /// into or subtracts from indices 0 to 33, and a channel is on while its counter is above zero.
    /// </summary>
    private float[] bodyAlpha = new float[36];
    // Update is called once per frame
    void Update()
    {
    }


    #region JS CALL
    public void PlayP()
    {
        role.GetComponent<Animation>().Play("P");
    }

    public void PlayG()
    {
        role.GetComponent<Animation>().Play("G");
    }
    /// <summary>
    /// isShowUI is cleared whatever show is, so showing the panel here does not mark the UI as
    /// shown.
    /// </summary>
    public void setUIShow(bool show)
    {
        UISetBodySize.SetActive(show);
        isShowUI = false;
    }


    /// <summary>
    /// 提交身体数据
    /// </summary>
    /// <param name="pm"></param>
    /// <returns></returns>
    private IEnumerator submitbodyparams(string pm)
    {
        // Parsing and reserializing with LitJson means malformed pm throws here, before any
        // request is sent, and the posted body is LitJson's own formatting of the same data.
        JsonData pmjson = JsonMapper.ToObject(pm);
        byte[] postData = new System.Text.UTF8Encoding().GetBytes(pmjson.ToJson());

        Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-type", "application/json");

        string url;
        // Example: MEASURED_ID 未命名_42 posts to the add endpoint; any id without that marker is
        // appended to the update endpoint.
        if (MEASURED_ID.IndexOf("未命名") != -1)
        {
            url = "http://server.example:8271/ufashion/ws/subUser/add";
        }
        else
        {
            url = "http://server.example:8271/ufashion/ws/subUser/update/" + MEASURED_ID;
        }
        // Passing a body makes WWW send a POST carrying the JSON content-type header.
        WWW wwUp = new WWW(url, postData, headers);
        yield return wwUp;
        LOG.LogToClient("Communicate", "url:" + url);
        LOG.LogToClient("Communicate", "ajd.ToJson ():" + pmjson.ToJson());
        // Because wwUp was already yielded above, this loop normally finds the request finished.
        while (!wwUp.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (wwUp.error != null)
        {
            LOG.LogToClient("Communicate", "提交失败 " + wwUp.error);
           
        }
        else
        {
            LOG.LogToClient("Communicate", "提交成功!!" + wwUp.text);
           
        }
        // Whether the post succeeded or not, the record list is fetched afterwards and only
        // logged.
        WWW www1 = new WWW("http://server.example:8271/ufashion/ws/subUser/list/YOUR_USER_KEY");
        while (!www1.isDone)
        {
            yield return www1;
        }
        if (www1.error != null)
        {
            Debug.LogError(www1.error);
        }
        else
        {
            Debug.Log(www1.text);

        }
    }

   /// <summary>
    /// 提交身体数据RESTFUL服务
    /// </summary>
    public void commitBodyParams()
    {
        // Each slider value is mapped linearly as value * span + base; a height slider at 0.5
        // gives 0.5 * 40 + 150 = 170. setPersonParam applies the inverse mapping with the same
        // bases and the reciprocal spans.
        float height = _uiSwich.flt_Hight.value * 40f + 150f;
        float breast = _uiSwich.flt_Breats.value * 35f + 80f;
        float waist = _uiSwich.flt_Waist.value * 56f + 56f;
        float hip = _uiSwich.flt_Hip.value * 46f + 79f;
        float shorder = _uiSwich.flt_Shorder.value * 12f + 31f;
        float UpperBody = _uiSwich.flt_UpperBody.value * 10f + 40f;
        float LegLength = _uiSwich.flt_LegLength.value * 10f + 87f;
        float ArmLength = _uiSwich.flt_ArmLength.value * 12f + 56f;
        float UpperArm = _uiSwich.flt_UpperArm.value * 28f + 22f;
        float FrontArm = _uiSwich.flt_FrontArm.value * 28f + 22f;
        float Thigh = _uiSwich.flt_Thigh.value * 28f + 51f;
        float LowerLeg = _uiSwich.flt_LowerLeg.value * 29f + 28f;

        // Values are sent as JSON strings, not numbers, and float.ToString() formats them with the
        // current culture.
        string bodyJson = "{\"USER_HEIGHT\":\"" + height.ToString() + "\",\"BUST\":\"" + breast.ToString() + "\",\"WAIST\":\"" + waist.ToString()
            + "\",\"HIP\":\"" + hip.ToString() + "\",\"SHOULDER_WIDTH\":\"" + shorder.ToString() + "\",\"BODY_HEIGHT\":\"" + UpperBody.ToString() + "\",\"LEG_LENGTH\":\"" + LegLength.ToString()
            + "\",\"ARM_LENGTH\":\"" + ArmLength.ToString() + "\",\"BIG_ARM\":\"" + UpperArm.ToString() + "\",\"SMALL_ARM\":\"" + FrontArm.ToString()
            + "\",\"BIG_LEG\":\"" + Thigh.ToString() + "\",\"SMALL_LEG\":\"" + LowerLeg.ToString() + "\"}";

        // A new record also gets USER_ID, the text after the first underscore: 未命名_42 gives 42. An
        // id with no underscore throws at the [1] index.
        if (MEASURED_ID.IndexOf("未命名") != -1)
        {
            bodyJson = "{\"USER_HEIGHT\":\"" + height.ToString() + "\",\"USER_ID\":\"" + MEASURED_ID.Split('_')[1] + "\",\"BUST\":\"" + breast.ToString() + "\",\"WAIST\":\"" + waist.ToString()
                + "\",\"HIP\":\"" + hip.ToString() + "\",\"SHOULDER_WIDTH\":\"" + shorder.ToString() + "\",\"BODY_HEIGHT\":\"" + UpperBody.ToString() + "\",\"LEG_LENGTH\":\"" + LegLength.ToString()
    + "\",\"ARM_LENGTH\":\"" + ArmLength.ToString() + "\",\"BIG_ARM\":\"" + UpperArm.ToString() + "\",\"SMALL_ARM\":\"" + FrontArm.ToString()
    + "\",\"BIG_LEG\":\"" + Thigh.ToString() + "\",\"SMALL_LEG\":\"" + LowerLeg.ToString() + "\"}";

        }
        LOG.LogToClient("UISwich", "JSON;" + bodyJson);
        // Re-enables the controls that showSliderUI disabled and hides the panel before the upload
        // starts, so the scene does not wait on the network.
        this.role.GetComponent<CharactorControl>().enabled = true;
        UISetBodySize.SetActive(false);     
        StartCoroutine(submitbodyparams(bodyJson));
    }

	/// <summary>
    /// 加载新头像
    /// </summary>
    /// <param name="json"></param>
    private void changeFace(string json)
    {
        // Null or empty input is ignored; otherwise the JSON must have a texture_url key.
        if (!string.IsNullOrEmpty(json))
        {
            JsonData jd = JsonMapper.ToObject(json);
            // Removing backslashes turns JSON-escaped slashes such as \/ into plain /.
            string textureUrl = jd["texture_url"].ToString().Replace("\\", string.Empty);
            StartCoroutine(gameObject.GetComponent<ChangeFace>().Change(textureUrl));

        }
    }

    private void shotScreen(string path)
    {
        Application.CaptureScreenshot("curshare.png");
    }
    #endregion
    /// <summary>
    /// showSliderUI calls this before opening the panel, so ResetBodyPams can undo slider edits
    /// made while the panel is shown.
    /// </summary>
    public void TempSaveBodyPams()
    {
        flt_Body[0] = _uiSwich.flt_Hight.value;
        flt_Body[1] = _uiSwich.flt_Breats.value;
        flt_Body[2] = _uiSwich.flt_Waist.value;
        flt_Body[3] = _uiSwich.flt_Hip.value;
        flt_Body[4] = _uiSwich.flt_Shorder.value;
        flt_Body[5] = _uiSwich.flt_UpperBody.value;
        flt_Body[6] = _uiSwich.flt_LegLength.value;
        flt_Body[7] = _uiSwich.flt_ArmLength.value;
        flt_Body[8] = _uiSwich.flt_UpperArm.value;
        flt_Body[9] = _uiSwich.flt_FrontArm.value;
        flt_Body[10] = _uiSwich.flt_Thigh.value;
        flt_Body[11] = _uiSwich.flt_LowerLeg.value;

    }
    /// <summary>
    /// Restores the snapshot taken by TempSaveBodyPams; if no snapshot was taken, every slider is
    /// set to 0.
    /// </summary>
    public void ResetBodyPams()
    {
        _uiSwich.flt_Hight.value = flt_Body[0];
        _uiSwich.flt_Breats.value = flt_Body[1];
        _uiSwich.flt_Waist.value = flt_Body[2];
        _uiSwich.flt_Hip.value = flt_Body[3];
        _uiSwich.flt_Shorder.value = flt_Body[4];
        _uiSwich.flt_UpperBody.value = flt_Body[5];
        _uiSwich.flt_LegLength.value = flt_Body[6];
        _uiSwich.flt_ArmLength.value = flt_Body[7];
        _uiSwich.flt_UpperArm.value = flt_Body[8];
        _uiSwich.flt_FrontArm.value = flt_Body[9];
        _uiSwich.flt_Thigh.value = flt_Body[10];
        _uiSwich.flt_LowerLeg.value = flt_Body[11];
    }

    /// <summary>
    /// Posts json to url and checks the reply. A failed request is only logged, and the reply text
    /// is still parsed afterwards.
    /// </summary>
    private IEnumerator IE_commitBodyParams(string url, string json)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] bytes = encoding.GetBytes(json);
        WWW www = new WWW(url, bytes, headers);
        while (!www.isDone)
        {
            yield return www;
        }
        if (www.error != null)
        {
            Debug.LogError(www.error);
        };

        // The reply may carry HTML line breaks, so only the text before the first <br /> is parsed
        // as JSON: {"RESULT":"OK"}<br />… yields the object. A reply that is empty or holds only
        // <br /> leaves no entries, and the [0] index throws.
        string info = www.text.Split(new string[] { "<br />" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
        JsonData data = JsonMapper.ToObject(info);
        // RESULT must exist in the JSON; any value other than OK counts as failure.
        if (data["RESULT"].ToString() == "OK")
        {
            Debug.Log("连接成功！");
        }
        else
        {
            Debug.Log("连接失败！");
        }

    }

    #region 获取发型或眼镜

    private IEnumerator IE_getHairOrGlass(string url, string id)
    {
        // url is a format string: {0} receives id and {1} receives MobileControl.MUI.
        WWW www = new WWW(string.Format(url, id, MobileControl.MUI));
        yield return www;
    }

    #endregion

    #region 获取配饰
    /// <summary>
    /// Fetches 3D detail records for the given goods ids and colour ids, then dresses the model
    /// with each record that names an asset bundle.
    /// </summary>
    private IEnumerator IE_getGoodDetailByIds(string ids,string colorids)
    {
        LOG.LogToClient("Communicate", "Unity收到信息IE_getGoodDetailByIds::::::" + ids + ":::::::" + colorids);

        // ids is wrapped in single quotes inside the path; colorids is none when the caller had no
        // colour part.
        string path = "http://server.example:8271/ufashion/ws/goods/detailsby3d/'" + ids + "'/" + colorids + "/" + MobileControl.MUI;
        LOG.LogToClient("Communicate", "访问服务器地址：" + path);
        WWW www = new WWW(path);
        yield return www;

		if(string.IsNullOrEmpty(www.text))
		{
            LOG.LogToClient("Communicate", "通信没反应啊==="+path);
			yield break;
		}
		// Replies shorter than three characters, such as an empty array [], are treated as no
		// data.
		if(www.text.Length<3)
		{
            LOG.LogToClient("Communicate", "接口返回了空数据" + www.text);
			yield break;
		}
        LOG.LogToClient("Communicate", "收到了json路径了==="+path+"....." + www.text);
		LOG.LogToClient("Communicate", "www.text" + www.text);
		JsonData data = JsonMapper.ToObject(www.text);
        LOG.LogToClient("Communicate", "Json" + data.ToJson());

        // The reply must be a JSON array whose elements each have ASSETBUNLDE_FILE and
        // COLOR_TEXTURE keys; elements with an empty bundle path are skipped.
        for (int i = 0; i < data.Count; i++)
        {
            string assetBundleUrl = data[i]["ASSETBUNLDE_FILE"].ToString();
            string textureUrl = data[i]["COLOR_TEXTURE"].ToString();

            
            if (!string.IsNullOrEmpty(assetBundleUrl))
            {
                LOG.LogToClient("Communicate", "收到了AssetbundlePath：" + assetBundleUrl);
                gameObject.GetComponent<UUDress>().DressOn(assetBundleUrl, textureUrl);
            }
           
           
        }

    }
    #endregion
    #region 获取计算身体参数
    /// <summary>
    /// Current local time as six digits, with hours in 24-hour form, e.g. 143005 for 14:30:05.
    /// </summary>
    private string getSystemCurrentTime()
    {
        return System.DateTime.Now.ToString("HHmmss");
    }

    private string getSystemCurrentDate()
    {
        return System.DateTime.Now.ToString("yyyyMMdd");
    }

    /// <summary>
    /// Each calculate method maps a 0 to 1 value linearly and rounds it to a whole number with f0:
    /// calculateHeight(0.5) gives 150 + 30 = 180 and returns "180". These bases and spans differ
    /// from the ones commitBodyParams uses.
    /// </summary>
    private string calculateHeight(float value)
    {
        temp = 150 + value * 60;
        return temp.ToString("f0");
    }

    private string calculateBreats(float value)
    {
        temp = 78 + value*20;
        return temp.ToString("f0");
    }
    private string calculateWaist(float value)
    {
        temp = 60 + value * 20;
        return temp.ToString("f0");
    }
    private string calculateHip(float value)
    {
        temp = 80 + value * 25;
        return temp.ToString("f0");
    }
    private string calculateHead(float value)
    {
        temp = 20 + value * 10;
        return temp.ToString("f0");
    }
    private string calculateArm(float value)
    {
        temp = 70 + value * 20;
        return temp.ToString("f0");
    }
    private string calculateBigArm(float value)
    {
        temp = 30 + value * 10;
        return temp.ToString("f0");
    }
    private string calculateForeArm(float value)
    {
        temp = 15 + value * 15;
        return temp.ToString("f0");
    }
    private string calculateShoulder(float value)
    {
        temp = 38 + value * 10;
        return temp.ToString("f0");
    }
    private string calculateUpperBody(float value)
    {
        temp = 20 + value * 20;
        return temp.ToString("f0");
    }
    private string calculateThigh(float value)
    {
        temp = 40 + value * 20;
        return temp.ToString("f0");
    }
    private string calculateShank(float value)
    {
        temp = 30 + value * 15;
        return temp.ToString("f0");
    }
    private string calculateLegLength(float value)
    {
        temp = 80 + value * 31;
        return temp.ToString("f0");
    }
    private string calculateUpperBodyLength(float value)
    {
        temp = 43 + value * 17;
        return temp.ToString("f0");
    }
    #endregion

    #region 比对去除与添加身体对齐量
    /// <summary>
    /// arfa and the integer part of arfb are written in binary and their leading digit is dropped.
    /// The remaining bits of arfa feed counters 0 to 16 and those of arfb feed counters 17 to 33.
    /// zhFu true adds each bit and false subtracts it, so a channel switched on twice needs two
    /// removals before it goes off.
    /// </summary>
    public void setBodyAlpha(string arfa, string arfb, bool zhFu)
    {
        string[] t_arfb = arfb.Split('.');
        // Example: arfa 131073 is 100000000000000001 in binary; dropping the first digit leaves 17
        // digits ending in 1, so only counter 16 changes. Both numbers need 18 binary digits
        // (131072 to 262143) for the 17-step loops, and arfb's digits are copied using arfa's
        // length.
        string t_arfa = System.Convert.ToString(int.Parse(arfa), 2);
        string t_arfb1 = System.Convert.ToString(int.Parse(t_arfb[0]), 2);
        char[] t_charta = t_arfa.ToCharArray();
        char[] t_chartb = t_arfb1.ToCharArray();
        string[] t_stra = new string[t_charta.Length - 1];
        string[] t_strb = new string[t_chartb.Length - 1];
        // Starting at 1 skips the leading binary digit, which is always 1 for a positive number.
        for (int i = 1; i < t_arfa.Length; i++)
        {
            t_stra[i - 1] = t_charta[i].ToString();
            t_strb[i - 1] = t_chartb[i].ToString();
        }
        Material mater = body.material;
        for (int i = 0; i < 17; i++)
        {
            if (zhFu)
            {
                bodyAlpha[i] += float.Parse(t_stra[i]);
            }
            else
            {
                bodyAlpha[i] -= float.Parse(t_stra[i]);
            }
        }
        for (int i = 0; i < 17; i++)
        {
            if (zhFu)
            {
                bodyAlpha[i + 17] += float.Parse(t_strb[i]);
            }
            else
            {
                bodyAlpha[i + 17] -= float.Parse(t_strb[i]);
            }
        }
        string asstr = string.Empty;
        // All 36 channels are rewritten from their counters, including 34 and 35, which this
        // method never changes.
        for (int i = 0; i < bodyAlpha.Length; i++)
        {
            asstr += bodyAlpha[i].ToString();
            if (bodyAlpha[i] > 0)
            {
                mater.SetFloat("_Chn" + i, 1);
            }
            else
            {
                mater.SetFloat("_Chn" + i, 0);
            }
        }
        LOG.LogToClient("Commmunicate", "asstr" + asstr);
        asstr = string.Empty;
    }

    /// <summary>
    /// Turns off every channel on the material but leaves the counters as they are, so the next
    /// setBodyAlpha call turns back on each channel whose counter is still positive.
    /// </summary>
    public void setBodyAlphaOff()
    {
        Material mater = body.material;
        for (int i = 0; i < bodyAlpha.Length; i++)
        {

            mater.SetFloat("_Chn" + i, 0);
        }
    }
    #endregion

    #region 退出程序
    public void ExitApp()
    {

        Application.Quit();

    }
    #endregion



	#region 设置模特体型参数
    /// <summary>
    /// Expects at least twelve comma-separated numbers, in slider order from height to lower leg.
    /// float.Parse uses the current culture and throws on text it cannot read.
    /// </summary>
    private void setPersonParam(string args)
    {
        UISetBodySize.SetActive(false);
        isShowUI = false;
        // The panel is hidden even when the same measurements arrive again; only the rebuild is
        // skipped.
        if (args == _bodyArgs)
        {
            return;
        }
        // Clothes are removed before the body is reshaped, and nothing here puts them back.
        gameObject.GetComponent<UUDress>().UnDressAll();
        bodyChanging = true;
        LOG.LogToClient("UISwich", "SetPersonParma:" + args);

        personParams = args.Split(',');
        // This is the inverse of the mapping in commitBodyParams: 170 gives (170 - 150) * 0.025 =
        // 0.5, and 0.025 is 1/40, the span used there. The other factors are rounded reciprocals
        // of their spans, so a round trip can drift slightly.
        _uiSwich.flt_Hight.value = (float.Parse(personParams[0]) - 150f) * 0.025f;
        _uiSwich.flt_Breats.value = (float.Parse(personParams[1]) - 80f) * 0.02857f;

        _uiSwich.flt_Waist.value = (float.Parse(personParams[2]) - 56f) * 0.01786f;
        _uiSwich.flt_Hip.value = (float.Parse(personParams[3]) - 79f) * 0.0217f;

        _uiSwich.flt_Shorder.value = (float.Parse(personParams[4]) - 31f) * 0.0833f;
        _uiSwich.flt_UpperBody.value = (float.Parse(personParams[5]) - 40f) * 0.1f;

        _uiSwich.flt_LegLength.value = (float.Parse(personParams[6]) - 87f) * 0.1f;
        _uiSwich.flt_ArmLength.value = (float.Parse(personParams[7]) - 56f) * 0.0833f;

        _uiSwich.flt_UpperArm.value = (float.Parse(personParams[8]) - 22f) * 0.0357f;
        _uiSwich.flt_FrontArm.value = (float.Parse(personParams[9]) - 22f) * 0.0357f;
        _uiSwich.flt_Thigh.value = (float.Parse(personParams[10]) - 51f) * 0.0357f;
        _uiSwich.flt_LowerLeg.value = (float.Parse(personParams[11]) - 28f) * 0.03448f;

        // _bodyArgs is updated only after BakeMs returns. If anything above throws, the old string
        // stays, and a retry with the same text is not skipped.
        _uiSwich.BakeMs();
        _bodyArgs = args;
    }
    #endregion

    #region 显示设置面板
    /// <summary>
    /// 显示体型设置面板
    /// </summary>
    /// <param name="ids">被测人员ID</param>
    private void showSliderUI(string ids )
    {
        // The id and slider snapshot are taken first. Then controls are disabled, mask channels
        // cleared and clothes removed, so the bare body is shown while editing.
        isShowUI = true;
        MEASURED_ID = ids;
        this.TempSaveBodyPams();

        role.GetComponent<CharactorControl>().enabled = false;       
        UISetBodySize.SetActive(true);
        setBodyAlphaOff();
        gameObject.GetComponent<UUDress>().UnDressAll();
        LOG.LogToClient("Communicate", "showSliderUI");
    }
    #endregion

    #region 挂衣服与脱衣服
    private void getDressByJson(string json)
    {
        // Null or empty input is ignored. The JSON must have assetbundle_url and pic_url, and
        // backslashes are stripped from both as in changeFace.
        if (!string.IsNullOrEmpty(json))
        {
            JsonData jd = JsonMapper.ToObject(json);
            string bundleUrl = jd["assetbundle_url"].ToString().Replace("\\", string.Empty);
            string textureUrl = jd["pic_url"].ToString().Replace("\\", string.Empty);
            gameObject.GetComponent<UUDress>().DressOn(bundleUrl,textureUrl);
        }
    }

    //支持同时挂载多样配饰
    private void getMutilDressShow(string json)
    {

        getMutilDressShows(json);
        LOG.LogToClient("Communicate", "getMutilDressShows" + json);
       

    }
    //支持同时挂载多样配饰的函数
    private void getMutilDressShows(string json)
    {
        LOG.LogToClient("Communicate", "Unity收到信息:getMutilDressShows::" + json);
       
        // Expects a JSON array of strings: abc-12 becomes goods id abc with colour 12, def without
        // a dash uses colour none, and any text after a second dash is dropped. Each element
        // starts its own request, so they can finish and dress in any order.
        if (!string.IsNullOrEmpty(json))
        {
            JsonData jd = JsonMapper.ToObject(json);
            for (int i = 0; i < jd.Count; i++)
            {
                string[] datastr= jd[i].ToString().Split('-');
                if(datastr.Length==1)
                     StartCoroutine(IE_getGoodDetailByIds(jd[i].ToString(), "none"));
                else
                    StartCoroutine(IE_getGoodDetailByIds(datastr[0],datastr[1]));
            }
        }
       

    }
  
    #endregion

        #region Local test

        private void changeLocalBg(string id)
        {
            // id must parse to an index inside bgPics.
            bg.mainTexture = bgPics[int.Parse(id)];
        }
        #endregion

       private void addHairOrGlass(string json)
       {
           if (!string.IsNullOrEmpty(json))
           {
               // Input containing a comma, i.e. more than one id, selects nothing.
               goodsId = json.Split(',');
               if (goodsId.Length == 1)
               {
                   // The whole raw text is compared, brackets and quotes included, so only an
                   // exact one-element JSON array matches. Each known id selects one of nine hair
                   // styles, 0 to 8; any other id leaves the hair unchanged.
                   if (goodsId[0] == "[\"a701a4c2bb8443fb8f39f4e70b58d513\"]")
                   {
                       hairswich.SetHair(0);
                   }
                   if (goodsId[0] == "[\"9168ad9c25df4adda9b3075856150e39\"]")
                   {
                       hairswich.SetHair(1);
                   }
                   if (goodsId[0] == "[\"f17f7abfcf7744cb9c10cd547498e87b\"]")
                   {
                       hairswich.SetHair(2);
                   }
                   if (goodsId[0] == "[\"11ff8842382142a29b77e68d7d0abe28\"]")
                   {
                       hairswich.SetHair(3);
                   }
                   if (goodsId[0] == "[\"127a96b2ebb8430c91e0ef29934ad406\"]")
                   {
                       hairswich.SetHair(4);
                   }
                   if (goodsId[0] == "[\"7a128902d9c943b794e76ff01d110394\"]")
                   {
                       hairswich.SetHair(5);

                   }
                   if (goodsId[0] == "[\"878215d1681843bdb98d61e2f736edce\"]")
                   {
                       hairswich.SetHair(6);
                   }
                   if (goodsId[0] == "[\"7b8d15a967754f2588f0db6c775119be\"]")
                   {
                       hairswich.SetHair(7);

                   }
                   if (goodsId[0] == "[\"c1c1b13944c442ccbda02bb71e433eee\"]")
                   {
                       hairswich.SetHair(8);

                   }
               }
           }
       } 
}
