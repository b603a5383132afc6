// Stand-in for Unity's Mesh (vertex data, sub-meshes and blend shapes; headless, never drawn).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        internal class BlendShape { public string name; public float weight; public Vector3[] deltas; }
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0], m_UV3 = new Vector2[0];
        Vector4[] m_Tangents = new Vector4[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        int[][] m_SubMeshes = { new int[0] };
        internal List<BlendShape> shapes = new List<BlendShape>();

        static T[] C<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
        public Vector3[] vertices { get => C(m_Vertices); set => m_Vertices = C(value); }
        public Vector3[] normals { get => C(m_Normals); set => m_Normals = C(value); }
        public Vector2[] uv { get => C(m_UV); set => m_UV = C(value); }
        public Vector2[] uv2 { get => C(m_UV2); set => m_UV2 = C(value); }
        public Vector2[] uv3 { get => C(m_UV3); set => m_UV3 = C(value); }
        public Vector4[] tangents { get => C(m_Tangents); set => m_Tangents = C(value); }
        public BoneWeight[] boneWeights { get => C(m_BoneWeights); set => m_BoneWeights = C(value); }
        public int vertexCount => m_Vertices.Length;
        public int subMeshCount
        {
            get => m_SubMeshes.Length;
            set { var s = new int[Math.Max(value, 0)][]; for (int i = 0; i < s.Length; i++) s[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0]; m_SubMeshes = s; }
        }
        public int[] triangles
        {
            get { var l = new List<int>(); foreach (var s in m_SubMeshes) l.AddRange(s); return l.ToArray(); }
            set => m_SubMeshes = new[] { C(value) };
        }
        public int[] GetTriangles(int submesh) => C(m_SubMeshes[submesh]);
        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = m_UV2 = m_UV3 = new Vector2[0];
            m_Tangents = new Vector4[0]; m_BoneWeights = new BoneWeight[0]; m_SubMeshes = new[] { new int[0] };
        }
        // Bounds are not kept: nothing culls or draws in the stand-in.
        public void RecalculateBounds() { }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var s in m_SubMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 a = m_Vertices[s[i]], f = Vector3.Cross(m_Vertices[s[i + 1]] - a, m_Vertices[s[i + 2]] - a);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        public int blendShapeCount => shapes.Count;
        public string GetBlendShapeName(int i) => shapes[i].name;
        public void AddBlendShapeFrame(string name, float weight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
            => shapes.Add(new BlendShape { name = name, weight = weight, deltas = C(deltaVertices) });

        // vertices plus each blend shape's deltas times weight/frameWeight (BakeMesh helper)
        internal Vector3[] Blended(IList<float> weights)
        {
            var v = C(m_Vertices);
            for (int s = 0; s < shapes.Count && s < weights.Count; s++)
            {
                float k = weights[s] / shapes[s].weight; if (k == 0) continue;
                var d = shapes[s].deltas;
                for (int i = 0; i < v.Length && i < d.Length; i++) v[i] += d[i] * k;
            }
            return v;
        }
        internal void CopyRest(Mesh to)
        {
            to.m_Normals = C(m_Normals); to.m_UV = C(m_UV); to.m_UV2 = C(m_UV2); to.m_UV3 = C(m_UV3);
            to.m_Tangents = C(m_Tangents); to.m_BoneWeights = C(m_BoneWeights);
            to.m_SubMeshes = Array.ConvertAll(m_SubMeshes, C);
        }
    }
}
