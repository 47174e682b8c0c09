using UnityEngine;

/// <summary>
/// Pulls its Rigidbody toward the planet at the world origin on every physics step.
/// </summary>
public class FauxGravityBody : MonoBehaviour
{
    public float gravity = 10;

    private void FixedUpdate()
    {
        GetComponent<Rigidbody>().AddForce(transform.position.normalized * -gravity);
    }
}
