/*
 * Drives a body-shape panel made of a height slider with step buttons and a grid of preset figures
 * loaded from ConfigManager.FigureData. Height input turns the slider value into centimetres. It
 * then rescales the chest, waist and hip values and their ranges in GlobeData by height over base
 * height, and scales Role uniformly. Choosing a preset writes its four values into GlobeData,
 * moves the slider, and sets paired blend shapes on Role.SpinSMR and GlobeData.BaseMesh. XiongWei,
 * YaoWei and TunWei are shared by OnEnable, preset clicks and every height recalculation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 智能方案
/// 
/// </summary>
public class IntelligenceUI : MonoBehaviour
{
    public AccurateUI accurateUI;

    //--------人体参数UI
    //身高
    public UISlider ShenGaoSlider;
    //身高label
    private UILabel shenGaoLabel;

    public UIGrid Grid;

    /// <summary>
    /// Prefab loaded in Start and cloned once per config row by ShowUI.
    /// </summary>
    private GameObject item; //FigureItem

    //人体UI脚本
    private SetHeadUI rootScript;
    private List<FigureCfg> data;
    /// <summary>
    /// Kept in the same order as data; IfItemOnClick walks this list to clear every selection icon.
    /// </summary>
    private List<FigureItem> listItemScripts;

    //切换人体时--胸围
    public float XiongWei;
    //切换人体时--腰围
    public float YaoWei;
    //切换人体时--臀围
    public float TunWei;

    private UISprite shenGaoSliderJian;
    private UISprite shenGaoSliderJia;

    //身高Slider减小时的力度
    private float shengaoSliderJianxi = 0;

    void Awake()
    {
        // Children are looked up by name, so the slider object must contain children with these
        // names; click and drag on the slider both route to the same recalculation.
        shenGaoSliderJian = ShenGaoSlider.transform.FindChild("Increase").GetComponent<UISprite>();
        shenGaoSliderJia = ShenGaoSlider.transform.FindChild("Reduce").GetComponent<UISprite>();
        shenGaoLabel = ShenGaoSlider.transform.FindChild("right").GetComponent<UILabel>();
        TSingleton<EventManager>.Instance.OnClick(shenGaoSliderJian.gameObject, shenGaoSliderJianOnClick);
        TSingleton<EventManager>.Instance.OnClick(shenGaoSliderJia.gameObject, shenGaoSliderJiaOnClick);
        TSingleton<EventManager>.Instance.OnClick(ShenGaoSlider.gameObject, ShenGaoSliderOnClick);
        TSingleton<EventManager>.Instance.OnDrag(ShenGaoSlider.gameObject, ShenGaoSliderOnDrag);
        // Slider step worth one centimetre. With a range of 140 to 200 the step is 1/60, and
        // CalcuateNowShenGao turns each button click into a 1 cm change.
        shengaoSliderJianxi = 1f / (GlobeData.BaseRoleShenGaoMax - GlobeData.BaseRoleShenGaoMin);
    }

    private void shenGaoSliderJiaOnClick(GameObject go)
    {
        // Pins the value at 1 when the step would reach or pass the top, so height never exceeds
        // BaseRoleShenGaoMax.
        if (ShenGaoSlider.value + shengaoSliderJianxi < 1)
        {
            ShenGaoSlider.value += shengaoSliderJianxi;
        }
        else
        {
            ShenGaoSlider.value = 1;
        }
        // Height and measurements are recalculated first because the label and the Role scale both
        // read the new GlobeData.RoleShenGao.
        this.CalcuateNowShenGao();
        // The int cast truncates, so 172.8 shows as 172cm.
        this.shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        this.SynchronousHeight(GlobeData.RoleShenGao);
    }

    private void shenGaoSliderJianOnClick(GameObject go)
    {
        // Pinned at 0, so height never drops below BaseRoleShenGaoMin.
        if (ShenGaoSlider.value - shengaoSliderJianxi > 0)
        {
            ShenGaoSlider.value -= shengaoSliderJianxi;
        }
        else
        {
            ShenGaoSlider.value = 0;
        }
        this.CalcuateNowShenGao();
        this.shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        this.SynchronousHeight(GlobeData.RoleShenGao);
    }

    /// <summary>
    /// Runs each time the panel is shown, since Start hides it after building the grid, so the
    /// slider and label match whatever height GlobeData holds then.
    /// </summary>
    private void OnEnable()
    {
        //切换人体时--胸围
        XiongWei = GlobeData.RoleXiongWei * GlobeData.BaseRoleShenGao / GlobeData.RoleShenGao;
        //切换人体时--腰围
        YaoWei = GlobeData.RoleYaoWei * GlobeData.BaseRoleShenGao / GlobeData.RoleShenGao;
        //切换人体时--臀围
        TunWei = GlobeData.RoleTunWei * GlobeData.BaseRoleShenGao / GlobeData.RoleShenGao;
        // XiongWei, YaoWei and TunWei hold the unscaled measurements (the current ones at base
        // height) that every height change multiplies by the new ratio. They are captured here
        // before any slider event can fire.
        ShenGaoSlider.value = GetSliderValueByValueCm(GlobeData.BaseRoleShenGaoMax, GlobeData.BaseRoleShenGaoMin, GlobeData.RoleShenGao, true);
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
    }

    //获取当前身体数据在slider0-1之间的值
    public float GetSliderValueByValueCm(float max,float min,float now,bool isbool)
    {
        // Linear position of now between min and max: min 140, max 200 and now 170 give 0.5. The
        // result is not clamped, max must differ from min, and the last argument is not read.
        return (now - min) / (max - min);
    }

    void Start()
    {
        // Start fetches the open SetHeadUI, loads the item prefab and figure config, builds the
        // grid, then deactivates the panel until it is opened.
        rootScript = TSingleton<UIManager>.Instance.GetOpenUI<SetHeadUI>(EnumUIType.SETROLEPROPERTYUI);

        listItemScripts = new List<FigureItem>();

        item = TSingleton<LoadManager>.Instance.LoadItem("FigureItem");

        data = TSingleton<ConfigManager>.Instance.FigureData.GetAll();

        //根据数据获取个数添加到父节点中
        ShowUI();
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {

    }

    //-------身高slider事件
    private void ShenGaoSliderOnDrag(GameObject go, Vector2 delta)
    {
        // Each drag delta re-reads the slider value, so height follows the handle continuously;
        // delta itself is not used.
        this.CalcuateNowShenGao();
        this.shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        this.SynchronousHeight(GlobeData.RoleShenGao);
    }
    private void ShenGaoSliderOnClick(GameObject go)
    {
        this.CalcuateNowShenGao();
        this.shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";
        this.SynchronousHeight(GlobeData.RoleShenGao);
    }

    //计算当前身高
    private void CalcuateNowShenGao()
    {
        // Maps slider 0 to 1 onto the height range: 0.5 with 140 to 200 gives 140 + 30 = 170 cm.
        float lerpValue = (GlobeData.BaseRoleShenGaoMax - GlobeData.BaseRoleShenGaoMin) * ShenGaoSlider.value;
        //计算当前身高
        GlobeData.RoleShenGao = GlobeData.BaseRoleShenGaoMin + lerpValue;
        // Every height change must rescale the measurements, so this call comes after RoleShenGao
        // is written.
        this.CalculateNowFigureData();
    }

    //计算身体数据
    private void CalculateNowFigureData()
    {
        //计算身体比例
        float bili = (GlobeData.RoleShenGao / GlobeData.BaseRoleShenGao);
        //胸围
        GlobeData.RoleXiongWeiMax = GlobeData.BaseRoleXiongWeiMax * bili;
        // Ranges scale from the base ranges, while current values scale from the unscaled
        // XiongWei, YaoWei and TunWei. With base 170 and height 187, the ratio is 1.1, so an
        // unscaled chest of 90 becomes 99.
        GlobeData.RoleXiongWeiMin = GlobeData.BaseRoleXiongWeiMin * bili;
        GlobeData.RoleXiongWei = XiongWei * bili;

        //腰围
        GlobeData.RoleYaoWeiMax = GlobeData.BaseRoleYaoWeiMax * bili;
        GlobeData.RoleYaoWeiMin = GlobeData.BaseRoleYaoWeiMin * bili;
        GlobeData.RoleYaoWei = YaoWei * bili;

        //臀围
        GlobeData.RoleTunWeiMax = GlobeData.BaseRoleTunWeiMax * bili;
        GlobeData.RoleTunWeiMin = GlobeData.BaseRoleTunWeiMin * bili;
        GlobeData.RoleTunWei = TunWei * bili;
    }

    private void ShowUI()
    {
        // Each config row gets one cloned item parented to the grid, and the index passed to Init
        // matches its position in data and listItemScripts.
        for (int i = 0; i < data.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(Grid.gameObject, item);
            Grid.AddChild(obj.transform);

            obj.AddComponent<FigureItem>();
            FigureItem itemScript = obj.GetComponent<FigureItem>();
            listItemScripts.Add(itemScript);
            itemScript.Init(data[i], this, i);

            //第一次默认选中一个
            if (i == GlobeData.FigureSubscripts)
            {
                // Only the row whose index equals GlobeData.FigureSubscripts starts selected; an
                // index outside the data selects none.
                itemScript.OpenSelectIcon();
            }
            else
            {
                itemScript.CloseSelectIcon(); 
            }
        }
    }

    //同步身高数据
    private void SynchronousHeight(float showValue)
    {
        // Height 187 with base 170 gives 1.1 on every axis.
        float scale = showValue / GlobeData.BaseRoleShenGao;
        Role.Instance.transform.localScale = new Vector3(scale, scale, scale);
    }

    internal void IfItemOnClick(FigureItem item)
    {
        // All icons are cleared before the clicked one is shown, so at most one item appears
        // selected.
        for (int i = 0; i < listItemScripts.Count; i++)
        {
            this.listItemScripts[i].CloseSelectIcon();
        }
        item.OpenSelectIcon();
        //收到此次选中了哪个身材数据-同步到目前数据
        GlobeData.RoleShenGao = item.cfg.FigureData[0];
        //刷新身高及滚动显示
        ShenGaoSlider.value = GetSliderValueByValueCm(GlobeData.BaseRoleShenGaoMax, GlobeData.BaseRoleShenGaoMin, GlobeData.RoleShenGao, true);
        shenGaoLabel.text = (int)GlobeData.RoleShenGao + "cm";

        //计算出身体各参数
        CalcuateNowShenGao();
        // CalcuateNowShenGao ran with the old unscaled values, but it still rescales the Max and
        // Min ranges to the preset height; the preset values then overwrite the current
        // measurements.
        GlobeData.RoleXiongWei = item.cfg.FigureData[1];
        GlobeData.RoleYaoWei = item.cfg.FigureData[2];
        GlobeData.RoleTunWei = item.cfg.FigureData[3];

        //刷新身体各参数
        XiongWei = GlobeData.RoleXiongWei * GlobeData.BaseRoleShenGao / GlobeData.RoleShenGao;
        YaoWei = GlobeData.RoleYaoWei * GlobeData.BaseRoleShenGao / GlobeData.RoleShenGao;
        TunWei = GlobeData.RoleTunWei * GlobeData.BaseRoleShenGao / GlobeData.RoleShenGao;

        // The unscaled values now come from the preset, so later slider moves scale from the new
        // figure. Blend shapes run after height because they read the ranges rescaled above.
        this.SynchronousHeight(GlobeData.RoleShenGao);
        this.SynchronousXiongWei(GlobeData.RoleXiongWei);
        this.SynchronousYaoWei(GlobeData.RoleYaoWei);
        this.SynchronousTunWei(GlobeData.RoleTunWei);
    }

    //同步臀围数据
    private void SynchronousTunWei(float tunWeiCm)
    {
        // The hip value's position in its height-scaled range is compared with the base value's
        // position in the base range, and the gap times 100 becomes a weight: 0.7 against 0.5
        // gives 20. tunWeiCm is not read.
        float tunWeiSliderValue = GetSliderValueByValueCm(GlobeData.RoleTunWeiMax, GlobeData.RoleTunWeiMin, GlobeData.RoleTunWei, true);
        float baseTunWeiSliderValue = GetSliderValueByValueCm(GlobeData.BaseRoleTunWeiMax, GlobeData.BaseRoleTunWeiMin, GlobeData.BaseRoleTunWei, true);
        //如果比本身值大 用index3 (大)
        if (tunWeiSliderValue > baseTunWeiSliderValue)
        {
            float weight = (tunWeiSliderValue - baseTunWeiSliderValue) * 100;
            // Indices 2 and 3 are an opposing pair: one gets the weight and the other is zeroed on
            // both Role.SpinSMR and GlobeData.BaseMesh, so the two meshes stay in step.
            Role.Instance.SpinSMR.SetBlendShapeWeight(3, weight);
            Role.Instance.SpinSMR.SetBlendShapeWeight(2, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(3, weight);
            GlobeData.BaseMesh.SetBlendShapeWeight(2, 0);
        }
        else if (tunWeiSliderValue < baseTunWeiSliderValue)
        {
            float weight = (baseTunWeiSliderValue - tunWeiSliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(2, weight);
            Role.Instance.SpinSMR.SetBlendShapeWeight(3, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(2, weight);
            GlobeData.BaseMesh.SetBlendShapeWeight(3, 0);
        }
        else
        {
            // Equal positions reset both shapes of the pair.
            Role.Instance.SpinSMR.SetBlendShapeWeight(2, 0);
            Role.Instance.SpinSMR.SetBlendShapeWeight(3, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(3, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(2, 0);
        }
    }

    //同步腰围数据
    private void SynchronousYaoWei(float showValue)
    {
        // Same scheme as the hip method with the pair 0 and 1; index 1 takes the weight when the
        // waist sits higher in its range than the base.
        float yaoWeiSliderValue = GetSliderValueByValueCm(GlobeData.RoleYaoWeiMax, GlobeData.RoleYaoWeiMin, GlobeData.RoleYaoWei, true);
        float baseYaoWeiSliderValue = GetSliderValueByValueCm(GlobeData.BaseRoleYaoWeiMax, GlobeData.BaseRoleYaoWeiMin, GlobeData.BaseRoleYaoWei, true);
        //如果比本身值大 用index1 (大)
        if (yaoWeiSliderValue > baseYaoWeiSliderValue)
        {
            float weight = (yaoWeiSliderValue - baseYaoWeiSliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(1, weight);
            Role.Instance.SpinSMR.SetBlendShapeWeight(0, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(1, weight);
            GlobeData.BaseMesh.SetBlendShapeWeight(0, 0);
        }
        else if (yaoWeiSliderValue < baseYaoWeiSliderValue)
        {
            float weight = (baseYaoWeiSliderValue - yaoWeiSliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(0, weight);
            Role.Instance.SpinSMR.SetBlendShapeWeight(1, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(0, weight);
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

    //同步胸围数据
    private void SynchronousXiongWei(float showValue)
    {
        // Chest uses pair 14 and 15, with 15 for above-base and 14 for below-base.
        float xiongWeiSliderValue = GetSliderValueByValueCm(GlobeData.RoleXiongWeiMax, GlobeData.RoleXiongWeiMin, GlobeData.RoleXiongWei, true);
        float baseXiongWeiSliderValue = GetSliderValueByValueCm(GlobeData.BaseRoleXiongWeiMax, GlobeData.BaseRoleXiongWeiMin, GlobeData.BaseRoleXiongWei, true);

        //如果比本身值大 用index15 (大)
        if (xiongWeiSliderValue > baseXiongWeiSliderValue)
        {
            float weight = (xiongWeiSliderValue - baseXiongWeiSliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(15, weight);
            Role.Instance.SpinSMR.SetBlendShapeWeight(14, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(15, weight);
            GlobeData.BaseMesh.SetBlendShapeWeight(14, 0);
        }
        else if(xiongWeiSliderValue < baseXiongWeiSliderValue)
        {
            float weight = (baseXiongWeiSliderValue - xiongWeiSliderValue) * 100;
            Role.Instance.SpinSMR.SetBlendShapeWeight(14, weight);
            Role.Instance.SpinSMR.SetBlendShapeWeight(15, 0);
            GlobeData.BaseMesh.SetBlendShapeWeight(14, weight);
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

    //根据cm数值计算Slider数值：返回值：0-1
    public float GetSliderValueByValueCm(float valueCm, float minValue, float valueLerp)
    {
        // Divides the offset from minValue by the span passed as the third argument: 170 with min
        // 140 and span 60 gives 0.5.
        return (valueCm - minValue) / (valueLerp);
    }

    //根据slider0-1的数值结算当前value：返回值cm
    private float CalculateLerpValueCmByDragValue(float sliderValue,float lerpValueCm,float minValue)
    {
        // Inverse of the three-argument overload: 0.5 with span 60 and min 140 gives 170 cm.
        return lerpValueCm * sliderValue + minValue;
    }
}
