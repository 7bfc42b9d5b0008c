/*
 * Spawn point record extended with a collider's center, size and model name.
 */
using UnityEngine;

/// Event Object
public class NsEventColliderInfo : NsBasePointInfo
{
    public Vector3 _center;
    public Vector3 _size;
    public string _modelName;

    public NsEventColliderInfo() : base()
    {
    }
}
