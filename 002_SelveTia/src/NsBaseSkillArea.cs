/*
 * Base for a skill area object that callers move and turn about the vertical axis, with subclasses
 * supplying setup and length.
 */
using UnityEngine;

public abstract class NsBaseSkillArea : MonoBehaviour
{
    [SerializeField]
    protected GameObject _body = null;

    /// <summary>
    /// Added to every yaw given to SetRotate; zero leaves the angle unchanged.
    /// </summary>
    private float _offsetRotY = 0.0f;
    protected NsSkillAreaType _areaType;

    public Vector3 position { get { return transform.position; } }
    public NsSkillAreaType areaType { get { return _areaType; } }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void SetRotate(float angle)
    {
        float normalizeAngle = NsMath.NormalizeAngle(angle + _offsetRotY);
        transform.rotation = Quaternion.AngleAxis(normalizeAngle, Vector3.up);
    }

    public void SetRotate(Quaternion rot)
    {
        // Only the Y Euler angle of rot is kept, so pitch and roll are dropped.
        float normalizeAngle = NsMath.NormalizeAngle(rot.eulerAngles.y + _offsetRotY);
        transform.rotation = Quaternion.AngleAxis(normalizeAngle, Vector3.up);
    }

    public void SetOffsetRotateY(float offsetRotY) { _offsetRotY = offsetRotY; }

    public abstract bool Initialize();
    public abstract void SetLength(float length);
}
