using System;
using System.Text;

/// <summary>
/// Puzzle maker and solver. CreateRandomMap gives the same board for the same seed: 4x4 and 6x6
/// boards come from this class's own generator (System.Random seeded with the seed), 9x9 boards
/// from GameUtils.CreateRandomSudu (SudokuCore). Maps are flat digit strings, row by row, '0' blank.
/// </summary>
public class GameCore
{
    private static GameCore instance;
    public static GameCore Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameCore();
            }
            return instance;
        }
    }

    /// <summary>
    /// Seed of the current special round (posted with its result).
    /// </summary>
    public static int zhengdiaoCode;

    /// <summary>
    /// type 0: 4x4, 1: 6x6, 2..4: 9x9 at SudokuCore level type + 1; any other type is treated as 3.
    /// </summary>
    public string CreateRandomMap(int seed, int type)
    {
        zhengdiaoCode = seed;
        switch (type)
        {
            case 0:
                return CreateSmallMap(seed, 4);
            case 1:
                return CreateSmallMap(seed, 6);
            case 2:
            case 3:
            case 4:
                return GameUtils.CreateRandomSudu(seed, type + 1);
            default:
                return GameUtils.CreateRandomSudu(seed, 4);
        }
    }

    /// <summary>
    /// Box shape of a board side: 4 gives 2x2, 6 gives 2 rows x 3 columns, 9 gives 3x3.
    /// </summary>
    public static void GetBoxSize(int gridNum, out int boxRows, out int boxCols)
    {
        boxRows = 1;
        for (int r = 1; r * r <= gridNum; r++)
        {
            if (gridNum % r == 0)
            {
                boxRows = r;
            }
        }
        boxCols = gridNum / boxRows;
    }

    /// <summary>
    /// The first solution of map (digits tried in ascending order), or null when it has none.
    /// </summary>
    public static string Solve(string map)
    {
        int gridNum = (int)Math.Round(Math.Sqrt(map.Length));
        int[] grid = new int[map.Length];
        for (int i = 0; i < map.Length; i++)
        {
            grid[i] = map[i] - '0';
        }
        Solver solver = new Solver(grid, gridNum, 1);
        solver.Run();
        if (solver.firstSolution == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < solver.firstSolution.Length; i++)
        {
            sb.Append(solver.firstSolution[i]);
        }
        return sb.ToString();
    }

    // A full grid shuffled by the seed, then cells blanked in a seeded order while the puzzle keeps
    // exactly one solution.
    string CreateSmallMap(int seed, int gridNum)
    {
        Random random = new Random(seed);
        int boxRows, boxCols;
        GetBoxSize(gridNum, out boxRows, out boxCols);

        int[] digits = Shuffled(random, gridNum);

        // Rows: shuffle the bands (boxRows rows each) and the rows inside each band; columns: the
        // same with stacks of boxCols columns.
        int[] rowOrder = GroupedOrder(random, gridNum, boxRows);
        int[] colOrder = GroupedOrder(random, gridNum, boxCols);
        bool transpose = boxRows == boxCols && random.Next(2) == 1;

        int[] grid = new int[gridNum * gridNum];
        for (int r = 0; r < gridNum; r++)
        {
            for (int c = 0; c < gridNum; c++)
            {
                int br = rowOrder[r];
                int bc = colOrder[c];
                if (transpose)
                {
                    int t = br;
                    br = bc;
                    bc = t;
                }
                int pattern = (boxCols * (br % boxRows) + br / boxRows + bc) % gridNum;
                grid[r * gridNum + c] = digits[pattern];
            }
        }

        int[] cells = Shuffled(random, gridNum * gridNum);
        for (int i = 0; i < cells.Length; i++)
        {
            int cell = cells[i] - 1;
            int keep = grid[cell];
            grid[cell] = 0;
            if (new Solver((int[])grid.Clone(), gridNum, 2).Run() != 1)
            {
                grid[cell] = keep;
            }
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < grid.Length; i++)
        {
            sb.Append(grid[i]);
        }
        return sb.ToString();
    }

    // 1..count in a seeded order.
    static int[] Shuffled(Random random, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = i + 1;
        }
        for (int i = count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = values[i];
            values[i] = values[j];
            values[j] = t;
        }
        return values;
    }

    // 0..count-1 in groups of groupSize: the groups are shuffled, and the members of each group.
    static int[] GroupedOrder(Random random, int count, int groupSize)
    {
        int[] groups = Shuffled(random, count / groupSize);
        int[] order = new int[count];
        int k = 0;
        for (int g = 0; g < groups.Length; g++)
        {
            int[] inner = Shuffled(random, groupSize);
            for (int m = 0; m < groupSize; m++)
            {
                order[k++] = (groups[g] - 1) * groupSize + inner[m] - 1;
            }
        }
        return order;
    }

    /// <summary>
    /// Backtracking with candidate bit masks; always fills the cell with the fewest candidates.
    /// </summary>
    class Solver
    {
        readonly int[] grid;
        readonly int gridNum;
        readonly int boxRows;
        readonly int boxCols;
        readonly int limit;
        readonly int[] rowMask;
        readonly int[] colMask;
        readonly int[] boxMask;
        int count;
        public int[] firstSolution;

        public Solver(int[] grid, int gridNum, int limit)
        {
            this.grid = grid;
            this.gridNum = gridNum;
            this.limit = limit;
            GetBoxSize(gridNum, out boxRows, out boxCols);
            rowMask = new int[gridNum];
            colMask = new int[gridNum];
            boxMask = new int[gridNum];
        }

        int Box(int r, int c)
        {
            return r / boxRows * boxRows + c / boxCols;
        }

        public int Run()
        {
            for (int i = 0; i < grid.Length; i++)
            {
                int d = grid[i];
                if (d == 0)
                {
                    continue;
                }
                int r = i / gridNum, c = i % gridNum, b = Box(r, c);
                int bit = 1 << d;
                if ((rowMask[r] & bit) != 0 || (colMask[c] & bit) != 0 || (boxMask[b] & bit) != 0)
                {
                    return 0;
                }
                rowMask[r] |= bit;
                colMask[c] |= bit;
                boxMask[b] |= bit;
            }
            Search();
            return count;
        }

        void Search()
        {
            int best = -1;
            int bestCandidates = 0;
            int bestCount = int.MaxValue;
            int full = ((1 << (gridNum + 1)) - 1) & ~1;
            for (int i = 0; i < grid.Length; i++)
            {
                if (grid[i] != 0)
                {
                    continue;
                }
                int r = i / gridNum, c = i % gridNum;
                int candidates = full & ~(rowMask[r] | colMask[c] | boxMask[Box(r, c)]);
                int n = BitCount(candidates);
                if (n < bestCount)
                {
                    best = i;
                    bestCandidates = candidates;
                    bestCount = n;
                    if (n <= 1)
                    {
                        break;
                    }
                }
            }
            if (best == -1)
            {
                count++;
                if (firstSolution == null)
                {
                    firstSolution = (int[])grid.Clone();
                }
                return;
            }
            int br = best / gridNum, bc = best % gridNum, bb = Box(br, bc);
            for (int d = 1; d <= gridNum && count < limit; d++)
            {
                int bit = 1 << d;
                if ((bestCandidates & bit) == 0)
                {
                    continue;
                }
                grid[best] = d;
                rowMask[br] |= bit;
                colMask[bc] |= bit;
                boxMask[bb] |= bit;
                Search();
                rowMask[br] &= ~bit;
                colMask[bc] &= ~bit;
                boxMask[bb] &= ~bit;
                grid[best] = 0;
            }
        }

        static int BitCount(int v)
        {
            int n = 0;
            while (v != 0)
            {
                v &= v - 1;
                n++;
            }
            return n;
        }
    }
}
