/// <summary>
/// Mutable value struct of nine public int fields: t_num, then four fields for pl1 and four for
/// pl2; all start at zero when default-constructed.
/// </summary>
public struct turn_param
{
    public int t_num;

    public int pl1_at;
    public int pl1_dfn1;
    public int pl1_dfn2;

    public int pl1_res_health;

    public int pl2_at;
    public int pl2_dfn1;
    public int pl2_dfn2;

    public int pl2_res_health;
}
