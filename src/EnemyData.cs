/// <summary>
/// Holds one enemy's read-only record: id, name, level, look id, lock position, and conquer and
/// lock flags. Values are set only through CreateEnemyData, which fills the private fields in an
/// object initializer. The properties have no setters, so a record never changes after it is
/// created.
/// </summary>
class EnemyData{
    private int       m_Id;
    private string    m_Name;
    private int       m_Lv;
    private int       m_Lookid;
    private int       m_LockPos;
    private bool      m_IsConquer;
    private bool      m_IsLock;

    public  int  ID                                 { get { return m_Id; } }
    public string Name                              { get { return m_Name;} }
    public int    Lv                                { get { return m_Lv; } }
    public int    Lookid                            { get { return m_Lookid; } }
    public bool   IsConquer                         { get { return m_IsConquer; } }
    public bool   IsLock                            { get { return m_IsLock; } }
    public int    LockPos                           { get { return m_LockPos; } }

    /// <summary>
    /// Each argument maps to one field; name is stored as given, null included.
    /// </summary>
    public static EnemyData CreateEnemyData(int id, string name, int lv, int lookid,int lockPos, bool isConquer, bool isLock){
         EnemyData enemy = new EnemyData(){
             m_Id = id,
             m_Lv = lv,
             m_Name = name,
             m_Lookid = lookid,
             m_LockPos = lockPos,
             m_IsConquer = isConquer,
             m_IsLock = isLock,
         };
         return enemy;
    }
}
