/*
 * Builds a debug wireframe shape from a collider and a shape kind. Character, capsule and box
 * colliders become hexahedra, sphere colliders become spheres, and sphere colliders tagged as fan
 * shapes become fan shapes. Any other kind logs an error and returns null.
 */
using UnityEngine;

/// <summary>
/// NsDrawColliderFactory
/// </summary>
public class NsDrawColliderFactory
{
    public static NsBaseDrawColliderShape CreateDrawShape( uint id, GameObject target, Collider collider, DrawColliderShape shapeType, ColorType colorType )
    {
        NsBaseDrawColliderShape drawShape = null;

        switch( shapeType )
        {
            case DrawColliderShape.CharacterCollider:
                // Each explicit cast relies on shapeType matching the collider's real type. A
                // mismatch throws InvalidCastException instead of reaching the default branch.
                CharacterController characterController = ( CharacterController )collider;
                // Character and capsule shapes take the size of the collider's world-space bounds,
                // while the box case uses its own local size.
                drawShape = new NsDrawHexahedrone( id, target, colorType, characterController.center, characterController.bounds.size );
                break;
            case DrawColliderShape.CapsuleCollider:
                CapsuleCollider capsualcCollider = ( CapsuleCollider )collider;
                drawShape = new NsDrawHexahedrone( id, target, colorType, capsualcCollider.center, capsualcCollider.bounds.size );
                break;
            case DrawColliderShape.BoxCollider:
                BoxCollider box = ( BoxCollider )collider;
                drawShape = new NsDrawHexahedrone( id, target, colorType, box.center, box.size );
                break;
            case DrawColliderShape.SphereCollider:
                SphereCollider sphere = ( SphereCollider )collider;
                // Diameter on all three axes; for example, radius 0.5 gives a 1x1x1 extent.
                float boundsSize = sphere.radius * 2f;
                drawShape = new NsDrawSphere( id, target, colorType, sphere.center, new Vector3( boundsSize, boundsSize, boundsSize ) );
                break;
            case DrawColliderShape.FanShapeCollider:
                SphereCollider fanShape = ( SphereCollider )collider;
                // Unlike the sphere case, the radius is passed as is, not doubled.
                float boundsSize1 = fanShape.radius;
                drawShape = new NsDrawFanShape( id, target, colorType, fanShape.center, new Vector3( boundsSize1, boundsSize1, boundsSize1 ) );
                break;
            default:
                NsLog.Error( "Fail to create DrawShape. type: {0}", shapeType );
                break;
        }

        return drawShape;
    }
}
