/*
 * Empties the CdFrame sprite's fill from 1 to 0 over 3 seconds of physics steps, then refills it
 * and repeats.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private UISprite cd;
    private float cdCount;
    private float cdInterval;
    private Transform trans;

	void Start ()
    {
        cd = transform.Find("CdFrame").GetComponent<UISprite>();
        cd.fillAmount = 1f;
        // Number of fixed steps in 3 s, e.g. 150 at a 0.02 s step, so each step removes 1/150 of
        // the fill.
        cdCount = 3f / Time.fixedDeltaTime;
        cdInterval = 1f / cdCount;
	}

    void FixedUpdate()
    {
        cd.fillAmount -= cdInterval;
        cdCount--;

        if (cd.fillAmount <= 0f || cdCount <= 0f)
        {
            cdCount = 3f / Time.fixedDeltaTime;
            cd.fillAmount = 1f;
        }
    }
}
