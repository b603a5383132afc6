/*
 * Drives the scene's ClothControl components from one place. Body methods find the control whose
 * isBody is set, cache it in bodyCloth and reuse it, while the other methods search the scene
 * again on each call. ClothDressLevel sorts controls by Level and passes each one to MeshChange on
 * every lower-level control. GetLevelByMesh maps a mesh name to a Level through meshData, and
 * PointInPolygon is a standalone even-odd test.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("服饰/衣服管理器")]
public sealed class ClothManager : MonoBehaviour
{
    public float lingkouX1 = 0.075f;
    public float lingkouX2 = -0.075f;
    public float lingkouY1 = 1.5f;
    public float lingkouY2 = 1.34f;
    public float Yao_X1 = 0.2f;
    public float Yao_X2 = -0.2f;
    public float Yao_Y1 = 1.03f;
    public float Yao_Y2 = 0.95f;
    /// <summary>
    /// Static, so one list is shared by every ClothManager and keeps its contents across scene
    /// loads.
    /// </summary>
    public static List<ClothMeshData> meshData = new List<ClothMeshData>();
    [HideInInspector]
    public bool isHaveWaiYi = false;
    [HideInInspector]
    public Vector3[] vers;
    [HideInInspector]
    public Vector3[] bodyVers;
    public GameObject cube;

    private static ClothManager _instance;
    ClothControl bodyCloth;

    public static ClothManager Instance
    {
        get
        {
            // Lazily finds the first active ClothManager. If there is none, the result stays null
            // and the search runs again on the next call.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ClothManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
    }

    public void Init()
    {
    }
    public void ClothBodyVertices()
    {
        if (bodyCloth == null)
        {
            ClothControl[] clothControls = FindObjectsOfType<ClothControl>();
            for (int i = 0; i < clothControls.Length; i++)
            {
                if (clothControls[i].isBody)
                {
                    bodyCloth = clothControls[i];
                    break;
                }
            }
        }
        // Writes into the shared mesh asset, so every renderer using that mesh gets bodyVers
        // before Init runs.
        bodyCloth.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices = bodyVers;
        bodyCloth.Init();
    }
    public int GetLevelByMesh(string meshName)
    {
        if (meshData.Count > 0)
        {
            for (int i = 0; i < meshData.Count; i++)
            {
                // Case-insensitive match where the first entry wins, so "Shirt" matches "shirt".
                // Returns -1 when the list is empty or nothing matches.
                if (meshData[i].Name.ToLower() == meshName.ToLower())
                {
                    return meshData[i].Level;
                }
            }
        }
        return -1;
    }

    public void ClothDressLevel()
    {
        DateTime star = DateTime.Now;
        List<ClothControl> clothControlList = new List<ClothControl>();
        ClothControl[] clothControls = FindObjectsOfType<ClothControl>();
        for (int i = 0; i < clothControls.Length; i++)
        {
            clothControlList.Add(clothControls[i]);
        }
        // Sorting ascending puts every higher-level control after the lower ones.
        clothControlList.Sort((c1, c2) =>
        {
            return c1.Level.CompareTo(c2.Level);
        });
        for (int i = 0; i < clothControlList.Count; i++)
        {
            for (int j = 0; j < clothControlList.Count - 1; j++)
            {
                // Each lower-level control gets every higher one in ascending order. For Levels
                // 0,1,2, control 0 gets 1 then 2, control 1 gets 2, and control 2 gets nothing.
                // Equal levels are skipped.
                if (clothControlList[i].Level < clothControlList[j + 1].Level)
                {
                    clothControlList[i].MeshChange(clothControlList[j + 1]);
                }
            }

        }
        DateTime end = DateTime.Now;
        TimeSpan runtime = end - star;
        // Wall-clock duration of the whole pass, in milliseconds.
        Debug.Log("压缩所有时间:" + runtime.TotalMilliseconds);
    }
    public void ClothDressBodyOld()
    {
        if (bodyCloth == null)
        {
            ClothControl[] clothControls = FindObjectsOfType<ClothControl>();
            for (int i = 0; i < clothControls.Length; i++)
            {
                if (clothControls[i].isBody)
                {
                    bodyCloth = clothControls[i];
                    break;
                }
            }
        }

        // Does nothing when the scene has no body control.
        if (bodyCloth != null)
            bodyCloth.MeshChangeOld();
    }

    public void ClothUpdateBody()
    {
        if (bodyCloth == null)
        {
            ClothControl[] clothControls = FindObjectsOfType<ClothControl>();
            for (int i = 0; i < clothControls.Length; i++)
            {
                if (clothControls[i].isBody)
                {
                    bodyCloth = clothControls[i];
                    break;
                }
            }
        }

        if (bodyCloth != null)
            bodyCloth.UpdateVertices();
    }

    public void ClothUpdateAll()
    {
        // FindObjectsOfType returns only active objects, so inactive clothes are left unchanged.
        ClothControl[] clothControls = FindObjectsOfType<ClothControl>();
        for (int i = 0; i < clothControls.Length; i++)
        {
            clothControls[i].UpdateVertices();
        }
    }

    public void ClothDressOld()
    {
        ClothControl[] clothControls = FindObjectsOfType<ClothControl>();
        for (int i = 0; i < clothControls.Length; i++)
        {
            clothControls[i].MeshChangeOld();
        }
    }

    public static bool PointInPolygon(int polySides, float[] polyX, float[] polyY, float x, float y)
    {
        // j trails i as the previous vertex, so the first edge joins the last vertex to the first.
        int i, j = polySides - 1;
        bool oddNodes = false;
        for (i = 0; i < polySides; i++)
        {
            // The half-open y test counts a vertex on the ray once and skips horizontal edges, so
            // the division below never divides by zero.
            if ((polyY[i] < y && polyY[j] >= y
              || polyY[j] < y && polyY[i] >= y))
            {
                if ((polyX[i] <= x || polyX[j] <= x))
                {
                    // Each crossing left of the point flips the result. For the unit square with x
                    // 0,1,1,0 and y 0,0,1,1, the point (0.5,0.5) crosses only the left edge at
                    // x=0, which gives true.
                    oddNodes ^= (polyX[i] + (y - polyY[i]) / (polyY[j] - polyY[i]) * (polyX[j] - polyX[i]) < x);
                }
            }
            j = i;
        }
        return oddNodes;
    }

}
