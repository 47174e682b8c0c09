/*
 * Ends the run from the player body. Any collision, or holding Space, makes the rigidbody
 * kinematic and raises EventManager.Death. Game start, restart and second chance make it dynamic
 * again.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerCollision : MonoBehaviour
{
    public GameObject deathEffect;
    Rigidbody carRB;

    private void Awake()
    {
        carRB = GetComponent<Rigidbody>();

        EventManager.OnGameStart += OnGameStart;
        EventManager.OnRestart += OnGameStart;
        EventManager.OnSecondChance += OnGameStart;
    }

    private void OnGameStart()
    {
        carRB.isKinematic = false;
    }

    private void Update()
    {
        // GetKey stays true on every frame the key is held, so Death is raised once per frame
        // while Space is down.
        if (Input.GetKey(KeyCode.Space))
        {
            carRB.isKinematic = true;
            EventManager.Death();
        }
    }

    private void OnCollisionEnter(Collision col)
    {
            // No collider is filtered out, so any contact kills the player.
            carRB.isKinematic = true;
            EventManager.Death();
    }
}
