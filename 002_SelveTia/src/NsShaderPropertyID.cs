/*
 * Looks up integer IDs for shader property names once, at static initialization, so material calls
 * can pass the int instead of the name string.
 */
using UnityEngine;

public static class NsShaderPropertyID
{
    public static int Color             = Shader.PropertyToID("_Color");
    public static int DissolveIntensity = Shader.PropertyToID("_DissolveIntensity");
    public static int ColorModify       = Shader.PropertyToID("_ColorMod");

    public static int RimColor          = Shader.PropertyToID("_RimColor");
    public static int RimPower          = Shader.PropertyToID("_RimPower");

    public static int DissolveTex       = Shader.PropertyToID("_DissolveTex");

    public static int MainTexture       = Shader.PropertyToID("_MainTex");
}
