using System.Collections.Generic;

/// <summary>
/// Players of a versus match: numid is the board seed, level the board type for
/// GameCore.CreateRandomMap.
/// </summary>
public class Bnuser2
{
    public int numid;
    public int level;
    public List<Bnuser> list = new List<Bnuser>();
}
