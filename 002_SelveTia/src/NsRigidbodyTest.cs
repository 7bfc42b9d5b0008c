/*
 * Pushes this object's Rigidbody by (powerx, powery, 0) on each left mouse click.
 */
using UnityEngine;

public class NsRigidbodyTest : MonoBehaviour
{
    public float powerx;
    public float powery;

    private Rigidbody _body;

    private void Start()
    {
        _body = this.GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _body.AddForce(new Vector3(powerx, powery, 0f));
        }
    }
}
