/*
 * Holds three step-driven actions: a gravity bounce on local position that ends after a set number
 * of floor hits, a counted animation-clip player, and an endless sprite-frame cycler. Each one
 * does its per-tick work in Step(dt) and reports completion through IsDone. The bounce and the
 * cycler must get Start before Step, because the floor height and the sprite atlas are set there.
 */
using UnityEngine;

public class ActionBounce : ActionBase
{
    protected int     m_BounceTimeNow;

    protected Vector3 m_Velocity = new Vector3(0,0,0);
    protected Vector3 m_Gravity  = new Vector3(0, -9.8f,0);

    protected int     m_BounceTimeLimit = 3;
    protected float   m_Attenuation = 0.5f;
    protected float   m_PlaneOffsetY;
    protected float   m_Plane;
        
    public ActionBounce( Vector3 vel, float gravity, float planeOffsetY, int bounceTime = 3 )
    {
        m_BounceTimeLimit = bounceTime;
        m_Velocity = vel;
        m_Gravity.y = gravity;
        m_PlaneOffsetY = planeOffsetY; 
    }

    public void SetAttenuation( float attenuation )
    {
        m_Attenuation = attenuation;
    }
    
    public override void Start()
    {
        // The floor is fixed once, at the starting local y plus the offset; a negative offset puts
        // it below the start.
        m_Plane = transform.localPosition.y + m_PlaneOffsetY;
    }

    public override void Step(float dt )
    {
        Vector3 pos = transform.localPosition;

        // Velocity is updated before position. With gravity -9.8 and dt 0.02, vertical speed drops
        // by 0.196 each step.
        m_Velocity += m_Gravity * dt;
        pos += m_Velocity * dt;
        if( pos.y < m_Plane )
        {
            pos.y = m_Plane;
            m_BounceTimeNow++;
            // Hitting the floor at vy -4 with attenuation 0.5 bounces back at +2; x and z velocity
            // are left unchanged.
            m_Velocity.y = - m_Velocity.y * m_Attenuation;
        }

        transform.localPosition = pos;
    }

    public override bool IsDone ()
    {
        return m_BounceTimeNow >= m_BounceTimeLimit;
    }
}

/***************************************************/

public class ActionPlayAnim : ActionBase
{
    private Animation   m_Anim;
    private string      m_AnimName;
    private int         m_PlayCount;

    AnimationState    m_AnimState;

    bool        m_EndFlag;

    public ActionPlayAnim( Animation anim, string animName, int playCount )
    {
        m_Anim      = anim;
        m_AnimName  = animName;
        m_PlayCount = playCount;
    }

    /// <summary>
    /// Plays the clip playCount times, one after another, and sets the end flag once every play
    /// has finished.
    /// </summary>
    public override void Step(float dt)
    {
        if( m_Anim == null )
            return ;
        
        // A play is queued only while no state is held. Once the count reaches zero with no state
        // held, the end flag is set.
        if( m_AnimState == null )
        {
            if( m_PlayCount > 0 )
            {
                // PlayNow starts the clip at once with a 0.1 crossfade and decrements the
                // remaining count.
                m_AnimState = m_Anim.CrossFadeQueued( m_AnimName, 0.1f, QueueMode.PlayNow );
                m_PlayCount--;
            }
            else
                m_EndFlag = true;
        }
    }

    public override bool IsDone()
    {
        return m_EndFlag;
    }
}

/***************************************************/

public class ActionSpritePatternChange : ActionBase
{
    UISprite        m_Sprite;
    string          m_AtlasPath;

    string          m_SprName;

    int             m_MinNo;
    int             m_MaxNo;

    int             m_CurrentNo;

    float           m_Interval;
    float           m_Timer;

    public ActionSpritePatternChange( UISprite sprite, string atlasPath, string sprName, int minNo, int maxNo, float interval, int startNo = -1 )
    {
        m_Sprite = sprite;
        m_AtlasPath = atlasPath;
        m_SprName = sprName;
        m_MinNo = minNo;
        m_MaxNo = maxNo;
        m_CurrentNo = (startNo == -1 ? m_MinNo : startNo);
        m_Interval = interval;
    }

    public override void Start()
    {
        m_Sprite.atlas = ResourceMgr.GetRes< GameObject >( m_AtlasPath, true ).GetComponent< UIAtlas >();
        // The name is a format string with the frame number as {0}, so "run_{0}" at frame 3 gives
        // "run_3".
        m_Sprite.spriteName = string.Format( m_SprName, m_CurrentNo.ToString() );
    }

    public override void Step(float dt )
    {
        m_Timer += dt;
        if( m_Timer < m_Interval )
            return ;

        // The timer resets to 0, so time beyond the interval is dropped. Frames wrap past the
        // maximum: min 1 and max 4 cycle 1, 2, 3, 4, 1.
        m_Timer = 0;
        m_CurrentNo++;
        if( m_CurrentNo > m_MaxNo )
            m_CurrentNo = m_MinNo;

        m_Sprite.spriteName = string.Format( m_SprName, m_CurrentNo.ToString() );
    }

    public override bool IsDone()
    {
        // The cycler never finishes on its own and runs until it is removed.
        return false;
    }
}
