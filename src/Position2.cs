/// <summary>
/// A cell coordinate on the board: row and column, both counted from 0.
/// </summary>
public class Position2
{
    public int row;
    public int col;

    public Position2(int row, int col)
    {
        this.row = row;
        this.col = col;
    }
}
