/*
 * Draws a fading ribbon behind this object by rebuilding its mesh every frame. LateUpdate samples
 * the transform's position and blade direction into a newest-first list of sections, and drops
 * sections older than lifeTime. It then turns each remaining section into two vertices in local
 * space, joined by quads. Sampling runs only in battle scenes or the "LV_Login" scene. When a
 * player is assigned, new sections are added only while one of activeAnims is playing, but
 * existing sections keep aging out.
 */
using UnityEngine;
using System.Collections.Generic;

public class BladeTrail : MonoBehaviour
{
    /// <summary>
    /// One sample of the trail: point is the offset world position, upDir is the world-space blade
    /// vector whose tip gives the second vertex, and time is the realtime at sampling.
    /// </summary>
    private class Section
    {
        public Vector3 point;
        public Vector3 upDir; //Normal
        public float time;
    }

    public Color startColor = Color.white;
    public Color endColor = new Color(1, 1, 1, 0);
    /// <summary>
    /// Compared squared against the distance from the newest section's point to the raw target
    /// position, so it sets how far the object must move before a new section is added.
    /// </summary>
    public float minDistance = 0.01f;
    /// <summary>
    /// Seconds of realtime a section lives; color and u both reach the end value at this age.
    /// </summary>
    public float lifeTime = 1;
    /// <summary>
    /// Local-space vector; after TransformDirection its length is the width of the ribbon.
    /// </summary>
    public Vector3 bladeDir = new Vector3(0, 0, 1f);
    public Vector3 offsetDir = Vector3.zero;
    public GameObject player;
    /// <summary>
    /// Names checked with IsPlaying on the player's legacy animation component; a null array with a
    /// player set keeps the trail inactive.
    /// </summary>
    public string[] activeAnims;

    Transform target = null;
    List<Section> m_Sections = new List<Section>();
    MeshRenderer m_MeshRenderer = null;
    Mesh m_Mesh = null;

    void Start()
    {
        target = this.transform;
        // Requires a MeshFilter on the same GameObject; reading .mesh gives this renderer its own
        // mesh instance to overwrite each frame.
        m_Mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
        m_MeshRenderer = this.gameObject.GetComponent<MeshRenderer>();
    }

    void LateUpdate()
    {
        // Outside these scenes the method returns before touching the mesh, so whatever was last
        // built stays visible.
        if (!SceneMgr.IsBattleScene() && SceneMgr.LoadedSceneName != "LV_Login")
            return;

        bool active = true;

        if (player != null)
        {
            bool isActiveAnims = false;

            if (activeAnims != null)
            {
                for (int i = 0; i < activeAnims.Length; i++)
                {
                    if (player.animation.IsPlaying(activeAnims[i]))
                    {
                        isActiveAnims = true;
                        break;
                    }
                }
            }

            if (!isActiveAnims)
            {
                active = false;
            }
        }

        // Realtime is not scaled by Time.timeScale, so sections age out at the same speed during
        // slow motion or a pause.
        float t = Time.realtimeSinceStartup;
        Vector3 pos = target.position;
        if (active)
        {
            // Example: minDistance 0.01 gives a squared threshold of 0.0001, so a move of 0.005
            // adds nothing.
            if (m_Sections.Count == 0 || (m_Sections[0].point - pos).sqrMagnitude > minDistance * minDistance)
            {
                Section sect = new Section();
                sect.point = pos + target.TransformDirection(offsetDir);
                sect.upDir = target.TransformDirection(bladeDir);
                sect.time = t;
                // Inserting at index 0 keeps the list newest-first, so the oldest section is
                // always at the end, where the pruning loop removes it.
                m_Sections.Insert(0, sect);
            }
        }
        //清除超过生命周期却没有被清除的节点
        while (m_Sections.Count > 0 && t > m_Sections[m_Sections.Count - 1].time + lifeTime)
        {
            m_Sections.RemoveAt(m_Sections.Count - 1);
        }
        // A strip needs at least two sections; with fewer the mesh is emptied so nothing is drawn.
        if (m_Sections.Count < 2)
        {
            m_Mesh.Clear();
            return;
        }
        Vector3[] vertices = new Vector3[m_Sections.Count * 2];
        Color[] colors = new Color[m_Sections.Count * 2];
        Vector2[] uv = new Vector2[m_Sections.Count * 2];
        // Fades a short trail in by section count: 3 sections give 0.5, and 6 or more give 1.
        float alpha = Mathf.Clamp01(m_Sections.Count / 6.0f);

        // Sections are stored in world space and converted here, because the mesh is drawn with
        // this transform.
        Matrix4x4 m = target.worldToLocalMatrix;
        for (int i = 0; i < m_Sections.Count; i++)
        {
            Section sect = m_Sections[i];
            float lerp = 0;
            // The newest section is pinned to lerp 0, so the head always shows startColor however
            // long ago it was sampled.
            if (i != 0)
            {
                // Example: lifeTime 1 and a section 0.25 s old give lerp 0.25, so u is 0.25 and
                // the color is a quarter of the way to endColor.
                lerp = Mathf.Clamp01((t - sect.time) / lifeTime);
            }

            // Vertex 2i sits on the path and vertex 2i+1 at the blade tip, with v 0 and 1 across
            // the ribbon.
            vertices[i * 2] = m.MultiplyPoint(sect.point);
            vertices[i * 2 + 1] = m.MultiplyPoint(sect.point + sect.upDir);
            uv[i * 2] = new Vector2(lerp, 0);
            uv[i * 2 + 1] = new Vector2(lerp, 1);
            Color clr = Color.Lerp(startColor, endColor, lerp);
            clr.a *= alpha;
            colors[i * 2] = clr;
            colors[i * 2 + 1] = clr;
        }

        // Each pair of neighbouring sections forms one quad of two triangles; 4 sections give 3
        // quads and 18 indices.
        int[] triangles = new int[(m_Sections.Count - 1) * 2 * 3];
        for (int i = 0; i < triangles.Length / 6; i++)
        {
            // The quad between sections i and i+1 is split as (2i, 2i+1, 2i+2) and (2i+2, 2i+1,
            // 2i+3).
            triangles[i * 6] = i * 2;
            triangles[i * 6 + 1] = i * 2 + 1;
            triangles[i * 6 + 2] = i * 2 + 2;

            triangles[i * 6 + 3] = i * 2 + 2;
            triangles[i * 6 + 4] = i * 2 + 1;
            triangles[i * 6 + 5] = i * 2 + 3;
        }

        // Clearing first lets the new vertex array be shorter than the old one without the old
        // triangles pointing past its end.
        m_Mesh.Clear();
        m_Mesh.vertices = vertices;
        m_Mesh.colors = colors;
        m_Mesh.uv = uv;
        m_Mesh.triangles = triangles;
    }

    /// <summary>
    /// Empties both the mesh and the section list, but only once Start has cached the mesh.
    /// </summary>
    void Clear()
    {
        if (m_Mesh != null)
        {
            m_Mesh.Clear();
            m_Sections.Clear();
        }
    }
}
