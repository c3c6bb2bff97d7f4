/*
 * Drives the kingdom mission screen on top of UI_Activity. Awake wires the back button and sets
 * UI_SkipComboSkill's source type to KingdomMission. Update re-registers the escape handler every
 * frame, snaps the page index when the scroll view drifts, and calls CheckTime. Back destroys the
 * screen directly when a world map exists; otherwise it returns to the previous UI.
 */
using UnityEngine;

public class UI_KingdomMission : UI_Activity
{

    public UI_KingdomMission()
    {
    }

    private void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_BtnBack).onClick = BtnClick;
        UI_SkipComboSkill.s_FromType = FromType.KingdomMission;
    }

    private void Start()
    {
        base.Start();
    }

    void Update()
    {
        UIManager.SetEscapeCallback<UI_KingdomMission>(() =>
                                            {
                                                returnBack();
                                            });


        if (m_MoveFlag)
        {
            UIPanel panel = m_Scrollview.GetComponent<UIPanel>();
            float x = panel.clipOffset.x;
            // Pages are 850 units apart, and a drift of more than 50 units flips the page. On page
            // 2 an offset of 910 gives 60, which moves to page 3.
            if (x - 850 * (m_CurPage - 1) > 50)
            {
                setCurPageChange(m_CurPage + 1);
            }
            else if (x - 850 * (m_CurPage - 1) < -50)
            {
                setCurPageChange(m_CurPage - 1);
            }
        }

        CheckTime();
    }

    private void returnBack()
    {
        if (UIManager.UIExist<UI_WorldMap>())
        {
            UIManager.DestroyKingdomMission();
            return;
        }
        UIManager.ReturnLastUI(this, null, true);
    }

    private void BtnClick(GameObject obj)
    {
        if (obj == m_BtnBack)
        {
            returnBack();
        }
    }
}
