/// <summary>
/// Holds one damage entry: the spell, a sign flag and an amount.
/// </summary>
public class DmgInfo
{
    public spell sp;
    public bool isNegative;
    public int value;

    public DmgInfo(spell _sp, bool isN, int v)
    {
        sp = _sp;
        isNegative = isN;
        value = v;
    }
}
