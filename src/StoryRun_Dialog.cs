using UnityEngine;

// A story dialog (STM_Dialog): after Delay a bubble of the speaker's text (left or right template by
// Direction) is put on the event's Parent at PosOffset, with the speaker's portrait; an empty
// SpeakerName shows no bubble. The bubble goes when the event ends.
public class StoryRun_Dialog : StoryRun_Base
{
    private STM_Dialog m_Data;
    private GameObject m_Dialog;

    public StoryRun_Dialog( STM_Dialog data ) : base()
    {
        m_Data = data;
    }

    public override void Update()
    {
        base.Update();
        if ( m_TimeElapse > m_MainData.Delay && m_State == StateEnum.Active )
        {
            m_State = StateEnum.Inited;
            if ( string.IsNullOrEmpty( m_Data.SpeakerName ) )
            {
                return;
            }
            m_Dialog = m_Ctrl.CreateDialog( m_Data.SpeakerName, m_Data.Text, m_Data.Direction, m_Ctrl.FindByName( m_MainData.Parent ) );
            if ( m_Data.PosOffset != null && m_Data.PosOffset.Length >= 2 )
            {
                m_Dialog.transform.localPosition = new Vector3( m_Data.PosOffset[ 0 ], m_Data.PosOffset[ 1 ], 0.0f );
            }
            if ( m_Data.IconID > 0 )
            {
                NGuiHelper.ChangeIconByID( m_Dialog.transform.Find( "icon" ).GetComponent<UISprite>(), m_Data.IconID );
            }
        }
    }

    public override void SetEnd()
    {
        base.SetEnd();
        if ( m_Dialog != null )
        {
            GameObject.Destroy( m_Dialog );
        }
    }
}
