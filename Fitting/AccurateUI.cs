/*
 * Drives a body-measurement panel with four NGUI sliders for height, chest, waist and hip, each
 * holding a 0–1 fraction that is mapped to centimetres through min/max ranges kept in GlobeData.
 * The plus/minus sprites, clicks and drags on each slider all lead into the same steps: convert
 * the fraction to cm, write it to GlobeData, refresh the label, then push the result onto the
 * character. Height scales the Role transform uniformly and also rescales the three circumference
 * ranges by the height ratio. Each circumference drives a pair of opposing blend shapes on both
 * Role.Instance.SpinSMR and GlobeData.BaseMesh. Awake snapshots the starting figure through
 * CopyFigure so ResetFigure can restore it, and SetShenGao applies user-entered measurements in a
 * fixed, height-first chain.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 精确UI
/// </summary>
public class AccurateUI : MonoBehaviour
{
    /// <summary>
    /// Each slider value is a 0–1 fraction; Awake looks up the children named Increase, Reduce and
    /// right under each slider, so the prefab must contain them.
    /// </summary>
    public UISlider ShenGaoSlider;//身高
    public UISlider XiongWeiSlider;//胸围
    public UISlider YaoWeiSlider;//腰围
    public UISlider TunWeiSlider;//臀围

    //显示
    UILabel shenGaoLabel;
    /// <summary>
    /// Labels show whole centimetres; every update casts to int, which truncates, so 99.9 is
    /// displayed as 99cm.
    /// </summary>
    UILabel xiongWeiLabel;
    UILabel yaoWeiLabel;
    UILabel tunWeiLabel;


    //控制台
    UISprite shenGaoSliderJian;
    /// <summary>
    /// The ...Jian field of each pair holds the child named Increase and is bound to the handler
    /// that lowers the value; the ...Jia field holds the child named Reduce and is bound to the
    /// handler that raises it.
    /// </summary>
    UISprite shenGaoSliderJia;
    /// <summary>
    /// Slider step per button click, 1 / (base max − base min); with a base height range of 150–200
    /// cm it is 0.02, so each click moves height by one centimetre.
    /// </summary>
    float shengaoSliderJianxi;

    /// <summary>
    /// For chest, waist and hip the step comes from the base range, but the slider maps into the
    /// height-scaled role range, so one click moves the value by the height ratio in cm, e.g. 1.1
    /// cm when height is 10% above base.
    /// </summary>
    UISprite xiongweiSliderJian;
    UISprite xiongweiSliderJia;
    float xiongweiSliderJianxi;

    UISprite yaoweiSliderJian;
    UISprite yaoweiSliderJia;
    float yaoweiSliderJianxi;

    UISprite tunweiSliderJian;
    UISprite tunweiSliderJia;
    float tunweiSliderJianxi;
    /// <summary>
    /// Slider positions captured in Start, after Awake and OnEnable have run, so they are the
    /// positions the panel opened with.
    /// </summary>
    public float EnterPanelShengaoValue;
    public float EnterPanelXiongWeiValue;
    public float EnterPanelYaoWeiValue;
    public float EnterPanelTunWeiValue;
    /// <summary>
    /// Order inside Awake matters: children must be found before listeners are bound, and the step
    /// sizes read the GlobeData base ranges, which must already be set. If a base max equals its
    /// min, the float division gives infinity and a single click pins that slider to an end.
    /// </summary>
    private void Awake()
    {
        // Seeds GlobeData with the slider positions as laid out in the scene, before OnEnable
        // repositions them from the stored centimetre values.
        GlobeData.HeightSliderValue = ShenGaoSlider.value;
        GlobeData.XiongWeiSliderValue = XiongWeiSlider.value;
        GlobeData.YaoWeiSliderValue = YaoWeiSlider.value;
        GlobeData.TunWeiSliderValue = TunWeiSlider.value;

        //获取所有控制台sprite
        shenGaoSliderJian = ShenGaoSlider.transform.FindChild("Increase").GetComponent<UISprite>();
        shenGaoSliderJia = ShenGaoSlider.transform.FindChild("Reduce").GetComponent<UISprite>();

        xiongweiSliderJian = XiongWeiSlider.transform.FindChild("Increase").GetComponent<UISprite>();
        xiongweiSliderJia = XiongWeiSlider.transform.FindChild("Reduce").GetComponent<UISprite>();

        yaoweiSliderJian = YaoWeiSlider.transform.FindChild("Increase").GetComponent<UISprite>();
        yaoweiSliderJia = YaoWeiSlider.transform.FindChild("Reduce").GetComponent<UISprite>();

        tunweiSliderJian = TunWeiSlider.transform.FindChild("Increase").GetComponent<UISprite>();
        tunweiSliderJia = TunWeiSlider.transform.FindChild("Reduce").GetComponent<UISprite>();


        //获取所有显示的UILabel
        shenGaoLabel = ShenGaoSlider.transform.FindChild("right").GetComponent<UILabel>();
        // The value label is the child named right under each slider.
        xiongWeiLabel = XiongWeiSlider.transform.FindChild("right").GetComponent<UILabel>();
        yaoWeiLabel = YaoWeiSlider.transform.FindChild("right").GetComponent<UILabel>();
        tunWeiLabel = TunWeiSlider.transform.FindChild("right").GetComponent<UILabel>();

        //绑定所有点击监听
        TSingleton<EventManager>.Instance.OnClick(shenGaoSliderJian.gameObject, shenGaoSliderJianOnClick);
        TSingleton<EventManager>.Instance.OnClick(shenGaoSliderJia.gameObject, shenGaoSliderJiaOnClick);

        TSingleton<EventManager>.Instance.OnClick(xiongweiSliderJian.gameObject, xiongweiSliderJianOnClick);
        TSingleton<EventManager>.Instance.OnClick(xiongweiSliderJia.gameObject, xiongweiSliderJiaOnClick);

        TSingleton<EventManager>.Instance.OnClick(yaoweiSliderJian.gameObject, yaoweiSliderJianOnClick);
        TSingleton<EventManager>.Instance.OnClick(yaoweiSliderJia.gameObject, yaoweiSliderJiaOnClick);

        TSingleton<EventManager>.Instance.OnClick(tunweiSliderJian.gameObject, tunweiSliderJianOnClick);
        TSingleton<EventManager>.Instance.OnClick(tunweiSliderJia.gameObject, tunweiSliderJiaOnClick);

        // Clicks on the track itself recompute from whatever value the slider has already moved
        // to.
        TSingleton<EventManager>.Instance.OnClick(ShenGaoSlider.gameObject, ShenGaoSliderOnClick);
        TSingleton<EventManager>.Instance.OnClick(XiongWeiSlider.gameObject, XiongWeiSliderOnClick);
        TSingleton<EventManager>.Instance.OnClick(YaoWeiSlider.gameObject, YaoWeiSliderOnClick);
        TSingleton<EventManager>.Instance.OnClick(TunWeiSlider.gameObject, TunWeiSliderOnClick);


        //绑定所有拖动监听
        TSingleton<EventManager>.Instance.OnDrag(ShenGaoSlider.gameObject, ShenGaoSliderOnDrag);
        // Drag handlers ignore the delta and reread the slider value, so a drag and a click that
        // end at the same position give the same result.
        TSingleton<EventManager>.Instance.OnDrag(XiongWeiSlider.gameObject, XiongWeiSliderOnDrag);
        TSingleton<EventManager>.Instance.OnDrag(YaoWeiSlider.gameObject, YaoWeiSliderOnDrag);
        TSingleton<EventManager>.Instance.OnDrag(TunWeiSlider.gameObject, TunWeiSliderOnDrag);

        shengaoSliderJianxi = 1 / (GlobeData.BaseRoleShenGaoMax - GlobeData.BaseRoleShenGaoMin);
        xiongweiSliderJianxi = 1 / (GlobeData.BaseRoleXiongWeiMax - GlobeData.BaseRoleXiongWeiMin);
        yaoweiSliderJianxi = 1 / (GlobeData.BaseRoleYaoWeiMax - GlobeData.BaseRoleYaoWeiMin);
        tunweiSliderJianxi = 1 / (GlobeData.BaseRoleTunWeiMax - GlobeData.BaseRoleTunWeiMin);

        // The snapshot is taken last so ResetFigure can later restore the figure as it was when
        // the panel was created.
        CopyFigure();
    }
    ////////////////////
    void tunweiSliderJiaOnClick(GameObject go)
    {
        // Raises the hip fraction by one step and clamps at 1: at 0.99 with step 0.025 the sum
        // 1.015 is not below 1, so the value becomes exactly 1. The cm value is then recomputed in
        // the current, height-scaled hip range and pushed to the blend shapes.
        if (TunWeiSlider.value + tunweiSliderJianxi < 1.0f)
        {
            TunWeiSlider.value += tunweiSliderJianxi;
        }
        else
        {
            TunWeiSlider.value = 1.0f;
        }
        GlobeData.RoleTunWei = CalculateFigureData(TunWeiSlider.value, GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin);
        tunWeiLabel.text = (int)GlobeData.RoleTunWei + "cm";
        SynchronousTunWei(GlobeData.RoleTunWei);
    }
    /// <summary>
    /// Mirror of the raise handler: a result that is not above 0 snaps to exactly 0, so 0.01 −
    /// 0.025 becomes 0 rather than a negative fraction.
    /// </summary>
    void tunweiSliderJianOnClick(GameObject go)
    {
        if (TunWeiSlider.value - tunweiSliderJianxi > 0)
        {
            TunWeiSlider.value -= tunweiSliderJianxi;
        }
        else
        {
            TunWeiSlider.value = 0;
        }
        GlobeData.RoleTunWei = CalculateFigureData(TunWeiSlider.value, GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin);
        tunWeiLabel.text = (int)GlobeData.RoleTunWei + "cm";
        SynchronousTunWei(GlobeData.RoleTunWei);

    }
    /// <summary>
    /// Waist buttons follow the same clamp-then-recompute sequence as hip, using the waist step and
    /// the waist role range.
    /// </summary>
    void yaoweiSliderJiaOnClick(GameObject go)
    {
        if (YaoWeiSlider.value + yaoweiSliderJianxi < 1.0f)
        {
            YaoWeiSlider.value += yaoweiSliderJianxi;
        }
        else
        {
            YaoWeiSlider.value = 1.0f;
        }
        GlobeData.RoleYaoWei = CalculateFigureData(YaoWeiSlider.value, GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin);
        yaoWeiLabel.text = (int)GlobeData.RoleYaoWei + "cm";
        SynchronousYaoWei(GlobeData.RoleYaoWei);
    }
    void yaoweiSliderJianOnClick(GameObject go)
    {
        if (YaoWeiSlider.value - yaoweiSliderJianxi > 0)
        {
            YaoWeiSlider.value -= yaoweiSliderJianxi;
        }
        else
        {
            YaoWeiSlider.value = 0;
        }
        GlobeData.RoleYaoWei = CalculateFigureData(YaoWeiSlider.value, GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin);
        yaoWeiLabel.text = (int)GlobeData.RoleYaoWei + "cm";
        SynchronousYaoWei(GlobeData.RoleYaoWei);
    }
    /// <summary>
    /// Chest buttons use the same pattern; the recomputed cm value goes through
    /// SynchronousXiongWei.
    /// </summary>
    void xiongweiSliderJiaOnClick(GameObject go)
    {
        if (XiongWeiSlider.value + xiongweiSliderJianxi < 1.0f)
        {
            XiongWeiSlider.value += xiongweiSliderJianxi;
        }
        else
        {
            XiongWeiSlider.value = 1.0f;
        }
        GlobeData.RoleXiongWei = CalculateFigureData(XiongWeiSlider.value, GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin);
        xiongWeiLabel.text = (int)GlobeData.RoleXiongWei + "cm";
        SynchronousXiongWei(GlobeData.RoleXiongWei);
    }
    void xiongweiSliderJianOnClick(GameObject go)
    {
        if (XiongWeiSlider.value - xiongweiSliderJianxi > 0)
        {
            XiongWeiSlider.value -= xiongweiSliderJianxi;
        }
        else
        {
            XiongWeiSlider.value = 0;
        }
        GlobeData.RoleXiongWei = CalculateFigureData(XiongWeiSlider.value, GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin);
        xiongWeiLabel.text = (int)GlobeData.RoleXiongWei + "cm";
        SynchronousXiongWei(GlobeData.RoleXiongWei);
    }
    /// <summary>
    /// Height buttons differ from the circumference ones: CalcuateNowShenGao recomputes height from
    /// the base range and then rescales the chest, waist and hip ranges and labels, after which
    /// SynchronousHeight rescales the character.
    /// </summary>
    void shenGaoSliderJiaOnClick(GameObject go)
    {
        if (ShenGaoSlider.value + shengaoSliderJianxi < 1.0f)
        {
            ShenGaoSlider.value += shengaoSliderJianxi;
        }
        else
        {
            ShenGaoSlider.value = 1.0f;
        }
        CalcuateNowShenGao();
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        SynchronousHeight(GlobeData.RoleShenGao);
    }
    void shenGaoSliderJianOnClick(GameObject go)
    {
        if (ShenGaoSlider.value - shengaoSliderJianxi > 0)
        {
            ShenGaoSlider.value -= shengaoSliderJianxi;
        }
        else
        {
            ShenGaoSlider.value = 0;
        }
        CalcuateNowShenGao();
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        SynchronousHeight(GlobeData.RoleShenGao);
    }

    /// <summary>
    /// 复制角色
    /// </summary>
    public void CopyFigure()
    {
        // Saves the current scale, each measurement with its role range, and the blend-shape
        // weights of SpinSMR into the GlobeData old* fields and listBSValue, which ResetFigure
        // reads back.
        GlobeData.RoleScale = Role.Instance.transform.localScale;
        GlobeData.oldHeight = GlobeData.RoleShenGao;
        GlobeData.oldHeightMax = GlobeData.RoleShenGaoMax;
        GlobeData.oldHeightMin = GlobeData.RoleShenGaoMin;

        GlobeData.oldTunWei = GlobeData.RoleTunWei;
        GlobeData.oldTunWeiMax = GlobeData.RoleTunWeiMax;
        GlobeData.oldTunWeiMin = GlobeData.RoleTunWeiMin;

        GlobeData.oldXiongWei = GlobeData.RoleXiongWei;
        GlobeData.oldXiongWeiMax = GlobeData.RoleXiongWeiMax;
        GlobeData.oldXiongWeiMin = GlobeData.RoleXiongWeiMin;

        GlobeData.oldYaoWei = GlobeData.RoleYaoWei;
        GlobeData.oldYaoWeiMax = GlobeData.RoleYaoWeiMax;
        GlobeData.oldYaoWeiMin = GlobeData.RoleYaoWeiMin;

        // The list is cleared first so repeated calls replace the snapshot instead of appending to
        // it; the loop reads indices 0–15, so the mesh is expected to have at least 16 blend
        // shapes.
        GlobeData.listBSValue.Clear();
        for (int i = 0; i < 16; i++)
        {
            GlobeData.listBSValue.Add(Role.Instance.SpinSMR.GetBlendShapeWeight(i));
        }
    }
    /// <summary>
    /// Each time the panel is shown, slider positions are rebuilt from the stored centimetre
    /// values: height against the fixed base range, the circumferences against their height-scaled
    /// role ranges. Only sliders and labels change here; the character is not touched.
    /// </summary>
    void OnEnable()
    {
        ShenGaoSlider.value = GetSliderValueByValueCm(GlobeData.BaseRoleShenGaoMax, GlobeData.BaseRoleShenGaoMin, GlobeData.RoleShenGao,true);
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";

        XiongWeiSlider.value = GetSliderValueByValueCm(GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin, GlobeData.RoleXiongWei,true);
        xiongWeiLabel.text = (int)GlobeData.RoleXiongWei + "cm";

        YaoWeiSlider.value = GetSliderValueByValueCm(GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin, GlobeData.RoleYaoWei,true);
        yaoWeiLabel.text = (int)GlobeData.RoleYaoWei + "cm";

        TunWeiSlider.value = GetSliderValueByValueCm(GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin, GlobeData.RoleTunWei,true);
        tunWeiLabel.text = (int)GlobeData.RoleTunWei + "cm";
    }
    void OnDisable() { }
    /// <summary>
    /// Unity calls Start after Awake and OnEnable, so these captures are the positions OnEnable has
    /// just set; the panel then hides itself, which also triggers OnDisable.
    /// </summary>
    void Start()
    {
        EnterPanelShengaoValue = ShenGaoSlider.value;
        EnterPanelXiongWeiValue = XiongWeiSlider.value;
        EnterPanelYaoWeiValue = YaoWeiSlider.value;
        EnterPanelTunWeiValue = TunWeiSlider.value;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 设置身高
    /// </summary>
    public void SetShenGao()
    {
        // Applies the user-entered measurements in a fixed chain: height, then chest, waist and
        // hip. Height must come first: its click handler rescales the circumference ranges and
        // overwrites each circumference from the old slider positions, and the later steps then
        // replace those values with the user's and place the sliders within the new ranges.
        GlobeData.RoleShenGao = GlobeData.UserShenGao;
        ShenGaoSlider.value = GetSliderValueByValueCm(GlobeData.BaseRoleShenGaoMax, GlobeData.BaseRoleShenGaoMin, GlobeData.RoleShenGao,true);
        //当身高、胸围、腰围、臀围具体数值改变之后比例也会随即改变
        ShenGaoSliderOnClick(ShenGaoSlider.gameObject);
        SetXiongWei();
    }
    /// <summary>
    /// 设置胸围
    /// </summary>
    void SetXiongWei()
    {
        // The user value is converted to a fraction of the already height-scaled range, then the
        // click handler converts it back to cm and applies the blend shapes; a value outside the
        // range gives a fraction below 0 or above 1.
        GlobeData.RoleXiongWei = GlobeData.UserXiongWei;
        XiongWeiSlider.value = GetSliderValueByValueCm(GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin, GlobeData.RoleXiongWei,true);
        XiongWeiSliderOnClick(XiongWeiSlider.gameObject);
        SetYaoWei();
    }
    /// <summary>
    /// 设置腰围
    /// </summary>
    void SetYaoWei()
    {
        GlobeData.RoleYaoWei = GlobeData.UserYaoWei;
        YaoWeiSlider.value = GetSliderValueByValueCm(GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin, GlobeData.RoleYaoWei,true);
        YaoWeiSliderOnClick(YaoWeiSlider.gameObject);
        SetTunWei();
    }
    /// <summary>
    /// 设置臀围
    /// </summary>
    void SetTunWei()
    {
        // Last link of the chain; hip is applied and no further step follows.
        GlobeData.RoleTunWei = GlobeData.UserTunWei;
        TunWeiSlider.value = GetSliderValueByValueCm(GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin, GlobeData.RoleTunWei,true);
        TunWeiSliderOnClick(TunWeiSlider.gameObject);
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void ResetFigure()
    {
        // Restores the measurements and ranges saved by CopyFigure, then the scale and the
        // blend-shape weights on both meshes. Sliders and labels are not updated here; OnEnable
        // rebuilds them from these restored values the next time the panel is shown.
        GlobeData.RoleShenGao = GlobeData.oldHeight;
        GlobeData.RoleShenGaoMax = GlobeData.oldHeightMax;
        GlobeData.RoleShenGaoMin = GlobeData.oldHeightMin;

        GlobeData.RoleTunWei = GlobeData.oldTunWei;
        GlobeData.RoleTunWeiMax = GlobeData.oldTunWeiMax;
        GlobeData.RoleTunWeiMin = GlobeData.oldTunWeiMin;

        GlobeData.RoleXiongWei = GlobeData.oldXiongWei;
        GlobeData.RoleXiongWeiMax = GlobeData.oldXiongWeiMax;
        GlobeData.RoleXiongWeiMin = GlobeData.oldXiongWeiMin;

        GlobeData.RoleYaoWei = GlobeData.oldYaoWei;
        GlobeData.RoleYaoWeiMax = GlobeData.oldYaoWeiMax;
        GlobeData.RoleYaoWeiMin = GlobeData.oldYaoWeiMin;

        Role.Instance.transform.localScale = GlobeData.RoleScale;
        for (int i = 0; i < GlobeData.listBSValue.Count; i++)
        {
            // Indices 4 and 8 keep whatever weight they currently have; every other saved index is
            // written to both BaseMesh and SpinSMR.
            if (i == 4 || i == 8)
            {
                continue;
            }
            GlobeData.BaseMesh.SetBlendShapeWeight(i, GlobeData.listBSValue[i]);
            Role.Instance.SpinSMR.SetBlendShapeWeight(i, GlobeData.listBSValue[i]);
        }
    }
    /// <summary>
    /// The hip slider has already moved when this runs, so its value is read back, converted in the
    /// current hip range, labelled and applied.
    /// </summary>
    void TunWeiSliderOnClick(GameObject go)
    {
        //当臀围具体数值改变之后滑动条也会随即改变
        GlobeData.RoleTunWei = CalculateFigureData(TunWeiSlider.value, GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin);
        tunWeiLabel.text = (int)GlobeData.RoleTunWei + "cm";
        //混合变形与缩放
        SynchronousTunWei(GlobeData.RoleTunWei);
    }
    void YaoWeiSliderOnClick(GameObject go)
    {
        //当腰围具体数值改变之后滑动条也会随即改变
        GlobeData.RoleYaoWei = CalculateFigureData(YaoWeiSlider.value, GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin);
        yaoWeiLabel.text = (int)GlobeData.RoleYaoWei + "cm";
        //混合变形与缩放
        SynchronousYaoWei(GlobeData.RoleYaoWei);
    }
    void XiongWeiSliderOnClick(GameObject go)
    {
        //当胸围具体数值改变之后滑动条也会随即改变
        GlobeData.RoleXiongWei = CalculateFigureData(XiongWeiSlider.value, GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin);
        xiongWeiLabel.text = (int)GlobeData.RoleXiongWei + "cm";
        //混合变形与缩放
        SynchronousXiongWei(GlobeData.RoleXiongWei);
    }
    /// <summary>
    /// A click on the height track takes the same path as the height buttons without the step:
    /// recompute height and the circumferences, update the label, rescale the character.
    /// </summary>
    void ShenGaoSliderOnClick(GameObject go)
    {
        CalcuateNowShenGao();
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        SynchronousHeight(GlobeData.RoleShenGao);
    }
    void TunWeiSliderOnDrag(GameObject go, Vector2 delta)
    {
        //当臀围具体数值改变之后滑动条也会随即改变

        GlobeData.RoleTunWei = CalculateFigureData(TunWeiSlider.value, GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin);
        tunWeiLabel.text = (int)GlobeData.RoleTunWei + "cm";
        //混合变形与缩放
        SynchronousTunWei(GlobeData.RoleTunWei);
    }
    void YaoWeiSliderOnDrag(GameObject go, Vector2 delta)
    {
        //当腰围具体数值改变之后滑动条也会随即改变
        GlobeData.RoleYaoWei = CalculateFigureData(YaoWeiSlider.value, GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin);
        yaoWeiLabel.text = (int)GlobeData.RoleYaoWei + "cm";
        //混合变形与缩放
        SynchronousYaoWei(GlobeData.RoleYaoWei);
    }
    void XiongWeiSliderOnDrag(GameObject go, Vector2 delta)
    {
        //当胸围具体数值改变之后滑动条也会随即改变
        GlobeData.RoleXiongWei = CalculateFigureData(XiongWeiSlider.value, GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin);
        xiongWeiLabel.text = (int)GlobeData.RoleXiongWei + "cm";
        //混合变形与缩放
        SynchronousXiongWei(GlobeData.RoleXiongWei);
    }
    /// <summary>
    /// Linear map from a 0–1 fraction to centimetres: with min 70, max 110 and fraction 0.25 the
    /// result is 40 × 0.25 + 70 = 80.
    /// </summary>
    float CalculateFigureData(float sliderValue, float max, float min)
    {
        float dis = max - min;
        return dis * sliderValue + min;
    }
    /// <summary>
    /// 身高拖动条拖动函数
    /// </summary>
    /// <param name="go"></param>
    /// <param name="delta"></param>
    void ShenGaoSliderOnDrag(GameObject go, Vector2 delta)
    {
        CalcuateNowShenGao();
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        SynchronousHeight(GlobeData.RoleShenGao);
    }
    /// <summary>
    /// Height always maps through the fixed base range, never a scaled one, so the height slider
    /// position alone decides the height; a base range of 150–200 and a fraction of 0.52 give 176.
    /// </summary>
    void CalcuateNowShenGao()
    {
        float distance = GlobeData.BaseRoleShenGaoMax - GlobeData.BaseRoleShenGaoMin;
        float heightAboveMin = distance * ShenGaoSlider.value;
        GlobeData.RoleShenGao = GlobeData.BaseRoleShenGaoMin + heightAboveMin;
        CalculateNowFigureData();
    }
    void CalculateNowFigureData()
    {
        // The ratio of current to base height scales each circumference range. Base height 160 and
        // height 176 give 1.1, turning a base chest range of 70–110 into 77–121, so a chest slider
        // at 0.5 then reads 99 cm. Slider positions are kept; only the cm values and labels
        // change.
        float multiple = GlobeData.RoleShenGao / GlobeData.BaseRoleShenGao;

        //XiongWei
        GlobeData.RoleXiongWeiMax = GlobeData.BaseRoleXiongWeiMax * multiple;
        GlobeData.RoleXiongWeiMin = GlobeData.BaseRoleXiongWeiMin * multiple;
        GlobeData.RoleXiongWei = (GlobeData.RoleXiongWeiMax - GlobeData.RoleXiongWeiMin)
            * XiongWeiSlider.value + GlobeData.RoleXiongWeiMin;
        xiongWeiLabel.text = (int)GlobeData.RoleXiongWei + "cm";

        //YaoWei
        GlobeData.RoleYaoWeiMax = GlobeData.BaseRoleYaoWeiMax * multiple;
        GlobeData.RoleYaoWeiMin = GlobeData.BaseRoleYaoWeiMin * multiple;
        GlobeData.RoleYaoWei = (GlobeData.RoleYaoWeiMax - GlobeData.RoleYaoWeiMin)
            * YaoWeiSlider.value + GlobeData.RoleYaoWeiMin;
        yaoWeiLabel.text = (int)GlobeData.RoleYaoWei + "cm";

        //TunWei
        GlobeData.RoleTunWeiMax = GlobeData.BaseRoleTunWeiMax * multiple;
        GlobeData.RoleTunWeiMin = GlobeData.BaseRoleTunWeiMin * multiple;
        GlobeData.RoleTunWei = (GlobeData.RoleTunWeiMax - GlobeData.RoleTunWeiMin)
            * TunWeiSlider.value + GlobeData.RoleTunWeiMin;
        tunWeiLabel.text = (int)GlobeData.RoleTunWei + "cm";
    }
    /// <summary>
    /// 同步臀围
    /// </summary>
    /// <param name="tunWeiCm"></param>
    void SynchronousTunWei(float tunWeiCm)
    {
        //结合混合变形
        float rsliderValue = GetSliderValueByValueCm(GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin, GlobeData.RoleTunWei,true);
        // The role fraction is computed in the height-scaled range and the base fraction in the
        // base range, so the comparison is between slider positions, not centimetres; a height
        // change alone therefore leaves these blend shapes unchanged.
        float bsliderValue = GetSliderValueByValueCm(GlobeData.BaseRoleTunWeiMax, GlobeData.BaseRoleTunWeiMin, GlobeData.BaseRoleTunWei,true);

        // Only one of the two opposing shapes is non-zero at a time, and its weight is the gap in
        // fraction times 100: role 0.7 against base 0.5 gives 20 on index 3 and 0 on index 2.
        // Equal fractions clear both.
        if (rsliderValue > bsliderValue)
        {
            //BSshaofei低臀 index = 3
            //BSlide高臀 index = 2
            //臀围间距
            float disValue = (rsliderValue - bsliderValue) * 100;
            // Every weight is written to SpinSMR and BaseMesh alike, so the two meshes keep the
            // same shape.
            Role.Instance.SpinSMR.SetBlendShapeWeight(3, disValue);
            Role.Instance.SpinSMR.SetBlendShapeWeight(2, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(3, disValue);
            GlobeData.BaseMesh.SetBlendShapeWeight(2, 0);
        }
        else if (rsliderValue < bsliderValue)
        {
            //BSlide高臀 index = 2
            float disValue = (bsliderValue - rsliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(2, disValue);
            Role.Instance.SpinSMR.SetBlendShapeWeight(3, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(2, disValue);
            GlobeData.BaseMesh.SetBlendShapeWeight(3, 0);
        }
        else
        {
            Role.Instance.SpinSMR.SetBlendShapeWeight(2, 0);
            Role.Instance.SpinSMR.SetBlendShapeWeight(3, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(3, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(2, 0);
        }
    }
    /// <summary>
    /// 同步腰围
    /// </summary>
    /// <param name="showValue"></param>
    void SynchronousYaoWei(float showValue)
    {
        //结合混合变形
        float rsliderValue = GetSliderValueByValueCm(GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin, GlobeData.RoleYaoWei,true);
        // Same scheme as hip with indices 1 and 0; while both fractions lie inside 0–1, the weight
        // stays between 0 and 100.
        float bsliderValue = GetSliderValueByValueCm(GlobeData.BaseRoleYaoWeiMax, GlobeData.BaseRoleYaoWeiMin, GlobeData.BaseRoleYaoWei,true);

        if (rsliderValue > bsliderValue)
        {
            //BS肥胖 index = 1
            //BS健美 index = 0
            //腰围间距
            float disValue = (rsliderValue - bsliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(1, disValue);
            Role.Instance.SpinSMR.SetBlendShapeWeight(0, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(1, disValue);
            GlobeData.BaseMesh.SetBlendShapeWeight(0, 0);
        }
        else if (rsliderValue < bsliderValue)
        {
            //BS健美 index = 0
            float disValue = (bsliderValue - rsliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(0, disValue);
            Role.Instance.SpinSMR.SetBlendShapeWeight(1, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(0, disValue);
            GlobeData.BaseMesh.SetBlendShapeWeight(1, 0);
        }
        else
        {
            Role.Instance.SpinSMR.SetBlendShapeWeight(1, 0);
            Role.Instance.SpinSMR.SetBlendShapeWeight(0, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(1, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(0, 0);
        }
    }
    /// <summary>
    /// 同步胸围
    /// </summary>
    /// <param name="showValue"></param>
    void SynchronousXiongWei(float showValue)
    {
        //结合混合变形
        float rsliderValue = GetSliderValueByValueCm(GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin, GlobeData.RoleXiongWei,true);
        // Same scheme with indices 15 and 14: role 0.3 against base 0.5 gives weight 20 on index
        // 14 and clears index 15.
        float bsliderValue = GetSliderValueByValueCm(GlobeData.BaseRoleXiongWeiMax, GlobeData.BaseRoleXiongWeiMin, GlobeData.BaseRoleXiongWei,true);
        
        if (rsliderValue > bsliderValue)
        {
            //BS胖 index = 15
            //BS平 index = 14
            //胸围间距
            float disValue = (rsliderValue - bsliderValue) * 100 ;
            Role.Instance.SpinSMR.SetBlendShapeWeight(15, disValue);
            Role.Instance.SpinSMR.SetBlendShapeWeight(14, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(15, disValue);
            GlobeData.BaseMesh.SetBlendShapeWeight(14,0);
        }
        else if (rsliderValue < bsliderValue)
        {
            //BS平 index = 14
            float disValue = (bsliderValue - rsliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(14, disValue);
            Role.Instance.SpinSMR.SetBlendShapeWeight(15, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(14, disValue);
            GlobeData.BaseMesh.SetBlendShapeWeight(15, 0);
        }
        else
        {
            Role.Instance.SpinSMR.SetBlendShapeWeight(15, 0);
            Role.Instance.SpinSMR.SetBlendShapeWeight(14, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(15, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(14, 0);
        }
    }
    /// <summary>
    /// Inverse of CalculateFigureData, (now − min) / (max − min); 99 in the range 77–121 gives 22 /
    /// 44 = 0.5. If max equals min, the float division yields infinity or NaN instead of throwing.
    /// </summary>
    public float GetSliderValueByValueCm(float max, float min, float now ,bool isbool)
    {
        //此处对比的Base基础比例下的滑动tiao值
        float valueNow = now - min;
        float range = max - min;
        return valueNow / range;
    }
    /// <summary>
    /// 同步身高
    /// </summary>
    /// <param name="showValue"></param>
    void SynchronousHeight(float showValue)
    {
        //标准值 与当前设置的高度值 的比
        float size = showValue / GlobeData.BaseRoleShenGao;
        // The uniform scale is height over base height, 176 / 160 = 1.1 on all three axes, and it
        // replaces any previous scale of the Role transform.
        Role.Instance.transform.localScale = new Vector3(size, size, size);
    }
    /// <summary>
    /// The same linear map as CalculateFigureData, but it takes the span directly: span 40,
    /// fraction 0.25 and minimum 70 give 80.
    /// </summary>
    float CalculateLerpValueCmByDragValue(float sliderValue, float lerpValueCm, float minValue)
    {
        return lerpValueCm * sliderValue + minValue;
    }
    void OnDestroy()
    {
    }
}
