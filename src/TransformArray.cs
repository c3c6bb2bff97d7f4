using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rows of bottom-left-pivoted widgets laid out by the rich text: each row is already placed along x; ReOrder stacks
/// the rows from the top down and measures the block (Width, Height).
/// </summary>
public class TransformArray
{
    List<List<Transform>> m_Rows = new List<List<Transform>>() { new List<Transform>() };

    public float Width { get; private set; }
    public float Height { get; private set; }
    public int CurRow { get { return m_Rows.Count - 1; } }
    public int CurCol { get { return m_Rows[CurRow].Count; } }

    public void AddRow()
    {
        m_Rows.Add(new List<Transform>());
    }

    public void AddTransform(Transform trans)
    {
        m_Rows[CurRow].Add(trans);
    }

    public void ReOrder()
    {
        float[] rowHeights = new float[m_Rows.Count];
        Width = 0;
        Height = 0;
        for (int r = 0; r < m_Rows.Count; r++)
        {
            foreach (Transform t in m_Rows[r])
            {
                Vector4 d = t.GetComponent<UIWidget>().drawingDimensions;
                rowHeights[r] = Mathf.Max(rowHeights[r], (d.w - d.y) * t.localScale.y);
                Width = Mathf.Max(Width, t.localPosition.x + (d.z - d.x) * t.localScale.x);
            }
            Height += rowHeights[r];
        }
        float top = Height;
        for (int r = 0; r < m_Rows.Count; r++)
        {
            top -= rowHeights[r];
            foreach (Transform t in m_Rows[r])
            {
                t.localPosition = new Vector3(t.localPosition.x, top, t.localPosition.z);
            }
        }
    }
}
