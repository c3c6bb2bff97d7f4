/// <summary>
/// Plain holder for arrays of missions and exchange parameters.
/// </summary>
class PELVATIA_Mission
{
    public NTM_Mission[] missions;
    public NTM_Exchange[] exchangeparams;
}
