/// <summary>
/// Plain record of stat bonuses: integer stats and float damage modifiers.
/// </summary>
public class StarPanelBuffs
{
    public int ATK;
    public float DAMAGEDOWN;
    public float DAMAGEUP;
    public int DEF;
    public int Distance;
    public int HP;
    public int SPD;
}
