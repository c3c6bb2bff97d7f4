/*
 * Makes a bird take flight once any of the first six heroes comes within m_SafeDist of it along
 * the z-axis. Update waits until Battle_Manager.DispManager exists and checks distance only while
 * in the Stand state, the enum's default. Moving to Fly before starting the coroutine keeps it
 * from starting twice.
 */
using UnityEngine;
using System.Collections;

public class Battle_Bird : MonoBehaviour
{
    public float m_Speed = 200;
    public float m_SafeDist = 10;
    enum State
    {
        Stand,
        Fly,
        End
    }
    State m_State;

    void Start()
    {

    }

    void Update()
    {
        if (Battle_Manager.DispManager == null)
        {
            return;
        }
        if (m_State == State.Stand && IsNearPlayer(m_SafeDist))
        {
            m_State = State.Fly;
            StartCoroutine(Fly());
        }
    }

    IEnumerator Fly()
    {
        iAction.ClearAction(gameObject, false);
        // Rotating (0,0,1) by localRotation gives the bird's forward direction relative to its
        // parent.
        Vector3 dir = transform.localRotation * new Vector3(0, 0, 1);
        animation.CrossFade("take off", 0.2f);
        iAction.AddAction(gameObject, new ActionMoveBy(1, dir * 3));
        yield return new WaitForSeconds(0.5f);
        animation.CrossFade("fly", 0.2f);
        yield return new WaitForSeconds(0.5f);
        // With height at 0 the flight keeps the take-off direction and adds no climb.
        float height = 0;
        iAction.AddActionWithCallback(gameObject, new ActionMoveBy(10, (dir + new Vector3(0, height, 0)) * m_Speed), delegate()
        {
            // Destroy(this) removes only this script component, not the bird's GameObject.
            GameObject.Destroy(this);
        });
    }

    bool IsNearPlayer(float dist)
    {
        Transform[] Heros = Battle_Manager.DispManager.Heros;
        for (int i = 0; i < Heros.Length; i++)
        {
            Transform tHero = Heros[i];
            // Entries from index 6 onward are never checked, and null slots are skipped.
            if (tHero != null && i < 6)
            {
                // Only the z gap counts: a hero at z=5 and a bird at z=12 gives 7, which is below
                // a distance of 10.
                if (Mathf.Abs((tHero.position - transform.position).z) < dist)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
