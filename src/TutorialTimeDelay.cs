/*
 * Completes the step after m_delaySeconds of scaled game time, using a coroutine started at
 * initialization.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialTimeDelay : TutorialAction
{
    [SerializeField] private float m_delaySeconds = 1f;

    public override void OnInitializationComplete()
    {
        StartCoroutine(DoDelay());
    }

    private IEnumerator DoDelay()
    {
        yield return new WaitForSeconds(m_delaySeconds);
        Complete = true;
    }
}
