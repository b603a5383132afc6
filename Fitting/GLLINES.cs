using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用 GL 画线 (挂在主摄像机上)，每条线是一组点，相邻两点一段
/// </summary>
public class GLLINES : MonoBehaviour
{
    private static GLLINES instance;
    public static GLLINES Instance
    {
        get { return instance; }
    }

    private List<Transform[]> lines = new List<Transform[]>();
    private bool isOpen;

    void Awake()
    {
        instance = this;
    }

    public void AddLine(Transform[] line)
    {
        if (!lines.Contains(line))
        {
            lines.Add(line);
        }
    }

    public void RemoveLine(Transform[] line)
    {
        lines.Remove(line);
    }

    public void RomoveLineByObj(Transform[] line)
    {
        RemoveLine(line);
    }

    public void OpenGLLINES()
    {
        isOpen = true;
    }

    void OnPostRender()
    {
        if (!isOpen)
        {
            return;
        }
        GL.Begin(GL.LINES);
        for (int i = 0; i < lines.Count; i++)
        {
            for (int j = 0; j + 1 < lines[i].Length; j++)
            {
                GL.Vertex(lines[i][j].position);
                GL.Vertex(lines[i][j + 1].position);
            }
        }
        GL.End();
    }
}
