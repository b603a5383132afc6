/*
 * Drives a body-shape editing screen in Unity: twelve sliders reshape two skinned body meshes, and
 * a baked copy of the result is sent to a remote HTTP service whose per-vertex reply is later
 * applied to clothing meshes. Start bakes the base mesh once into the static vertex array used for
 * nearest-point lookups and seeds the remembered slider values. Update slides the three panels,
 * rewrites the measurement labels, and applies only the sliders whose value differs from its
 * remembered copy. UISubmit applies pending changes through BakeMs, which starts the BakeMes
 * upload coroutine unless one is already running. The reply fills vtx2, which BlendCloth reads
 * through getNearstPoint, and the communication object's bodyChanging flag stays true while the
 * upload runs.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;
//调整体态用
public class UISwich : MonoBehaviour
{
    public Communicate cmc;                    //通讯接口
    /// <summary>
    /// Receives every blend-shape weight that Update and BakeMs set, always in step with body0.
    /// </summary>
    public SkinnedMeshRenderer body;           //fat与slim变形
    /// <summary>
    /// Gets the same blend-shape weights as body; Start and BakeMes bake this renderer, so its
    /// shape is what ms0Vtx and the uploaded vertices come from.
    /// </summary>
    public SkinnedMeshRenderer body0;          //基础变形

    /// <summary>
    /// SetMenuPos writes this; Update slides the panel row until panel1's x is within 5 units of
    /// currentPanel times the screen width.
    /// </summary>
    public int currentPanel;                   //UI显示当前编号
    /// <summary>
    /// The panel the row last settled on; while it differs from currentPanel, Update keeps
    /// animating the panels.
    /// </summary>
    private int lastPanel;                     //UI变化临时变量
    public RectTransform panel1;               //UI第一个板块
    public RectTransform panel2;               //UI第二个板块
    public RectTransform panel3;               //UI第三个板块

    //Transform列表

    public Transform ArmL;                    //左臂
    public Transform ArmR;                    //右臂
    public Transform UpperBody;               //上身
    public Transform UpperBody0;
    public Transform BodyRoot;                //Body根部
    public Transform LegL;                    //左腿
    public Transform LegR;                    //右腿
    //pc
    public Transform ArmL00;                    //左臂
    public Transform ArmR00;                    //右臂
    public Transform UpperBody00;               //上身
    public Transform UpperBody000;
    public Transform BodyRoot00;                //Body根部
    public Transform LegL00;                    //左腿
    public Transform LegR00;                    //右腿
    //临时变量列表
    private float tem_Hight;
    /// <summary>
    /// This and the other tem_ fields hold the slider values already applied to the body; each
    /// Update branch runs only when its slider differs from its copy, then stores the new value, so
    /// an unchanged slider does no work.
    /// </summary>
    private float tem_Breats;
    private float tem_Waist;
    private float tem_Hip;
    private float tem_Shorder;
    private float tem_UpperBody;
    private float tem_LegLength;
    private float tem_ArmLength;
    private float tem_UpperArm;
    private float tem_FrontArm;
    private float tem_Thigh;
    private float tem_LowerLeg;
    //数据变化
    private float del_Hight;
    private float del_UpperBody;
    private float del_LegLegth;
    //UI数据
    public Slider flt_Hight;             //身高
    public Slider flt_Breats;            //上身宽度
    public Slider flt_Waist;             //腰围
    public Slider flt_Hip;              //臀围
    public Slider flt_Shorder;            //肩围
    public Slider flt_UpperBody;            //上半身比例
    public Slider flt_LegLength;            //腿长
    public Slider flt_ArmLength;            //臂展
    public Slider flt_UpperArm;             //上臂粗
    public Slider flt_FrontArm;             //前臂
    public Slider flt_Thigh;            //大腿
    public Slider flt_LowerLeg;            //小腿
    //显示
    public Text str_Hight;
    public Text str_Breats;            //上身宽度
    public Text str_Waist;             //腰围
    public Text str_Hip;              //臀围
    public Text str_Shorder;            //肩围
    public Text str_UpperBody;            //上半身比例
    public Text str_LegLength;            //腿长
    public Text str_ArmLength;            //臂展
    public Text str_UpperArm;             //上臂粗
    public Text str_FrontArm;             //前臂
    public Text str_Thigh;            //大腿
    public Text str_LowerLeg;            //小腿

    /// <summary>
    /// Both fields refer to the same mesh baked in Start.
    /// </summary>
    public static Mesh ms0;
    public static Mesh ms1;

    /// <summary>
    /// Vertex positions of body0 as baked in Start; getNearstPoint searches this array, so cloth
    /// lookups use the starting shape, not later slider edits.
    /// </summary>
    public static Vector3[] ms0Vtx;
    public static Vector3[] ms1Vtx;

    public static Vector3[] vtx;

    /// <summary>
    /// Maps a vertex index, as a decimal string, to the Vector3 read from the server reply; BakeMes
    /// clears and refills it, and BlendCloth reads it.
    /// </summary>
    public static Hashtable vtx2 = new Hashtable();
    /// <summary>
    /// Current animated anchor of panel1; panel2 and panel3 follow one and two screen widths to its
    /// right.
    /// </summary>
    Vector2 panelRowPos;

    /// <summary>
    /// True while BakeMes waits for its reply; BakeMs checks it so a second upload is not started
    /// on top of the first.
    /// </summary>
    private bool recvingVtx = false;
    // Use this for initialization
    void Start()
    {
        // The bake happens before the null check below, so body0 must be assigned even when that
        // check fails.
        Mesh m0 = new Mesh();
        body0.BakeMesh(m0);
        ms0 = m0;
        ms1 = m0;
        ms0Vtx = ms0.vertices;
        ms1Vtx = ms1.vertices;
        
        vtx = new Vector3[ms0.vertexCount];
        // On a missing body or cmc it returns before the panel layout and the remembered-value
        // setup, leaving every tem_ field at zero.
        if (body == null || cmc == null)
        {
            Debug.Log("UISwich数据不全");
            return;
        }

        // Lays the three panels side by side, one screen width apart, each 45% of the screen
        // height tall and raised by 30% of it.
        if (Screen.width < 1000)
        {
            panelRowPos = new Vector2(0, Screen.height * 0.3f);
            panel1.sizeDelta = new Vector2(1, Screen.height * 0.45f);
            panel2.sizeDelta = new Vector2(1, Screen.height * 0.45f);
            panel3.sizeDelta = new Vector2(1, Screen.height * 0.45f);
            panel1.anchoredPosition = new Vector2(0, Screen.height * 0.3f);
            panel2.anchoredPosition = new Vector2(Screen.width, Screen.height * 0.3f);
            panel3.anchoredPosition = new Vector2(Screen.width*2, Screen.height * 0.3f);
        }
        else
        {
            panelRowPos = new Vector2(0, Screen.height * 0.3f);
            panel1.sizeDelta = new Vector2(1, Screen.height * 0.45f);
            panel2.sizeDelta = new Vector2(1, Screen.height * 0.45f);
            panel3.sizeDelta = new Vector2(1, Screen.height * 0.45f);
            panel1.anchoredPosition = new Vector2(0, Screen.height*0.3f);
            panel2.anchoredPosition = new Vector2(Screen.width, Screen.height * 0.3f);
            panel3.anchoredPosition = new Vector2(Screen.width * 2, Screen.height * 0.3f);
        }
        // Provisional labels showing the slider value times 100; the first Update overwrites them
        // with the height-based formulas.
        str_Hight     .text = ((int)(flt_Hight          .value*100)).ToString() + "cm";
        str_Breats    .text = ((int)(flt_Breats         .value*100)).ToString() + "cm";
        str_Waist     .text = ((int)(flt_Waist          .value*100)).ToString() + "cm";
        str_Hip       .text = ((int)(flt_Hip            .value*100)).ToString() + "cm";
        str_Shorder   .text = ((int)(flt_Shorder        .value*100)).ToString() + "cm";
        str_UpperBody .text = ((int)(flt_UpperBody      .value*100)).ToString() + "cm";
        str_LegLength .text = ((int)(flt_LegLength      .value*100)).ToString() + "cm";
        str_ArmLength .text = ((int)(flt_ArmLength      .value*100)).ToString() + "cm";
        str_UpperArm  .text = ((int)(flt_UpperArm       .value*100)).ToString() + "cm";
        str_FrontArm  .text = ((int)(flt_FrontArm       .value*100)).ToString() + "cm";
        str_Thigh     .text = ((int)(flt_Thigh          .value*100)).ToString() + "cm";
        str_LowerLeg  .text = ((int)(flt_LowerLeg       .value*100)).ToString() + "cm";

        //临时变量初始化
        tem_Hight          =flt_Hight           .value;
        // Seeding the remembered values here means the first Update applies nothing until a slider
        // moves, so the blend shapes and transforms keep their scene state until then.
        tem_Breats         =flt_Breats          .value;       
        tem_Waist          =flt_Waist           .value;       
        tem_Hip            =flt_Hip             .value;     
        tem_Shorder        =flt_Shorder         .value;       
        tem_UpperBody      =flt_UpperBody       .value;       
        tem_LegLength      =flt_LegLength       .value;      
        tem_ArmLength      =flt_ArmLength       .value;       
        tem_UpperArm       =flt_UpperArm        .value;       
        tem_FrontArm       =flt_FrontArm        .value;     
        tem_Thigh          =flt_Thigh           .value;      
        tem_LowerLeg       =flt_LowerLeg        .value;      
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp with factor deltaTime*5 closes about a twelfth of the remaining gap per frame at 60
        // fps (0.0167*5 ≈ 0.083), which gives an eased slide.
        if (lastPanel != currentPanel)
        {
            if (Screen.width < 1000)
            {
                panelRowPos = Vector2.Lerp(panelRowPos, new Vector2(currentPanel * Screen.width, Screen.height*0.3f), Time.deltaTime * 5);
                panel1.anchoredPosition = panelRowPos;
                panel2.anchoredPosition = new Vector2(panelRowPos.x + Screen.width, panelRowPos.y);
                panel3.anchoredPosition = new Vector2(panelRowPos.x + Screen.width * 2, panelRowPos.y);
                panel1.sizeDelta = new Vector2(1, Screen.height * 0.45f);
                panel2.sizeDelta = new Vector2(1, Screen.height * 0.45f);
                panel3.sizeDelta = new Vector2(1, Screen.height * 0.45f);
                // The 5-unit snap is needed because Lerp only approaches the target; without it
                // lastPanel would never match and the panels would be repositioned every frame.
                if (Mathf.Abs(panel1.anchoredPosition.x - currentPanel * Screen.width) < 5)
                {
                    lastPanel = currentPanel;
                }
            }
            else
            {
                panelRowPos = Vector2.Lerp(panelRowPos, new Vector2(currentPanel * Screen.width, Screen.height*0.3f), Time.deltaTime * 5);
                panel1.anchoredPosition = panelRowPos;
                panel2.anchoredPosition = new Vector2(panelRowPos.x + Screen.width, panelRowPos.y);
                panel3.anchoredPosition = new Vector2(panelRowPos.x + Screen.width * 2, panelRowPos.y);
                panel1.sizeDelta = new Vector2(1, Screen.height * 0.45f);
                panel2.sizeDelta = new Vector2(1, Screen.height * 0.45f);
                panel3.sizeDelta = new Vector2(1, Screen.height * 0.45f);
                if (Mathf.Abs(panel1.anchoredPosition.x - currentPanel * Screen.width) < 5)
                {
                    lastPanel = currentPanel;
                }
            }
        }
        
        // Height label is 150 + value*40, so 0 gives 150cm, 0.5 gives 170cm and 1.0 gives 190cm;
        // the int cast truncates.
        str_Hight.text = ((int)(150 + flt_Hight.value * 40)).ToString() + "cm";
        // Each other label is a base share of that height plus the slider times a second share;
        // for example, height 170 with slider 0.5 gives 170*0.47 + 0.5*170*0.2 = 79.9 + 17 = 96.9,
        // shown as 96cm. All are recomputed every frame, so moving height changes every label.
        str_Breats.text = ((int)((150 + flt_Hight.value * 40) * 0.47f + flt_Breats.value * (150 + flt_Hight.value * 40) * 0.2f)).ToString() + "cm";
        str_Waist.text = ((int)((150 + flt_Hight.value * 40) * 0.33f + flt_Waist.value * (150 + flt_Hight.value * 40) * 0.33f)).ToString() + "cm";
        str_Hip.text = ((int)((150 + flt_Hight.value * 40) * 0.47f + flt_Hip.value * (150 + flt_Hight.value * 40) * 0.27f)).ToString() + "cm";
        str_Shorder.text = ((int)((150 + flt_Hight.value * 40) * 0.20f + flt_Shorder.value * (150 + flt_Hight.value * 40) * 0.13f)).ToString() + "cm";
        str_UpperBody.text = ((int)((150 + flt_Hight.value * 40) * 0.235f + flt_UpperBody.value * (150 + flt_Hight.value * 40) * 0.059f)).ToString() + "cm";
        str_LegLength.text = ((int)((150 + flt_Hight.value * 40) * 0.512f + flt_LegLength.value * (150 + flt_Hight.value * 40) * 0.059f)).ToString() + "cm";
        str_ArmLength.text = ((int)((150 + flt_Hight.value * 40) * 0.33f + flt_ArmLength.value * (150 + flt_Hight.value * 40) * 0.07f)).ToString() + "cm";
        str_UpperArm.text = ((int)((150 + flt_Hight.value * 40) * 0.13f + flt_UpperArm.value * (150 + flt_Hight.value * 40) * 0.17f)).ToString() + "cm";
        str_FrontArm.text = ((int)((150 + flt_Hight.value * 40) * 0.13f + flt_FrontArm.value * (150 + flt_Hight.value * 40) * 0.17f)).ToString() + "cm";
        str_Thigh.text = ((int)((150 + flt_Hight.value * 40) * 0.30f + flt_Thigh.value * (150 + flt_Hight.value * 40) * 0.17f)).ToString() + "cm";
        str_LowerLeg.text = ((int)((150 + flt_Hight.value * 40) * 0.17f + flt_LowerLeg.value * (150 + flt_Hight.value * 40) * 0.17f)).ToString() + "cm";



		// Height sets a uniform root scale of value*0.118+0.941 (0 gives 0.941, 0.5 gives exactly
		// 1.0, 1.0 gives 1.059) and moves the root up by a tenth of the change.
		if (tem_Hight != flt_Hight.value)
		{
			del_Hight = flt_Hight.value - tem_Hight;
			float scaleHight = flt_Hight.value * 0.118f + 0.941f;
			BodyRoot.localScale = new Vector3(scaleHight, scaleHight, scaleHight);
			BodyRoot.position += new Vector3(0, del_Hight * 0.1f, 0);
			tem_Hight = flt_Hight.value;
		}
		// Each shaped slider drives a pair of blend shapes split at a pivot value, and the unused
		// shape is zeroed so only one of the pair carries weight. Above the pivot the second
		// shape's weight rises from near 0; below it the first shape's weight rises toward 100 as
		// the slider falls. Here the pivot is 0.4: 0 gives shape 14 weight 100, 0.4 gives 0, and
		// 1.0 gives shape 15 weight 0.6*166.7 ≈ 100.
		if(tem_Breats != flt_Breats.value)
		{
			if(flt_Breats.value > 0.4f)
			{
				body.SetBlendShapeWeight(14,0);
				body.SetBlendShapeWeight(15,(flt_Breats.value - 0.4f)*166.7f);

                body0.SetBlendShapeWeight(14, 0);
                body0.SetBlendShapeWeight(15, (flt_Breats.value - 0.4f) * 166.7f);
            }
			else
			{
				body.SetBlendShapeWeight(15,0);
				body.SetBlendShapeWeight(14,(100 - flt_Breats.value * 250));
                
                body0.SetBlendShapeWeight(15,0);
				body0.SetBlendShapeWeight(14,(100 - flt_Breats.value * 250));
			}
			tem_Breats = flt_Breats.value;
		}
		if(tem_Waist != flt_Waist.value)
		{
			// Waist pivot is 0.25: 0.25*400 = 100, so the lower shape reaches 0 exactly there, and
			// 1.0 gives shape 8 weight 0.75*133 = 99.75.
			if(flt_Waist.value > 0.25f)
			{
				body.SetBlendShapeWeight(8,(flt_Waist.value - 0.25f) * 133);
				body.SetBlendShapeWeight(9,0);

                body0.SetBlendShapeWeight(8, (flt_Waist.value - 0.25f) * 133);
                body0.SetBlendShapeWeight(9, 0);
            }
			else
			{
				body.SetBlendShapeWeight(8,0);
				body.SetBlendShapeWeight(9,(100 - flt_Waist.value * 400));

                body0.SetBlendShapeWeight(8, 0);
                body0.SetBlendShapeWeight(9, (100 - flt_Waist.value * 400));
            }
			tem_Waist = flt_Waist.value;
		}
		if(tem_Hip != flt_Hip.value)
		{
			// Hip pivot is 0.28: the lower shape holds 100 - 99.96 = 0.04 at the pivot, and 1.0
			// gives shape 11 weight 0.72*139 ≈ 100.1.
			if(flt_Hip.value > 0.28f)
			{
				body.SetBlendShapeWeight(10,0);
				body.SetBlendShapeWeight(11,(flt_Hip.value - 0.28f) * 139);

                body0.SetBlendShapeWeight(10, 0);
                body0.SetBlendShapeWeight(11, (flt_Hip.value - 0.28f) * 139);
            }
			else
			{
				body.SetBlendShapeWeight(10,(100 - flt_Hip.value *357));
				body.SetBlendShapeWeight(11,0);

                body0.SetBlendShapeWeight(10, (100 - flt_Hip.value * 357));
                body0.SetBlendShapeWeight(11, 0);
            }
			tem_Hip = flt_Hip.value;
		}
		if(tem_Shorder != flt_Shorder.value)
		{
			// Shoulder pivot is 0.6664: at the pivot the lower shape still holds 100 - 0.6664*149
			// ≈ 0.71, and 1.0 gives shape 13 weight 0.3336*300 ≈ 100.1.
			if(flt_Shorder.value > 0.6664f)
			{
				body.SetBlendShapeWeight(12,0);
				body.SetBlendShapeWeight(13,(flt_Shorder.value - 0.6664f) * 300);
                body0.SetBlendShapeWeight(12, 0);
                body0.SetBlendShapeWeight(13, (flt_Shorder.value - 0.6664f) * 300);
            }
			else
			{
				body.SetBlendShapeWeight(12, (100 - flt_Shorder.value * 149));
				body.SetBlendShapeWeight(13, 0);

                body0.SetBlendShapeWeight(12, (100 - flt_Shorder.value * 149));
                body0.SetBlendShapeWeight(13, 0);
            }
			tem_Shorder = flt_Shorder.value;
		}
		// Upper-body and leg-length sliders are coupled: moving one moves the other by the
		// opposite amount, keeping their sum unless the Slider clamps it. For example, moving from
		// 0.17 to 0.27 raises UpperBody by 0.0041 and UpperBody0 by 0.002, drops the root by
		// 0.0083, sets the leg x-scale to 0.1*-0.11+1 = 0.989, and takes 0.1 from the leg slider.
		if(tem_UpperBody != flt_UpperBody.value)
		{
			del_UpperBody = flt_UpperBody.value - tem_UpperBody;
			UpperBody.position += new Vector3(0,del_UpperBody * 0.041f,0);
			UpperBody0.position += new Vector3(0, del_UpperBody * 0.02f, 0);
            BodyRoot.position += new Vector3(0,del_UpperBody * -0.083f,0);

            float legScale = (flt_UpperBody.value - 0.17f)* -0.11f + 1;
				LegL.localScale = new Vector3(legScale,1,1);
				LegR.localScale = new Vector3(legScale,1,1);

			// Storing the new leg value right after this keeps the leg-length branch below from
			// treating the forced change as a user edit in the same pass.
			flt_LegLength.value -= del_UpperBody;
			tem_LegLength = flt_LegLength.value;

			tem_UpperBody = flt_UpperBody.value;
		}
		// Reverse side of the coupling: per unit of change, UpperBody moves down 0.04 and the root
		// up 0.08, the legs use (value-0.2)*0.125+1 (0.2 gives 1.0), and the upper-body slider
		// gets the opposite change. Whichever branch ran last sets the leg scale.
		if(tem_LegLength != flt_LegLength.value)
		{
			del_LegLegth = flt_LegLength.value - tem_LegLength;
			UpperBody.position -= new Vector3(0,del_LegLegth * 0.04f,0);
			UpperBody0.position -= new Vector3(0, del_LegLegth * 0.02f, 0);
            BodyRoot.position += new Vector3(0,del_LegLegth * 0.08f,0);

            float legScale = (flt_LegLength.value - 0.2f) * 0.125f + 1;
				LegL.localScale = new Vector3(legScale,1,1);
				LegR.localScale = new Vector3(legScale,1,1);

			// Updating both remembered values stops the upper-body branch from replaying this
			// change on the next frame.
			flt_UpperBody.value -= del_LegLegth;
			tem_UpperBody = flt_UpperBody.value;
			tem_LegLength = flt_LegLength.value;
		}
		if(tem_ArmLength != flt_ArmLength.value)
		{
            // Arm x-scale is value*0.25+0.82, so 0.72 gives 1.0, 0 gives 0.82 and 1.0 gives 1.07.
            ArmL.localScale = new Vector3(flt_ArmLength.value * 0.25f + 0.82f, 1, 1);
            ArmR.localScale = new Vector3(flt_ArmLength.value * 0.25f + 0.82f, 1, 1);

            tem_ArmLength = flt_ArmLength.value;
		}
		if(tem_UpperArm != flt_UpperArm.value)
		{
			// Upper-arm pivot is 0.39: 0.39*256 = 99.84 leaves 0.16 on shape 5, and 1.0 gives
			// shape 0 weight 0.61*164 ≈ 100.
			if(flt_UpperArm.value > 0.39f)
			{
				body.SetBlendShapeWeight(0,(flt_UpperArm.value - 0.39f)*164);
				body.SetBlendShapeWeight(5,0);

                body0.SetBlendShapeWeight(0, (flt_UpperArm.value - 0.39f) * 164);
                body0.SetBlendShapeWeight(5, 0);
            }
			else
			{
				body.SetBlendShapeWeight(0,0);
				body.SetBlendShapeWeight(5,(100 - flt_UpperArm.value * 256));

                body0.SetBlendShapeWeight(0, 0);
                body0.SetBlendShapeWeight(5, (100 - flt_UpperArm.value * 256));
            }
			tem_UpperArm = flt_UpperArm.value;
		}
		if(tem_FrontArm != flt_FrontArm.value)
		{
			// Forearm uses the same pivot and factors as the upper arm, on shapes 1 and 6.
			if(flt_FrontArm.value > 0.39f)
			{
				body.SetBlendShapeWeight(1,(flt_FrontArm.value - 0.39f)*164);
				body.SetBlendShapeWeight(6,0);

                body0.SetBlendShapeWeight(1, (flt_FrontArm.value - 0.39f) * 164);
                body0.SetBlendShapeWeight(6, 0);
            }
			else
			{
				body.SetBlendShapeWeight(1,0);
				body.SetBlendShapeWeight(6,(100 - flt_FrontArm.value * 256));

                body0.SetBlendShapeWeight(1, 0);
                body0.SetBlendShapeWeight(6, (100 - flt_FrontArm.value * 256));
            }
			tem_FrontArm = flt_FrontArm.value;
		}
		if(tem_Thigh != flt_Thigh.value)
		{
			// Thigh pivot is 0.32: 0.32*312.5 = 100 exactly, and 1.0 gives shape 4 weight 0.68*147
			// ≈ 100.
			if(flt_Thigh.value > 0.32f)
			{
                
                body.SetBlendShapeWeight(4,(flt_Thigh.value - 0.32f)*147);
				body.SetBlendShapeWeight(7,0);
                
                body0.SetBlendShapeWeight(4, (flt_Thigh.value - 0.32f) * 147);
                body0.SetBlendShapeWeight(7, 0);
            }
			else
			{
                
                body.SetBlendShapeWeight(4,0);
				body.SetBlendShapeWeight(7,(100 - flt_Thigh.value * 312.5f));

                body0.SetBlendShapeWeight(4, 0);
                body0.SetBlendShapeWeight(7, (100 - flt_Thigh.value * 312.5f));
            }
			tem_Thigh = flt_Thigh.value;
		}
		if(tem_LowerLeg != flt_LowerLeg.value)
		{
			// Lower-leg pivot is 0.41: 100 - 0.41*244 = -0.04 at the pivot, and 1.0 gives shape 3
			// weight 0.59*169 ≈ 99.7.
			if(flt_LowerLeg.value > 0.41f)
			{
				body.SetBlendShapeWeight(3,(flt_LowerLeg.value - 0.41f)*169);
				body.SetBlendShapeWeight(2,0);

                body0.SetBlendShapeWeight(3, (flt_LowerLeg.value - 0.41f) * 169);
                body0.SetBlendShapeWeight(2, 0);
            }
			else
			{
				body.SetBlendShapeWeight(3,0);
				body.SetBlendShapeWeight(2,(100 - flt_LowerLeg.value * 244));

                body0.SetBlendShapeWeight(3, 0);
                body0.SetBlendShapeWeight(2, (100 - flt_LowerLeg.value * 244));
            }
			tem_LowerLeg = flt_LowerLeg.value;
		}
	}
    /// <summary>
    /// Repeats Update's slider-change steps, so anything moved since the last frame reaches both
    /// meshes and the bones before baking, and both copies must be edited together. It then starts
    /// the upload; if one is already in progress, these edits are not sent.
    /// </summary>
    public void BakeMs()
    {
        
        if (tem_Hight != flt_Hight.value)
        {
            del_Hight = flt_Hight.value - tem_Hight;
            float scaleHight = flt_Hight.value * 0.118f + 0.941f;
            BodyRoot.localScale = new Vector3(scaleHight, scaleHight, scaleHight);
            BodyRoot.position += new Vector3(0, del_Hight * 0.1f, 0);
            tem_Hight = flt_Hight.value;
        }
        if (tem_Breats != flt_Breats.value)
        {
            if (flt_Breats.value > 0.4f)
            {
                body.SetBlendShapeWeight(14, 0);
                body.SetBlendShapeWeight(15, (flt_Breats.value - 0.4f) * 166.7f);

                body0.SetBlendShapeWeight(14, 0);
                body0.SetBlendShapeWeight(15, (flt_Breats.value - 0.4f) * 166.7f);
            }
            else
            {
                body.SetBlendShapeWeight(15, 0);
                body.SetBlendShapeWeight(14, (100 - flt_Breats.value * 250));

                body0.SetBlendShapeWeight(15, 0);
                body0.SetBlendShapeWeight(14, (100 - flt_Breats.value * 250));
            }
            tem_Breats = flt_Breats.value;
        }
        if (tem_Waist != flt_Waist.value)
        {
            if (flt_Waist.value > 0.25f)
            {
                body.SetBlendShapeWeight(8, (flt_Waist.value - 0.25f) * 133);
                body.SetBlendShapeWeight(9, 0);

                body0.SetBlendShapeWeight(8, (flt_Waist.value - 0.25f) * 133);
                body0.SetBlendShapeWeight(9, 0);
            }
            else
            {
                body.SetBlendShapeWeight(8, 0);
                body.SetBlendShapeWeight(9, (100 - flt_Waist.value * 400));

                body0.SetBlendShapeWeight(8, 0);
                body0.SetBlendShapeWeight(9, (100 - flt_Waist.value * 400));
            }
            tem_Waist = flt_Waist.value;
        }
        if (tem_Hip != flt_Hip.value)
        {
            if (flt_Hip.value > 0.28f)
            {
                body.SetBlendShapeWeight(10, 0);
                body.SetBlendShapeWeight(11, (flt_Hip.value - 0.28f) * 139);

                body0.SetBlendShapeWeight(10, 0);
                body0.SetBlendShapeWeight(11, (flt_Hip.value - 0.28f) * 139);
            }
            else
            {
                body.SetBlendShapeWeight(10, (100 - flt_Hip.value * 357));
                body.SetBlendShapeWeight(11, 0);

                body0.SetBlendShapeWeight(10, (100 - flt_Hip.value * 357));
                body0.SetBlendShapeWeight(11, 0);
            }
            tem_Hip = flt_Hip.value;
        }
        if (tem_Shorder != flt_Shorder.value)
        {
            if (flt_Shorder.value > 0.6664f)
            {
                body.SetBlendShapeWeight(12, 0);
                body.SetBlendShapeWeight(13, (flt_Shorder.value - 0.6664f) * 300);
                body0.SetBlendShapeWeight(12, 0);
                body0.SetBlendShapeWeight(13, (flt_Shorder.value - 0.6664f) * 300);
            }
            else
            {
                body.SetBlendShapeWeight(12, (100 - flt_Shorder.value * 149));
                body.SetBlendShapeWeight(13, 0);

                body0.SetBlendShapeWeight(12, (100 - flt_Shorder.value * 149));
                body0.SetBlendShapeWeight(13, 0);
            }
            tem_Shorder = flt_Shorder.value;
        }
        if (tem_UpperBody != flt_UpperBody.value)
        {
            del_UpperBody = flt_UpperBody.value - tem_UpperBody;
            UpperBody.position += new Vector3(0, del_UpperBody * 0.041f, 0);
            UpperBody0.position += new Vector3(0, del_UpperBody * 0.02f, 0);
            BodyRoot.position += new Vector3(0, del_UpperBody * -0.083f, 0);

            float legScale = (flt_UpperBody.value - 0.17f) * -0.11f + 1;
            LegL.localScale = new Vector3(legScale, 1, 1);
            LegR.localScale = new Vector3(legScale, 1, 1);

            flt_LegLength.value -= del_UpperBody;
            tem_LegLength = flt_LegLength.value;

            tem_UpperBody = flt_UpperBody.value;
        }
        if (tem_LegLength != flt_LegLength.value)
        {
            del_LegLegth = flt_LegLength.value - tem_LegLength;
            UpperBody.position -= new Vector3(0, del_LegLegth * 0.04f, 0);
            UpperBody0.position -= new Vector3(0, del_LegLegth * 0.02f, 0);
            BodyRoot.position += new Vector3(0, del_LegLegth * 0.08f, 0);

            float legScale = (flt_LegLength.value - 0.2f) * 0.125f + 1;
            LegL.localScale = new Vector3(legScale, 1, 1);
            LegR.localScale = new Vector3(legScale, 1, 1);

            flt_UpperBody.value -= del_LegLegth;
            tem_UpperBody = flt_UpperBody.value;
            tem_LegLength = flt_LegLength.value;
        }
        if (tem_ArmLength != flt_ArmLength.value)
        {
            ArmL.localScale = new Vector3(flt_ArmLength.value * 0.25f + 0.82f, 1, 1);
            ArmR.localScale = new Vector3(flt_ArmLength.value * 0.25f + 0.82f, 1, 1);

            tem_ArmLength = flt_ArmLength.value;
        }
        if (tem_UpperArm != flt_UpperArm.value)
        {
            if (flt_UpperArm.value > 0.39f)
            {
                body.SetBlendShapeWeight(0, (flt_UpperArm.value - 0.39f) * 164);
                body.SetBlendShapeWeight(5, 0);

                body0.SetBlendShapeWeight(0, (flt_UpperArm.value - 0.39f) * 164);
                body0.SetBlendShapeWeight(5, 0);
            }
            else
            {
                body.SetBlendShapeWeight(0, 0);
                body.SetBlendShapeWeight(5, (100 - flt_UpperArm.value * 256));

                body0.SetBlendShapeWeight(0, 0);
                body0.SetBlendShapeWeight(5, (100 - flt_UpperArm.value * 256));
            }
            tem_UpperArm = flt_UpperArm.value;
        }
        if (tem_FrontArm != flt_FrontArm.value)
        {
            if (flt_FrontArm.value > 0.39f)
            {
                body.SetBlendShapeWeight(1, (flt_FrontArm.value - 0.39f) * 164);
                body.SetBlendShapeWeight(6, 0);

                body0.SetBlendShapeWeight(1, (flt_FrontArm.value - 0.39f) * 164);
                body0.SetBlendShapeWeight(6, 0);
            }
            else
            {
                body.SetBlendShapeWeight(1, 0);
                body.SetBlendShapeWeight(6, (100 - flt_FrontArm.value * 256));

                body0.SetBlendShapeWeight(1, 0);
                body0.SetBlendShapeWeight(6, (100 - flt_FrontArm.value * 256));
            }
            tem_FrontArm = flt_FrontArm.value;
        }
        if (tem_Thigh != flt_Thigh.value)
        {
            if (flt_Thigh.value > 0.32f)
            {

                body.SetBlendShapeWeight(4, (flt_Thigh.value - 0.32f) * 147);
                body.SetBlendShapeWeight(7, 0);

                body0.SetBlendShapeWeight(4, (flt_Thigh.value - 0.32f) * 147);
                body0.SetBlendShapeWeight(7, 0);
            }
            else
            {

                body.SetBlendShapeWeight(4, 0);
                body.SetBlendShapeWeight(7, (100 - flt_Thigh.value * 312.5f));

                body0.SetBlendShapeWeight(4, 0);
                body0.SetBlendShapeWeight(7, (100 - flt_Thigh.value * 312.5f));
            }
            tem_Thigh = flt_Thigh.value;
        }
        if (tem_LowerLeg != flt_LowerLeg.value)
        {
            if (flt_LowerLeg.value > 0.41f)
            {
                body.SetBlendShapeWeight(3, (flt_LowerLeg.value - 0.41f) * 169);
                body.SetBlendShapeWeight(2, 0);

                body0.SetBlendShapeWeight(3, (flt_LowerLeg.value - 0.41f) * 169);
                body0.SetBlendShapeWeight(2, 0);
            }
            else
            {
                body.SetBlendShapeWeight(3, 0);
                body.SetBlendShapeWeight(2, (100 - flt_LowerLeg.value * 244));

                body0.SetBlendShapeWeight(3, 0);
                body0.SetBlendShapeWeight(2, (100 - flt_LowerLeg.value * 244));
            }
            tem_LowerLeg = flt_LowerLeg.value;
        }
        LOG.LogToClient("UUDress", "BAKEMESH BakeMeshs✿✿✿");
        // StartCoroutine by name only finds a coroutine method on this component, so the string
        // must match BakeMes.
        if (!recvingVtx)
            StartCoroutine("BakeMes");
        
    }
    /// <summary>
    /// Sends the current body shape to the remote service and fills vtx2 from its reply. Unity runs
    /// a coroutine up to its first yield inside StartCoroutine, so recvingVtx and bodyChanging are
    /// already true when BakeMs returns.
    /// </summary>
    public IEnumerator BakeMes()
    {
        recvingVtx = true;
        // Cleared before the request so that on failure BlendCloth finds no entries and leaves
        // cloth vertices unchanged.
        vtx2.Clear();
        
        
        LOG.LogToClient("UISwich", "bodyChanging = true");
        cmc.bodyChanging = true;
        Mesh msTemp = new Mesh();
        // Bakes body0 with all its current blend-shape weights; the temporary mesh is destroyed
        // right after its vertices are copied, so each bake leaves no extra mesh object behind.
        body0.BakeMesh(msTemp);
        Vector3[] bakedVertices = msTemp.vertices;
        Destroy(msTemp);
       
        // The request body is {"pos":[{"x":..,"y":..,"z":..}, ...]}, with one entry per baked
        // vertex in mesh vertex order.
        JsonData pos = new JsonData();
        pos["pos"] = new JsonData();
        for (int i = 0; i < bakedVertices.Length; i++)
        {
            JsonData temp = new JsonData();
            temp["x"] = bakedVertices[i].x;
            temp["y"] = bakedVertices[i].y;
            temp["z"] = bakedVertices[i].z;
            pos["pos"].Add(temp);
        }
        byte[] postData = Encoding.UTF8.GetBytes(pos.ToJson());
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        string url = "http://calc.example:8271/ufashion/ws/algorithm/calculate";
        
        
        // A WWW built with post data and headers sends a POST; yielding on it resumes once the
        // request finishes, so the loop below only runs if it is not yet done.
        WWW wwUp = new WWW(url, postData, headers);
       
        yield return wwUp;

        while (!wwUp.isDone)
        {
            LOG.LogToClient("UISwich", "!wwUp.isDone");
            yield return new WaitForEndOfFrame();
        }
        
        
        
        // A non-null error skips parsing and leaves vtx2 empty.
        if (wwUp.error != null)
        {
            Debug.LogError(wwUp.error);
            LOG.LogToClient("UISwich", "通信失败！！");
        }
        else
        {
            
            // The reply is one JSON object. Each key is a vertex index string, and each value
            // holds x, y and z. Any other reply is logged and leaves vtx2 empty, as on error.
            try
            {
            JsonData aJson = JsonMapper.ToObject(wwUp.text);
            
            IDictionary tdictionary = aJson;
            foreach (string akey in tdictionary.Keys)
            {
                IDictionary j = tdictionary[akey] as IDictionary;
                // A missing coordinate or a value that float.Parse rejects throws here, and the
                // catch empties vtx2 rather than keeping a partial map.
                Vector3 v = new Vector3(float.Parse(j["x"].ToString()), float.Parse(j["y"].ToString()), float.Parse(j["z"].ToString()));
                vtx2.Add(akey, v);
            }
            }
            catch (Exception e)
            {
                vtx2.Clear();
                Debug.LogError(e.Message);
            }
            
        }
        // Both flags are reset on every path, so a failed request still clears bodyChanging and
        // lets BakeMs start the next upload.
        wwUp.Dispose();
        recvingVtx = false;
        cmc.bodyChanging = false;
        LOG.LogToClient("UISwich", "BAKEMESH Compete" + vtx2.Count);
    }
    /// <summary>
    /// Moves each cloth vertex by subtracting the vector stored for its nearest base-body vertex;
    /// vertices whose nearest index has no entry stay where they are. Each vertex scans all of
    /// ms0Vtx, so the cost grows with cloth vertices times body vertices, and positions are
    /// compared as given in mesh space.
    /// </summary>
    public void BlendCloth(Mesh clothMesh)
    {
        Vector3[] cv = clothMesh.vertices;
        for (int i = 0; i < cv.Length; i++)
        {
            Vector3 d = Vector3.zero;
            string n = getNearstPoint(cv[i]);
            if (vtx2.ContainsKey(n))
            {
                d = (Vector3)vtx2[n];
                cv[i] = cv[i] - d;
            }
        }
        // Writing the array back and then recalculating bounds and normals keeps culling and
        // lighting consistent with the moved vertices.
        clothMesh.vertices = cv;
        clothMesh.RecalculateBounds();
        clothMesh.RecalculateNormals();
    }

    /// <summary>
    /// Linear search for the closest vertex in ms0Vtx, returned as its index string to match the
    /// vtx2 keys. With a starting distance of 1000, index 0 is returned if no vertex is closer than
    /// that, and ties keep the earlier index because the comparison is strict.
    /// </summary>
    public string getNearstPoint(Vector3 nowVtx)
    {
        float nearestDistance = 1000;
        int nearestIndex = 0;
        for (int i = 0; i < ms0Vtx.Length; i++)
        {
            float len = Vector3.Distance(nowVtx, ms0Vtx[i]);
            if(len < nearestDistance)
            {
                nearestDistance = len;
                nearestIndex = i;
            }
        }
        return nearestIndex.ToString();
    }

    public void UICancel()
    {
        // Resets body parameters through cmc, gives control back to the character by re-enabling
        // its CharactorControl, and hides this UI; no upload is made.
        cmc.ResetBodyPams();
        gameObject.GetComponent<Communicate>().role.GetComponent<CharactorControl>().enabled = true;
        cmc.setUIShow(false);
    }

    public void UISubmit()
    {
        Debug.Log("Mesh is Baking+++++++++++++++++++++++++++++++Button");
        // BakeMs runs first so pending slider edits are applied and the upload started before
        // control returns and parameters are committed; by then bodyChanging is already true.
        BakeMs();
        gameObject.GetComponent<Communicate>().role.GetComponent<CharactorControl>().enabled = true;
        cmc.setUIShow(false);

        cmc.commitBodyParams();
    }

    public void SetMenuPos(int panel)
    {
        // Only records the target; Update does the sliding, and no range check is made here.
        currentPanel = panel;
    }

}
