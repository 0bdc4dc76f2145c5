// Stand-in for PostEffectsBase of Unity's Standard Assets image effects: the material check its effects call.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    /// <summary>
    /// The material for the shader: the given one if it already uses that shader, else a new one.
    /// Without a shader the effect is turned off and there is no material.
    /// </summary>
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }
        if (m2Create && m2Create.shader == s)
        {
            return m2Create;
        }
        return new Material(s);
    }
}
