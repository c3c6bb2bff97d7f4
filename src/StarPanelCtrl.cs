/*
 * Plays a star reward cutscene. PlayStarAnim starts a coroutine that flies one particle per star
 * from the star_0 anchor, plays a burst effect after a delay, then rotates and animates the panel
 * found in Awake and shows star_2 one frame later. PlayStarAnim therefore needs Awake to have run.
 * Update keeps m_PlayerMod, when set, looping by queueing "standZD" whenever nothing plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarPanelCtrl : MonoBehaviour
{
    private GameObject m_Star_PanelAnim;
    private GameObject m_Main_Camera;
    private Vector3 m_ActivityBtnPos;

    private GameObject m_PlayerMod;

    void Awake()
    {
        m_Star_PanelAnim = transform.Find("UI_StarPanel_anim").gameObject;
        m_Main_Camera = transform.Find("CutSceneCam").gameObject;
    }

    void Start()
    {

    }

    void Update()
    {
        if (m_PlayerMod != null)
        {
            if (!m_PlayerMod.animation.isPlaying)
            {
                m_PlayerMod.animation.PlayQueued("standZD");
            }
        }
    }

    public void PlayStarAnim(int starNum)
    {
        StartCoroutine(Rotate(starNum));
    }

    public void SetActivityBtnPos(Vector3 pos)
    {
        m_ActivityBtnPos = pos;
    }

    IEnumerator Rotate(int starNum)
    {
        Transform star2 = m_Star_PanelAnim.transform.Find("star_2");
        Transform star3 = m_Star_PanelAnim.transform.Find("star_3");
        Transform star4 = m_Star_PanelAnim.transform.Find("star_4");
        Transform star5 = m_Star_PanelAnim.transform.Find("star_5");
        Transform star6 = m_Star_PanelAnim.transform.Find("star_6");
        Transform star7 = m_Star_PanelAnim.transform.Find("star_7");
        Transform star8 = m_Star_PanelAnim.transform.Find("star_8");

        // Every flight starts at star_0, which is looked up under this object rather than under
        // the panel.
        Vector3 vecStart = transform.Find("star_0").transform.position;
        for (int i = 0; i < starNum; i++)
        {
            // The last two points vary per star. Random.Range(0, 4) returns 0 to 3, so x is one of
            // -0.7, -0.25, 0.2 or 0.65, the first y falls in -0.7 to -0.4 and the second y in 0.4
            // to 0.7.
            StartCoroutine(EffectHelper.MoveParticleBezier("Prefabs/Cutscenes/StarPanel/StarPanel_star_fly", UICommon.UILayerName.Cutscenes, vecStart,
                                                            new Vector3(0, 0, 5),
                                                            new Vector3(-0.7f + 0.45f * UnityEngine.Random.Range(0, 4), -0.7f + UnityEngine.Random.Range(0, 4) * 0.1f, 0),
                                                            new Vector3(-0.7f + 0.45f * UnityEngine.Random.Range(0, 4), 0.7f - UnityEngine.Random.Range(0, 4) * 0.1f, 0),
                                                            1.25f, gameObject));
        }
        yield return new WaitForSeconds(1.15f);
        StartCoroutine(EffectHelper.PlayParticle("Prefabs/Cutscenes/StarPanel/StarPanel_star_baozha", UICommon.UILayerName.Cutscenes, 0.7f));

        iAction.AddActionWithCallback(m_Star_PanelAnim, new ActionRotateBy(0.8f, Quaternion.Euler(new Vector3(60, 0, 0))), () =>
        {

        });
        m_Star_PanelAnim.animation.Play();

        // Yielding 1 waits one frame, so star_2 appears only after the rotation and the panel
        // animation have started.
        yield return 1;
        star2.gameObject.SetActive(true);
    }
}
