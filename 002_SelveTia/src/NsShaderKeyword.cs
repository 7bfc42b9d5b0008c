/*
 * Shader keyword names that switch the rim lighting and dissolve variants, each as an on and off
 * pair.
 */
using UnityEngine;

// 연출을 위한 쉐이더 keyword 
// http://docs.unity3d.com/kr/current/Manual/SL-MultipleProgramVariants.html
public static class NsShaderKeyword
{
    public static string EnableRimLighting  = "_RIMLIGHTING_ON";
    public static string DisableRimLighting = "_RIMLIGHTING_OFF";

    public static string EnbaleDissolve     = "_DISSOLVE_ON";
    public static string DisableDissolve    = "_DISSOLVE_OFF";
}
