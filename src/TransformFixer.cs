using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brackets a temporary reparenting under a bone: BeginFix sets the bone and its ancestors to unit scale, so offsets are
/// applied in the bone's unscaled space (a mirrored or resized hero would stretch them), and EndFix puts the scales back.
/// </summary>
public class TransformFixer
{
    static List<Transform> s_Fixed = new List<Transform>();
    static List<Vector3> s_Scales = new List<Vector3>();

    public static void BeginFix(Transform trans)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            s_Fixed.Add(t);
            s_Scales.Add(t.localScale);
            t.localScale = Vector3.one;
        }
    }

    public static void EndFix()
    {
        for (int i = s_Fixed.Count - 1; i >= 0; i--)
        {
            if (s_Fixed[i] != null)
            {
                s_Fixed[i].localScale = s_Scales[i];
            }
        }
        s_Fixed.Clear();
        s_Scales.Clear();
    }
}
