/*
 * Loops a deer's idle animation for as long as the object is enabled. Each round plays "caicao"
 * two to four times, then "taitou" once, and then starts the next round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Battle_Deer : MonoBehaviour
{
    void Start()
    {
    }

    void OnEnable()
    {
        // WrapMode.Once makes each clip stop at its end instead of repeating.
        animation["caicao"].wrapMode = WrapMode.Once;
        animation["taitou"].wrapMode = WrapMode.Once;
        StartCoroutine(Action());
    }

    IEnumerator PlayAnim(string animName)
    {
        AnimationState aState = animation[animName];
        if (aState == null)
        {
            yield break;
        }

        // CompleteOthers queues this clip to begin only after the clips already playing finish.
        aState = animation.CrossFadeQueued(animName, 0.2f, QueueMode.CompleteOthers);

        while (aState != null)
        {
            yield return null;
        }
    }

    IEnumerator Action()
    {
        // The integer Range excludes its upper bound, so count is 2, 3 or 4.
        int count = UnityEngine.Random.Range(2, 5);
        for (int i = 0; i < count; i++)
        {
            yield return StartCoroutine(PlayAnim("caicao"));
        }
        yield return StartCoroutine(PlayAnim("taitou"));
        StartCoroutine(Action());
    }
}
