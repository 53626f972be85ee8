using System.Collections.Generic;

/// <summary>
/// A row of the "Wholechallengelevel" reply: the challenge, the player's state in it ("0" = not
/// finished, else the finish time) and its leaders.
/// </summary>
public class Intlevel2
{
    public Intlevel intlevel = new Intlevel();
    public string state;
    public List<IntlevelUser> list = new List<IntlevelUser>();
}
