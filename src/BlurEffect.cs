using UnityEngine;

/// <summary>
/// Camera image effect that blurs what the camera renders (the backdrop behind a screen) with blurShader. Nothing is
/// rendered by the engine stand-in, so it only holds its shader.
/// </summary>
public class BlurEffect : MonoBehaviour
{
    public Shader blurShader;
}
