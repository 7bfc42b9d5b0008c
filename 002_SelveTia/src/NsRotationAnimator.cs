/*
 * Spins the object by adding speed × axis × frame time to a stored Euler angle each frame, even in
 * the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NsRotationAnimator : NsEffectBehaviour 
{
    public float _speed;
    public Vector3 _rotation; 
    
    private Vector3 _accumRot;

    void Awake()
    {
        _accumRot = new Vector3();
    }

    public override void Initialize()
    {
        SetRotation(transform.rotation.eulerAngles);
    }

    void Update () 
    {
        var dt = Time.deltaTime;
        // Example: _speed 90, _rotation (0,1,0) and a 0.5 s frame add 45 degrees about Y.
        _accumRot += _speed * dt * _rotation;

        var rot = Quaternion.Euler(_accumRot);
        transform.rotation = rot;
    }

    void SetRotation(Vector3 rot)
    {
        _accumRot = rot;
        var newRot = Quaternion.Euler(_accumRot);
        transform.rotation = newRot;
    }
}
