/**
 * 描述：模型切片，根据坐标系，坐标数组变化，生成新对应模型权重，制作权重模型的新网格
 * 适用：2D与3D模型服饰实时更换切换

 */
using System.Collections.Generic;	//Dictionary
using System;
using System.Security.Cryptography;
using Object = UnityEngine.Object;

using UnityEngine;

/// <summary>
/// Deforms a skinned mesh for layered clothing: another ClothControl's front and back polygons
/// select vertices by their x and y, and those vertices are either marked in uv3 or pushed along
/// their normals.
/// </summary>
[AddComponentMenu("服饰/衣服 %y")]
public class ClothControl:MonoBehaviour
{
	/// <summary>
	/// _oldVCS, _oldUVS and _normals cache the mesh arrays at Init; _newVC and _newUV are working
	/// copies cloned from them, so the originals stay available for resets and for offsets measured
	/// from rest.
	/// </summary>
	private Vector3[] _oldVCS;
	private Vector2[] _oldUVS;
	private Mesh _bodySkin;
	
	public int Level;

	//是否是身体
	public bool isBody =false;

	/// <summary>
	/// Q_List and H_List come from the garment passed to MeshChange; toQ_List and toH_List are this
	/// object's own front and back polygons loaded in Init.
	/// </summary>
	private List<ClothAB> Q_List =new List<ClothAB>();
	private List<ClothAB> H_List = new List<ClothAB>();
	private List<ClothAB> toQ_List = new List<ClothAB>();
	private List<ClothAB> toH_List = new List<ClothAB>();

	[HideInInspector]
	public List<ClothPosData> toPosdata = new List<ClothPosData>();
	[HideInInspector]
	public List<ClothPosData> posdata = new List<ClothPosData>();

	[HideInInspector]
	public List<ClothPosData> toHPosdata = new List<ClothPosData>();
	[HideInInspector]
	public List<ClothPosData> hposdata = new List<ClothPosData>();

	[SerializeField]
	public float xi = 0.03f;

	/// <summary>
	/// _vers holds vertices locked by the collar or waist rules, which MeshPolygon skips
	/// afterwards; _dics maps each offset vertex to its current inward depth.
	/// </summary>
	private List<int> _vers = new List<int>();
	private Dictionary<int,float> _dics = new Dictionary<int, float>();

	//缓存衣服更新的网格数据
	private Vector3[] _newVC;
	private Vector2[] _newUV;
	private SkinnedMeshRenderer skinMesh;

	private float [] lingkouX;
	private float [] lingkouY;
	private float [] yaoX;
	private float [] yaoY;

	private Vector3[] _normals;
	private bool _isInit;

	private float lingkou = 0.01f;

	public List<string> UpLevels = new List<string>();

	//初始化
	private void Awake()
	{
		// Collar and waist rectangles read from ClothManager, with corners in a closed order for
		// PointInPolygon, such as (X2,Y1),(X1,Y1),(X1,Y2),(X2,Y2) for the collar.
		lingkouX = new float[4];
		lingkouX[0] = ClothManager.Instance.lingkouX2;
		lingkouX[1] = ClothManager.Instance.lingkouX1;
		lingkouX[2] = ClothManager.Instance.lingkouX1;
		lingkouX[3] = ClothManager.Instance.lingkouX2;
		
		lingkouY = new float[4];
		lingkouY[0] = ClothManager.Instance.lingkouY1;
		lingkouY[1] = ClothManager.Instance.lingkouY1;
		lingkouY[2] = ClothManager.Instance.lingkouY2;
		lingkouY[3] = ClothManager.Instance.lingkouY2;

		yaoX = new float[4];
		yaoX[0] = ClothManager.Instance.Yao_X1;
		yaoX[1] = ClothManager.Instance.Yao_X2;
		yaoX[2] = ClothManager.Instance.Yao_X2;
		yaoX[3] = ClothManager.Instance.Yao_X1;

		yaoY = new float[4];
		yaoY[0] = ClothManager.Instance.Yao_Y1;
		yaoY[1] = ClothManager.Instance.Yao_Y1;
		yaoY[2] = ClothManager.Instance.Yao_Y2;
		yaoY[3] = ClothManager.Instance.Yao_Y2;

		// Garments initialise here; a body must call Init itself.
		if (!isBody) {
			Init();
		}
	}

	public void UpdateVertices() {
		// Re-reads vertices and drops tracked offsets, but _oldUVS is not re-read, so Init must
		// have run first.
		if (_bodySkin != null) {
			_oldVCS = _bodySkin.vertices;
			_newVC = _oldVCS.Clone() as Vector3[];
			_newUV = _oldUVS.Clone() as Vector2[];
			_vers.Clear();
			_dics.Clear();
		}
	}
	
	public void Init() {
		


		bool isBreaked = false;
		// The first meshData entry whose Name equals this GameObject's name supplies polygons,
		// level and settings; without a match the field defaults stay, and float.Parse throws on
		// malformed XiShu or LingKou.
		if (ClothManager.meshData.Count > 0) {
			for (int i = 0; i < ClothManager.meshData.Count; i++) {
				if (ClothManager.meshData[i].Name == name) {
					toQ_List = ClothManager.meshData[i].abq;
					toH_List = ClothManager.meshData[i].abh;
					Level = ClothManager.meshData[i].Level;
					lingkou = float.Parse(ClothManager.meshData[i].LingKou);
					toPosdata = DisPosToData(ClothManager.meshData[i].Pos);
					toHPosdata = DisPosToData(ClothManager.meshData[i].HPos);
					xi = float.Parse(ClothManager.meshData[i].XiShu);
					isBreaked = true;
					break;
				}
			}
		}
		// Needs a SkinnedMeshRenderer on the same object; sharedMesh is edited in place, so every
		// renderer sharing it sees the changes.
		skinMesh = GetComponent<SkinnedMeshRenderer>();
		_bodySkin = skinMesh.sharedMesh;
		_oldVCS = _bodySkin.vertices;
		_normals = _bodySkin.normals;
		_oldUVS = _bodySkin.uv;
		_newVC = _oldVCS.Clone() as Vector3[];
		_newUV = _oldUVS.Clone() as Vector2[];
		_vers.Clear();
		_dics.Clear();
		UpLevels.Clear();

		_isInit = true;
	}

	private List<ClothPosData> DisPosToData(string value) {
		string[] ss;
		// Format is groups "x,y,axs" joined by '_'; for example "0.1,0.2,1.5_0.3,0.4,2" yields two
		// points.
		ss = value.Split('_');
		List<ClothPosData> datas = new List<ClothPosData>();
		for (int i = 0; i < ss.Length; i++) {
			ClothPosData data = DisPosToData1(ss[i]);
			if (data != null) {
				datas.Add(data);
			}
		} 
		return datas;
	}
	
	private ClothPosData DisPosToData1(string value) {
		string[] ss;
		ss = value.Split(',');
		ClothPosData data = new ClothPosData();
		// Groups without exactly three fields return null and are dropped, so an empty string
		// yields an empty list.
		if (ss.Length == 3) {
			data.xy = new Vector2(float.Parse(ss[0]),float.Parse(ss[1]));
			data.axs = float.Parse(ss[2]);
		}else {
			return null;
		}

		return data;
	}
	
	private float[] StringToFloats(string value) {
		string[] ss;
		ss = value.Split(',');
		float[] f = new float[ss.Length];
		for (int i = 0; i < ss.Length; i++) {
			f[i] = float.Parse(ss[i]);
		}
		return f;
	}
	
	//还原
	public void MeshChangeOld()
	{
		if (!_isInit) {
			Debug.Log("未初始化");
			return;
		}
		Q_List = null;
		H_List = null;

		// Restores working buffers and uv3 from the cached originals and forgets applied garments.
		_newVC = _oldVCS.Clone() as Vector3[];
		_newUV = _oldUVS.Clone() as Vector2[];
		_vers.Clear();
		_dics.Clear();

		_bodySkin.uv3 = _oldUVS;
		UpLevels.Clear();
	}
	
	//获得前衣服的系数
	private float GetQianXi(Vector2 vc1,float value,int toLevel) {
		// Front depth: axs of the nearest posdata point (1 if none lies within 1000), halved for a
		// body under a T_ level, times value; axs 2, value 0.03, body, T_WaiTao gives 2*0.5*0.03 =
		// 0.03.
		float a = 1;
		float b = 1;

		if (isBody) {
			if (toLevel == ClothConst.T_WaiTao || toLevel == ClothConst.T_DaYi || toLevel == ClothConst.T_KuZi) {
				b = 0.5f;
			}
		}
		
		
		
		
		float minDist = 1000;
		for ( int i =0; i< posdata.Count;i++) {
			float dist = Vector2.Distance(vc1, posdata[i].xy);
			if (dist < minDist) {
				minDist = dist;
				a = posdata[i].axs;
			}
		}
		
		a = a * b;
		
		a = a * value;

		return a;
	}
	
	//获得后衣服的系数
	private float GetHouXi(Vector2 vc1,float value,int toLevel) {
		// Same as GetQianXi but matched against the back points in hposdata.
		float a = 1;
		float b = 1;

		if (isBody) {
			if (toLevel == ClothConst.T_WaiTao || toLevel == ClothConst.T_DaYi || toLevel == ClothConst.T_KuZi) {
				b =0.5f;
			}
		}
		
		
		
		
		float minDist = 1000;
		for ( int i =0; i< hposdata.Count;i++) {
			float dist = Vector2.Distance(vc1, hposdata[i].xy);
			if (dist < minDist) {
				minDist = dist;
				a = hposdata[i].axs;
			}
		}
		
		a = a * b;
		
		a = a * value;
		
		return a;
	}
	
	//获得系数
	private float GetXi(Vector2 vc1) {
		
		float minDist = 1000;
		float a = 1;
		for ( int i =0; i< posdata.Count;i++) {
			float dist = Vector2.Distance(vc1, posdata[i].xy);
			if (dist < minDist) {
				minDist = dist;
				a = posdata[i].axs;
			}
		}
		// Nearest axs below 1 gives 1, anything else 0.8; empty posdata leaves a at 1, so it
		// returns 0.8.
		a = a < 1 ? 1 : 0.8f;

		return a;
	}
	
	public void MeshChangeLingKou(int toLevel =0)
	{
	}
	
	// a、b 数组为多边形各顶点的 x、y 坐标
	private void MeshPolygon(ClothControl clothControl,float[] a,float[] b, int i,int dir)
	{
		// Vertex i is processed only if inside polygon (a, b) and not already locked in _vers.
		int toLevel = clothControl.Level;

		
		if (ClothManager.PointInPolygon(a.Length, a, b, _newVC[i].x, _newVC[i].y))
		{
			if (_vers.Contains(i))
			{
				
			}
			else
			{
				//是否处于裤口的区域
				if (ClothManager.PointInPolygon(lingkouX.Length, lingkouX, lingkouY, _newVC[i].x, _newVC[i].y)) {
					// Collar vertices move inward once by lingkou, 0.005 deeper for a body, then
					// are locked.
					if (isBody && lingkou != 0) {
						_newVC[i] -= _normals[i] * (lingkou +0.005f);
					}else {
						_newVC[i] -= _normals[i] * lingkou;
					}
					
					_vers.Add(i);
					return;
				}

				
				//腰这里
				if (!isBody && toLevel == ClothConst.T_KuZi) {
					if (ClothManager.PointInPolygon(yaoX.Length, yaoX, yaoY, _newVC[i].x,_newVC[i].y)) {

						// Trouser waist vertices snap to the nearest ClothManager vertex, its z
						// scaled by 0.9 for one named mesh or else by GetXi of its x and y, then
						// are locked.
						float minDist = 1000;
						Vector3 oldV = _newVC[i];
						for (int j = 0; j < ClothManager.Instance.vers.Length; j++) {
							float dist = Vector3.Distance(_newVC[i], ClothManager.Instance.vers[j]);
							if (dist < minDist) {
								minDist = dist;
								oldV = ClothManager.Instance.vers[j];
								if (name == "yifu77_m") {
									oldV.z = oldV.z * 0.9f;
								}else {
									oldV.z = oldV.z * GetXi(oldV);
								}
								

							}
						}
						
						_newVC[i] = oldV;
						_vers.Add(i);
						return;
					}
				}
				
				//根据坐标系计算
				float xi = 0;
				// dir 1 is front and 2 is back; any other value leaves the depth at 0.
				if (dir == 1) {
					xi = GetQianXi(_newVC[i],this.xi,toLevel);				
				}else if(dir ==2) {
					xi = GetHouXi(_newVC[i], this.xi, toLevel);
				}
				
				float largerXi = xi * 2;
				float xsX = xi * 1;
				// A first hit subtracts from the current position; later hits reset from the
				// original vertex only when the new depth exceeds the stored one, so stored 0.03
				// with largerXi 0.06 moves the vertex to 0.06 below rest.
				if (!_dics.ContainsKey(i)) {
					_newVC[i] -= _normals[i] * xi;
					_dics.Add(i, xi);
				}else {
					
					if (isBody) {
						if (toLevel == ClothConst.T_DaYi || toLevel == ClothConst.T_WaiTao || toLevel == ClothConst.T_KuZi) {
							if (_dics[i] < largerXi) {
								_newVC[i] = _oldVCS[i] - _normals[i] * largerXi;
								_dics[i] = largerXi;
							}
						}else {
							if (_dics[i] < xsX) {
								_newVC[i] = _oldVCS[i] - _normals[i] * xsX;
								_dics[i] = xsX;
							}
						}

					}else {
						if (_dics[i] < xsX) {
							_newVC[i] = _oldVCS[i] - _normals[i] * xsX;
							_dics[i] = xsX;
						}
					}
				}
			}

			

		}
	}

	public void MeshStretching() {
		// Vertices with z at or above 0 test this object's front polygons, others its back ones;
		// each containing TYPE "1" polygon adds 0.01 along the normal, so two overlapping polygons
		// give 0.02.
		for (int i = 0; i < _newVC.Length; i++) {
			if (_newVC[i].z >= 0) {
				for (int j = 0; j < toQ_List.Count; j++) {
					if (toQ_List[j].TYPE == "1") {
						if (ClothManager.PointInPolygon(toQ_List[j].A.Length, toQ_List[j].A, toQ_List[j].B, _newVC[i].x, _newVC[i].y)) {
							_newVC[i] = _newVC[i] + _normals[i] * 0.01f;
						}
					}
				}
			}else {
				for (int j = 0; j < toH_List.Count; j++) {
					if (toH_List[j].TYPE == "1") {
						if (ClothManager.PointInPolygon(toH_List[j].A.Length, toH_List[j].A, toH_List[j].B, _newVC[i].x, _newVC[i].y)) {
							_newVC[i] = _newVC[i] + _normals[i] * 0.01f;
						}
					}
				}
			}
			
			
		}
		
		// Written to the shared mesh, not a per-renderer copy.
		_bodySkin.vertices = _newVC;
	}

	private void MeshPolygonA(ClothControl clothControl,float[] a,float[] b, int i,int dir)
	{
		if (ClothManager.PointInPolygon(a.Length, a, b, _newVC[i].x, _newVC[i].y))
		{
			// Vertices inside the polygon get the marker (-1,0) in the working UV buffer.
			_newUV[i] = new Vector2(-1,0);
		}
	}

	private void OnDestroy()
	{
		// Restores uv3 when the component goes away or the application quits.
		MeshChangeOld();
	}

	private void OnApplicationQuit()
	{
		MeshChangeOld();
	}


	public void MeshChange(ClothControl clothControl =null)
	{
		// A null garment returns before anything is recorded or written.
		if (clothControl == null) {
			return;
		}

		UpLevels.Add(clothControl.name);
		Q_List = clothControl.toQ_List;
		H_List = clothControl.toH_List;
		posdata = clothControl.toPosdata;
		hposdata = clothControl.toHPosdata;
		
		// Marking runs only when the garment has front polygons; vertices with z at or above 0 use
		// them, others the back list.
		if (Q_List != null && Q_List.Count > 0)
		{
			for (int i = 0; i < _newVC.Length; i++)
			{
				
				if (_newVC[i].z == 0) {
					Debug.Log("_newVC [i].z");
				}

				if (_newVC[i].z >= 0)
				{
					for (int j = 0; j < Q_List.Count; j++)
					{
						float[] A = Q_List[j].A;
						float[] B = Q_List[j].B;
						MeshPolygonA(clothControl,A, B, i,1);
					}	
				}
				else
				{
					for (int j = 0; j < H_List.Count; j++)
					{
						float[] A = H_List[j].A;
						float[] B = H_List[j].B;
						MeshPolygonA(clothControl,A, B, i,2);		
					}
				}
			}	
		}
		
		
		// _newUV is not reset between calls, so marks from several garments accumulate until
		// MeshChangeOld or UpdateVertices.
		_bodySkin.uv3 = _newUV;
	}
}
