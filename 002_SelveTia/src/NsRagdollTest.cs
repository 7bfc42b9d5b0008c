/*
 * On start, turns on projection for each CharacterJoint beneath this object. Each left mouse click
 * pushes the first Rigidbody found beneath it.
 */
using UnityEngine;

public class NsRagdollTest : MonoBehaviour
{
    public float x;
    public float y;

    private void Start()
    {
        CharacterJoint[] joints = this.transform.gameObject.GetComponentsInChildren<CharacterJoint>();
        foreach (CharacterJoint joint in joints)
        {
            joint.enableProjection = true;
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Rigidbody[] bodies = this.transform.gameObject.GetComponentsInChildren<Rigidbody>();
            // Uses the first body returned; the force has no z part.
            bodies[0].AddForce(new Vector3(x, y, 0f));
        }
    }
}
