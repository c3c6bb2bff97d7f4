/*
 * Shakes this transform around the position it had when shaking began. Activate stores the
 * duration and intensity and restarts a timer coroutine, which puts the transform back when it
 * ends. FixedUpdate applies a random offset each step: the horizontal range is half the vertical
 * one, and both shrink as the intensity decays toward zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CameraShake : MonoBehaviour {

    float m_IntensityRaw = 0;
    Vector3 m_PosOrigin;
    bool m_Shaking;
    float m_ShakeTime = 0.2f;


    void FixedUpdate()
    {
        if (m_Shaking)
        {
            float velocity = 0f;
            // velocity restarts at 0 every step, so each call decays from rest. The smoothing time
            // is half the shake duration.
            m_IntensityRaw = Mathf.SmoothDamp(m_IntensityRaw, 0, ref velocity, m_ShakeTime * 0.5f, 100.0f, Time.deltaTime / Time.timeScale);

            Vector3 p = Vector3.zero;
            p.x = UnityEngine.Random.Range(-m_IntensityRaw / 2, m_IntensityRaw / 2);
            p.y = UnityEngine.Random.Range(-m_IntensityRaw, m_IntensityRaw);
            transform.position = m_PosOrigin + p;
        }
    }

    public void Activate(float shakeTime, float intensity)
    {
        // A request no stronger than the current decayed intensity is ignored. A stronger one
        // replaces the time and intensity.
        if( m_Shaking && (intensity <= m_IntensityRaw)) {
            return;
        }

        m_ShakeTime = shakeTime;
        m_IntensityRaw = intensity;
        
        // The origin is captured only when a shake starts, so a restart mid-shake returns to the
        // original spot rather than an offset one.
        if (!m_Shaking)
        {
            m_Shaking = true;
            m_PosOrigin = transform.position;
        }
        
        // Stopping the old timer lets a new request extend the shake to the full new duration.
        StopAllCoroutines();
        StartCoroutine(StartShake());
    }

    IEnumerator StartShake()
    {
        yield return new WaitForSeconds(m_ShakeTime);
        m_Shaking = false;
        transform.position = m_PosOrigin;
    }
}
