using UnityEngine;

// A story subtitle (STM_Subtitle): its text is shown on the story's subtitle bar after Delay;
// AutoDel hides the bar when the event ends (otherwise the "Clear Subtitle" command does).
public class StoryRun_Subtitle : StoryRun_Base
{
    private STM_Subtitle m_Data;

    public StoryRun_Subtitle( STM_Subtitle data ) : base()
    {
        m_Data = data;
    }

    public override void Update()
    {
        base.Update();
        if ( m_TimeElapse > m_MainData.Delay && m_State == StateEnum.Active )
        {
            m_State = StateEnum.Inited;
            m_Ctrl.SetUISubtitleText( m_Data.Text );
        }
    }

    public override void SetEnd()
    {
        base.SetEnd();
        if ( m_MainData.AutoDel != 0 )
        {
            m_Ctrl.GetUISubtitle().SetActive( false );
        }
    }
}
