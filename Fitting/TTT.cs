/*
 * Reshapes this object's shared mesh so its vertices fall inside a polygon outlined by child
 * marker transforms. Markers are added and removed through AddPosTF and RemovePosTF. UpdatePos
 * copies their local x and y into the polygon arrays a, b and posVC, then MeshChange rebuilds the
 * vertices from the original positions cached in oldVCS, pulling each one that lies outside the
 * polygon toward the nearest marker. Clearing the markers sets a to null, so the next MeshChange
 * writes the original vertices back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TTT : MonoBehaviour {

    public float clip_X=0.05f;
    public float clip_Y_UP=0.05f;
    public float clip_Y_DOWN = 0.05f;

    private Mesh _bodySkin;

    public float Chang;
    public float Kuan;
    Vector3 vc1;
    /// <summary>
    /// Vertex bounds seen by MeshChange. They are only widened, never reset, so they keep the
    /// extremes from every call since their serialized starting values.
    /// </summary>
    public float _mixX, _maxX, _mixY, _maxY; 
    public Transform cube1;
    [SerializeField]
    private Direction dir;
	// Use this for initialization
	void Start () {
        print(cube1.localPosition);
	}
    public GameObject pos;
    /// <summary>
    /// List order is the polygon's vertex order: pointInPolygon joins each marker to the one before
    /// it and the first to the last.
    /// </summary>
    public List<Transform> posTF = new List<Transform>();
    public List<Vector2> posVC = new List<Vector2>();
    [SerializeField]
    private Vector3[] oldVCS;
    [SerializeField]
    private float[] a;
    [SerializeField]
    private float[] b;
    /// <summary>
    /// Rebuilds the polygon from the current marker positions and reshapes the mesh; with no
    /// markers it changes nothing, not even the mesh.
    /// </summary>
    public void UpdatePos() {
        posVC.Clear();
        if (posTF.Count > 0)
        {
            a = new float[posTF.Count ];
            b = new float[posTF.Count ];
            for (int i = 0; i < posTF.Count; i++)
            {
                posVC.Add(new Vector2(posTF[i].localPosition.x, posTF[i].localPosition.y));
                a[i] = posTF[i].localPosition.x;
                b[i] = posTF[i].localPosition.y;
            }
            MeshChange(gameObject.GetComponent<SkinnedMeshRenderer>(), gameObject.GetComponent<Cloth>());
        }
        
    }
    public void AddPosTF()
    {
        // New markers start at this object's local origin; the mesh is not reshaped until
        // UpdatePos runs.
        GameObject obj = GameObject.Instantiate(pos);
        obj.transform.parent = transform;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        posTF.Add(obj.transform);
    }
    public void RemovePosTF(Transform tf)
    {
        if (tf != null)
        {
            for (int i = 0; i < posTF.Count; i++)
            {
                if (tf == posTF[i])
                {
                    posTF.Remove(tf);
                    // DestroyImmediate removes the marker at once, before the polygon is rebuilt
                    // below.
                    DestroyImmediate(tf.gameObject);
                    break;
                }
            }
        }
        
        // Removing the last marker restores the mesh through ClearPosTF instead of reshaping it.
        if (posTF.Count > 0) UpdatePos(); else ClearPosTF();
    }
    public void ClearPosTF()
    {
        for (int i = 0; i < posTF.Count; i++)
        {
            if (posTF[i] != null)
                DestroyImmediate(posTF[i].gameObject);
        }
        posTF.Clear();
        posVC.Clear();
        // With a null, MeshChange skips the clamping loop and writes an unchanged copy of oldVCS,
        // restoring the mesh.
        a = null;
        MeshChange(gameObject.GetComponent<SkinnedMeshRenderer>(), gameObject.GetComponent<Cloth>());
    }
    IEnumerator DelayedMeshChange() {
        yield return new WaitForSeconds(0.1F);
        MeshChange(gameObject.GetComponent<SkinnedMeshRenderer>(), gameObject.GetComponent<Cloth>());
    }
    public void MeshChange(SkinnedMeshRenderer skinMesh, Cloth cloth)
    {
        if (_bodySkin == null)
        {
            // Only the first mesh seen is cached as the baseline source. Writing sharedMesh
            // changes the mesh asset for every renderer that uses it.
            _bodySkin = skinMesh.sharedMesh;
        }
        if (oldVCS == null || oldVCS.Length == 0)
            oldVCS = _bodySkin.vertices;
        // Cloth is switched off before the vertices change, and nothing here switches it back on.
        if (cloth)
            cloth.enabled = false;
        // Cloning leaves oldVCS untouched, so repeated calls do not compound.
        Vector3[] newVC = oldVCS.Clone() as Vector3[];
        List<Vector3> veticVcL = new List<Vector3>();
        List<Vector4> tangentsVcL = new List<Vector4>();
        List<BoneWeight> boneWeigntVcL = new List<BoneWeight>();
        print("newVC.Length:" + newVC.Length);
        print("skinMesh.sharedMesh.tangents :" + skinMesh.sharedMesh.tangents.Length);
        print("skinMesh.sharedMesh.boneWeights :" + skinMesh.sharedMesh.boneWeights.Length);
        print("skinMesh.sharedMesh.triangles :" + skinMesh.sharedMesh.triangles.Length);
        print("skinMesh.sharedMesh.subMeshCount :" + skinMesh.sharedMesh.subMeshCount);
        print("skinMesh.sharedMesh.GetTriangles(0) :" + skinMesh.sharedMesh.GetTriangles(0).Length);
        if (a != null && a.Length > 0)
            for (int i = 0; i < newVC.Length; i++)
            {
                if (_mixX > newVC[i].x)
                    _mixX = newVC[i].x;
                if (_maxX < newVC[i].x)
                    _maxX = newVC[i].x;

                if (_mixY > newVC[i].y)
                    _mixY = newVC[i].y;
                if (_maxY < newVC[i].y)
                    _maxY = newVC[i].y;

                // Only vertices outside the polygon move; those inside keep their original
                // position.
                if (pointInPolygon(a.Length, a, b, newVC[i].x, newVC[i].y) == false)
                {//不在区域内
                    // Markers farther away than 1000 units are never chosen; if none is nearer,
                    // the nearest marker stays (0, 0).
                    float nearestDistance = 1000;//一个较大值
                    Vector2 nearestMarker = new Vector2(0, 0);
                    for (int j = 0; j < posVC.Count; j++)
                    {
                        Vector2 v1 = new Vector2(newVC[i].x, newVC[i].y);//遍历过来的点
                        float distance = Vector2.Distance(posVC[j], v1);
                        if (distance < nearestDistance)
                        {
                            nearestDistance = distance;
                            nearestMarker = posVC[j];
                        }
                    }
                    // Example: vertex (0.3, 0.2) with nearest marker (0.1, 0.5) and cube1 at y 0.4
                    // becomes (0.1, 0.4, 0). With a marker at (0.1, 0.1), below the vertex, it
                    // becomes (0.1, 0.1, 0).
                    newVC[i].x = nearestMarker.x;
                    if (nearestMarker.y > newVC[i].y)
                    {
                        if (newVC[i].y < cube1.localPosition.y)
                        {
                            newVC[i].y = cube1.localPosition.y;
                        }
                        else
                        {
                            newVC[i].y = newVC[i].y;
                        }
                    }
                    else
                    {
                        newVC[i].y = nearestMarker.y;
                    }
                    
                    newVC[i].z = 0;
                }
            }
        Vector3[] veticVc = new Vector3[veticVcL.Count];
        print("veticVcL.Count :" + veticVcL.Count);
        for (int i = 0; i < veticVcL.Count; i++)
        {
            veticVc[i] = veticVcL[i];
        }
        skinMesh.sharedMesh.vertices = newVC;
        
        if (cloth)
        {
        }
    }
    /// <summary>
    /// Even-odd test. Each edge crossing the horizontal line through y is intersected with it, and
    /// each crossing to the left of x flips the result. For the square (0,0), (1,0), (1,1), (0,1)
    /// and the point (0.5, 0.5), only the left edge counts, so the point is inside.
    /// </summary>
    bool pointInPolygon(int polySides, float[] polyX, float[] polyY,
        float x, float y)
    {
        int i, j = polySides - 1;
        bool oddNodes = false;

        for (i = 0; i < polySides; i++)
        {
            if ((polyY[i] < y && polyY[j] >= y
                    || polyY[j] < y && polyY[i] >= y)
                    && (polyX[i] <= x || polyX[j] <= x))
            {
                oddNodes ^= ((polyX[i] + (y - polyY[i]) / (polyY[j] - polyY[i]) * (polyX[j] - polyX[i])) < x);
            }
            j = i;
        }

        return oddNodes;
    }
}
