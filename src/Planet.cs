/*
 * Shrinks the planet uniformly each frame from game start until game over, and restores its
 * original scale at each start. The static Size reads the x scale of whichever instance woke last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Planet : MonoBehaviour
{
    static Transform myTransform;

    Vector3 originSize;
    public float shrinkSpeed = 0.05f;

    public static float Size
    {
        get
        {
            return myTransform.localScale.x;
        }
    }

    private void Awake()
    {
        originSize = transform.localScale;
        myTransform = transform;

        EventManager.OnGameStart += OnGameStart;
        EventManager.OnGameOver += OnGameOver;
    }

    private void OnGameOver()
    {
        StopAllCoroutines();
    }

    private void OnGameStart()
    {
        transform.localScale = originSize;
        StartCoroutine(ShrinkPlanet());
    }

    IEnumerator ShrinkPlanet()
    {
        while (true)
        {
            // This is compounding decay. At 0.05 and 60 frames per second, each frame scales by
            // about 0.99917, so after one second the scale is about 0.951 of what it was.
            transform.localScale *= 1 - (shrinkSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
}
