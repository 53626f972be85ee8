using System.Collections.Generic;

/// <summary>
/// A page of the versus ranking ("versusRank", "myRank"); page 0 is the first page.
/// </summary>
public class Versus3
{
    public int page;
    public List<Versus2> list = new List<Versus2>();
}
