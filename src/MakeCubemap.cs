using UnityEngine;

using System.IO;

/// <summary>
/// Renders six cube faces from this object's position and saves each one as a PNG file.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MakeCubemap : MonoBehaviour {

    Camera m_Camera;
    RenderTexture m_RenderTex2D;

    // The cube map resolution to save.
    public int m_TextureSize = 128;

    void Start()
    {
        // Create the render texture the camera draws into.
        m_RenderTex2D = new RenderTexture(m_TextureSize, m_TextureSize, 16);
        // The default 128 is a power of two; other sizes would go against this flag.
        m_RenderTex2D.isPowerOfTwo = true;
        m_RenderTex2D.isCubemap = false;
        m_RenderTex2D.filterMode = FilterMode.Bilinear;

        m_Camera = gameObject.GetComponent<Camera>();
        // The camera stays disabled so it renders only when Render is called.
        m_Camera.enabled = false;
        m_Camera.targetTexture = m_RenderTex2D;
    }
    

    // Save a cube map to a file when pressing the "Save" button.
	void OnGUI() {
       
        if( GUI.Button( new Rect( 10, 10, 80, 30 ), "Save" ) ) {

            // One look rotation per face, in the order +X... -X, +X, -Y, +Y, -Z, +Z; the saved
            // file names use this index.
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
                // Face the proper direction.
                m_Camera.transform.position = transform.position;
                m_Camera.transform.rotation = cameraRot[Face];

                m_Camera.enabled = true;
                {
                    // Must set a camera with same aspect ratio and 90 fov.
                    m_Camera.aspect = 1;
                    m_Camera.fieldOfView = 90;

                    // Render the scene into the render texture.
                    m_Camera.Render();
                }
                m_Camera.enabled = false;
                
                // Copy into the temp 2d texture.
                RenderTexture.active = m_RenderTex2D;
                // A new texture is made per face and is never destroyed.
                Texture2D TempTexture2D = new Texture2D(m_TextureSize, m_TextureSize, TextureFormat.RGB24, false);
                TempTexture2D.ReadPixels(new Rect(0, 0, m_TextureSize, m_TextureSize), 0, 0);
                RenderTexture.active = null;

                // Save to a .png.
                File.WriteAllBytes(Application.dataPath + "/ss_" + Face.ToString() + ".png", TempTexture2D.EncodeToPNG());

            }
        }
	}
}
