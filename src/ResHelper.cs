using UnityEngine;

/// <summary>
/// Marks an effect object taken from the effect pool: the prefab it came from and its scale then, so it can go back.
/// </summary>
public class ResHelper : MonoBehaviour
{
    public string m_PrefabPath;
    public Vector3 m_LocalScaleOrigin;
}
