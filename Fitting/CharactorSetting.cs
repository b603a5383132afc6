/*
 * Each setter turns one slider value into the local scale of a body part, multiplying it by a
 * fixed factor per part. Whole-body, bust, waist, hip and head scale uniformly; lengths stretch
 * local x, widths stretch y and z. Paired setters write indices 0 and 1, so those arrays need at
 * least two entries.
 */
using UnityEngine;

public class CharactorSetting : MonoBehaviour
{
	//身体
	public GameObject person;
	//头
	public GameObject[] person_Head;
	//胸
	public GameObject[] person_Bust;
	//腰
	public GameObject person_Waist;
	//臀
	public GameObject[] person_Hip;
	//肩
	public GameObject[] person_Shoulder;
	//躯干
	public GameObject person_UpperBody;
	//腿
	public GameObject[] person_Leg;
	//臂
	public GameObject[] person_Arm;
	//大臂
	public GameObject[] person_BigArm;
	//小臂
	public GameObject[] person_ForeArm;
	//大腿
	public GameObject[] person_Thigh;
	//小腿
	public GameObject[] person_Shank;

	public void SetPersonHeight(float values)
	{
		// Scales the whole body uniformly; a value of 170 gives 0.935.
		person.transform.localScale = new Vector3(values * 0.0055f, values * 0.0055f, values * 0.0055f);
	}

	//胸 当传参值为160时 scale 1.968
	public void SetPersonBust(float values)
	{
		person_Bust[0].transform.localScale = new Vector3(values * 0.0123f, values * 0.0123f, values * 0.0123f);
		person_Bust[1].transform.localScale = new Vector3(values * 0.0123f, values * 0.0123f, values * 0.0123f);
	}
	//腰
	public void SetPersonWaist(float values)
	{
		// A waist value of 60 gives 0.96 on every axis.
		person_Waist.transform.localScale = new Vector3(values * 0.016f, values * 0.016f, values * 0.016f);
	}
	//臀
	public virtual void SetPersonHips(float values)
	{
		// A hip value of 100 gives 1.5 on both sides.
		person_Hip[0].transform.localScale = new Vector3(values * 0.015f, values * 0.015f, values * 0.015f);
		person_Hip[1].transform.localScale = new Vector3(values * 0.015f, values * 0.015f, values * 0.015f);
	}
	//头
	public void SetPersonHead(float values)
	{
		// A head value of 25 gives exactly 1.0.
		person_Head[0].transform.localScale = new Vector3(values * 0.04f, values * 0.04f, values * 0.04f);
		person_Head[1].transform.localScale = new Vector3(values * 0.04f, values * 0.04f, values * 0.04f);
	}
	//臂长
	public void SetPersonArmLength(float values)
	{
		// Only local x changes; an arm length of 80 gives 1.0.
		person_Arm[0].transform.localScale = new Vector3(values * 0.0125f, 1.0f, 1.0f);
		person_Arm[1].transform.localScale = new Vector3(values * 0.0125f, 1.0f, 1.0f);
	}
	//大臂宽
	public void SetPersonBigArmWidth(float values)
	{
		// Only y and z change; an upper-arm width of 30 gives 0.9.
		person_BigArm[0].transform.localScale = new Vector3(1.0f,values * 0.03f, values * 0.03f);
		person_BigArm[1].transform.localScale = new Vector3(1.0f,values * 0.03f, values * 0.03f);
	}
	//小臂宽
	public void SetPersonForeArmWidth(float values)
	{
		// A forearm width of 25 gives 1.0 on y and z.
		person_ForeArm[0].transform.localScale = new Vector3(1.0f, values*0.04f, values * 0.04f);
		person_ForeArm[1].transform.localScale = new Vector3(1.0f, values*0.04f, values * 0.04f);
	}

	//肩宽
	public void SetPersonShoulderWidth(float values)
	{
		// A shoulder width of 40 gives 1.0 on x.
		person_Shoulder[0].transform.localScale = new Vector3(values * 0.025f, 1.0f, 1.0f);
		person_Shoulder[1].transform.localScale = new Vector3(values * 0.025f, 1.0f, 1.0f);
	}
	//躯干
	public void SetPersonUpperBodyWidth(float values)
	{
		// Both upper-body setters write the same transform: width sets y and z, length sets x, so
		// each keeps the other's axes; width 50 gives 1.4, length 50 gives 1.045.
		person_UpperBody.transform.localScale = new Vector3(person_UpperBody.transform.localScale.x, values * 0.014f * 2, values * 0.014f * 2);
	}
	//大腿宽
	public void SetPersonThighWidth(float values)
	{
		// A thigh width of 50 gives 1.0 on y and z.
		person_Thigh[0].transform.localScale = new Vector3(1.0f, values * 0.02f, values * 0.02f);
		person_Thigh[1].transform.localScale = new Vector3(1.0f, values * 0.02f, values * 0.02f);
	}
	//小腿宽
	public void SetPersonShankWidth(float values)
	{
		// A shank width of 50 gives 1.3 on y and z.
		person_Shank[0].transform.localScale = new Vector3(1.0f, values * 0.026f, values * 0.026f);
		person_Shank[1].transform.localScale = new Vector3(1.0f, values * 0.026f, values * 0.026f);
	}
	public void SetPersonTripe(float values)
	{
		Debug.Log("values:" + values);
	}

	//腿长
	public void SetPersonLegLength(float values)
	{
		// A leg length of 96 gives about 0.998 on x.
		person_Leg[0].transform.localScale = new Vector3(values * 0.0104f, 1.0f, 1.0f);
		person_Leg[1].transform.localScale = new Vector3(values * 0.0104f, 1.0f, 1.0f);
	}
	//躯干长
	public void SetPersonUpperBodyLength(float values)
	{
		person_UpperBody.transform.localScale = new Vector3(values*0.0209f, person_UpperBody.transform.localScale.y, person_UpperBody.transform.localScale.z);
	}
	

}
