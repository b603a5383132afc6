/*
 * Holds a reference to a Communicate component and four sliders for height, bust, waist and hip.
 * It also holds twelve body measurements, each as a float plus a second float with the Temp
 * suffix. Start and Update are empty, so this component never reads or writes any of these fields
 * itself; whatever they mean is set by code that assigns them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BodySize : MonoBehaviour
{

	public Communicate cmc;

	// 身体尺寸滑动条
	public Slider flt_Hight;
	public Slider flt_Breats;
	public Slider flt_Waist;
	public Slider flt_Hip;

	// 身体尺寸滑动条的值
	public float sli_Height;
	/// <summary>
	/// Each measurement is paired with a Temp value. Nothing in this class links the two, and only
	/// four of the twelve measurements have a slider.
	/// </summary>
	public float sli_HeightTemp;
	public float sli_Breats;
	public float sli_BreatsTemp;
	public float sli_Waist;
	public float sli_WaistTemp;
	public float sli_Hip;
	public float sli_HipTemp;
	public float sli_Shoulder;
	public float sli_ShoulderTemp;
	public float sli_UpperBody;
	public float sli_UpperBodyTemp;
	public float sli_Leg;
	public float sli_LegTemp;
	public float sli_Arm;
	public float sli_ArmTemp;
	public float sli_BigArm;
	public float sli_BigArmTemp;
	public float sli_ForeArm;
	public float sli_ForeArmTemp;
	public float sli_Thigh;
	public float sli_ThighTemp;
	public float sli_Shank;
	public float sli_ShankTemp;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
