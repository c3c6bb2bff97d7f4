/*
 * Each LateUpdate renders the scene from this object's position into a cube render texture, one
 * face per loop pass. That texture is bound to the renderer material's "_Cube" property. Start
 * creates the texture and disables the camera so it only renders on demand.
 */
using UnityEngine;
[RequireComponent(typeof(Camera))]
public class RealtimeCubemap : MonoBehaviour {
    Camera m_Camera;
    RenderTexture m_RenderTexCube;

    // The cube map resolution.
    public int m_TextureSize = 1024;

    void Start()
    {
        // Create the cube map render texture.
        m_RenderTexCube = new RenderTexture(m_TextureSize, m_TextureSize, 16);
        m_RenderTexCube.isPowerOfTwo = true;
        // The texture is marked as a cube map before first use so that RenderToCubemap can write
        // into it.
        m_RenderTexCube.isCubemap = true;
        m_RenderTexCube.filterMode = FilterMode.Bilinear;

        // Get the camera for cube map rendering.

        m_Camera = gameObject.GetComponent<Camera>();
        m_Camera.enabled = false;

        // The material instance keeps the texture reference, so later renders show up without
        // rebinding.
        gameObject.renderer.material.SetTexture("_Cube", m_RenderTexCube);
    }


    void LateUpdate()
    {
        // Skips all rendering while the component or renderer is disabled or missing.
        if (!enabled || !renderer || !renderer.sharedMaterial || !renderer.enabled)
            return;

        // If no camera , return
        if (!m_Camera)
            return;


        Quaternion[] cameraRot = new Quaternion[6] {
            Quaternion.LookRotation(new Vector3( -1, 0, 0 )),
            Quaternion.LookRotation(new Vector3( 1, 0, 0 )),
            Quaternion.LookRotation(new Vector3( 0, -1, 0 )),
            Quaternion.LookRotation(new Vector3( 0, 1, 0 )),
            Quaternion.LookRotation(new Vector3( 0, 0, -1 )),
            Quaternion.LookRotation(new Vector3( 0, 0, 1 )),
        };


        // For each direction face of the cube map.
        for (int Face = 0; Face < 6; Face++)
        {

            m_Camera.transform.position = transform.position;
            m_Camera.transform.rotation = cameraRot[Face];


            m_Camera.enabled = true;
            {
                m_Camera.aspect = 1f;
                m_Camera.fieldOfView = 90;
                // The mask 1 << Face selects a single face; for example, Face 2 gives mask 4. The
                // six passes therefore refresh the whole cube each frame.
                m_Camera.RenderToCubemap(m_RenderTexCube, 1 << Face);
            }
            m_Camera.enabled = false;
        }
    }
}
