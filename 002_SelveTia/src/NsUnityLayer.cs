/*
 * Resolves layer names once, at static initialization, into pairs. NameToLayer gives a layer
 * index, stored through LayerMask's int conversion. GetMask gives a bitmask with that layer's bit
 * set, so index 8 gives mask 256.
 */
using UnityEngine;

public static class NsUnityLayer
{
    /// <summary>
    /// Use the Layer fields for GameObject.layer and the LayerMask fields for raycast and physics
    /// masks; NameToLayer yields -1 for an undefined name.
    /// </summary>
    public static LayerMask LayerDefault = LayerMask.NameToLayer("Default");
    public static LayerMask LayerMaskDefault = LayerMask.GetMask("Default");

    public static LayerMask LayerTransparentFX = LayerMask.NameToLayer("LayerTransparentFX");// XXX - 이팩트 전용 레이어 사용은 LayerTransperentFX로 통일되었다.
    public static LayerMask LayerMaskTransparentFX = LayerMask.GetMask("LayerTransparentFX");

    public static LayerMask LayerIgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
    public static LayerMask LayerMaskIgnoreRaycast = LayerMask.GetMask("Ignore Raycast");

    public static LayerMask LayerWater = LayerMask.NameToLayer("Water");
    public static LayerMask LayerMaskWater = LayerMask.GetMask("Water");

    public static LayerMask LayerUI = LayerMask.NameToLayer("UI");
    public static LayerMask LayerMaskUI = LayerMask.GetMask("UI");

    public static LayerMask LayerGroundCollider = LayerMask.NameToLayer("GroundCollider");
    public static LayerMask LayerMaskGroundCollider = LayerMask.GetMask("GroundCollider");

    public static LayerMask LayerCharacter = LayerMask.NameToLayer("Character");
    public static LayerMask LayerMaskCharacter = LayerMask.GetMask("Character");

    public static LayerMask LayerFOWBlock = LayerMask.NameToLayer("GroundFOWBlocker");
    public static LayerMask LayerMaskFOWBlock = LayerMask.GetMask("GroundFOWBlocker");
}
