using UnityEngine;

/// <summary>
/// Builds the board of the selected level in Awake, before any Start, so that Rails, Training and
/// AdMob find it.
/// </summary>
public class Generation : MonoBehaviour
{
    public GameObject objRailsUp;
    public GameObject objRailsLeft;
    public GameObject objStar;
    public GameObject objFinish;

    /// <summary>
    /// 8 rows by 10 columns, columns 1 to 8 being the board: 1 a straight and 2 a corner on the
    /// route, 3 a spare straight and 4 a spare corner, 0 empty.
    /// </summary>
    public int[,] MapArr = new int[8, 10];

    // Seeded by the level number, so a level is the same board each time it is played.
    private System.Random random;

    private int firstRow;
    private int lastRow;

    void Awake()
    {
        int level = PlayerPrefs.GetInt("SelectLevel");
        random = new System.Random(level);
        if (level == 1)
        {
            FirstLevel();
        }
        else
        {
            RandomLevel();
        }
        Build();
    }

    /// <summary>
    /// The board Training is written for: three full rows; the route enters row 1, turns up into
    /// row 2 at column 1 and runs along row 2.
    /// </summary>
    void FirstLevel()
    {
        for (int x = 1; x < 9; x++)
        {
            MapArr[0, x] = random.Next(3, 5);
            MapArr[1, x] = random.Next(3, 5);
            MapArr[2, x] = 1;
        }
        MapArr[1, 1] = 2;
        MapArr[2, 1] = 2;
        firstRow = 1;
        lastRow = 2;
    }

    /// <summary>
    /// A route that moves right a column at a time and may run up or down inside a column; every
    /// other cell gets a spare piece.
    /// </summary>
    void RandomLevel()
    {
        firstRow = lastRow = random.Next(8);
        for (int x = 1; x < 9; x++)
        {
            int exit = random.Next(2) == 0 ? lastRow : random.Next(8);
            if (exit == lastRow)
            {
                MapArr[lastRow, x] = 1;
                continue;
            }
            int step = exit > lastRow ? 1 : -1;
            MapArr[lastRow, x] = 2;
            for (int y = lastRow + step; y != exit; y += step)
            {
                MapArr[y, x] = 1;
            }
            MapArr[exit, x] = 2;
            lastRow = exit;
        }
        for (int y = 0; y < 8; y++)
        {
            for (int x = 1; x < 9; x++)
            {
                if (MapArr[y, x] == 0)
                {
                    MapArr[y, x] = random.Next(3, 5);
                }
            }
        }
    }

    /// <summary>
    /// Places the pieces row by row, each a random quarter turn, three stars on the route, the
    /// finish after its last row, and the train before its first row, facing right.
    /// </summary>
    void Build()
    {
        for (int y = 0; y < 8; y++)
        {
            for (int x = 1; x < 9; x++)
            {
                if (MapArr[y, x] != 0)
                {
                    bool straight = MapArr[y, x] % 2 == 1;
                    GameObject rails = Instantiate(straight ? objRailsUp : objRailsLeft, Cell(x, y), Quaternion.Euler(0, 90 * random.Next(4), 0));
                    rails.name = straight ? "RailsUp" : "RailsLeft";
                }
            }
        }
        for (int x = 2; x < 9; x += 3)
        {
            int y = 0;
            while (MapArr[y, x] == 0 || MapArr[y, x] > 2)
            {
                y++;
            }
            Instantiate(objStar, Cell(x, y), Quaternion.identity).name = "Star";
        }
        Instantiate(objFinish, Cell(9, lastRow), Quaternion.identity).name = "Finish";
        Transform train = GameObject.Find("Train").transform;
        train.position = Cell(0, firstRow);
        train.rotation = Quaternion.LookRotation(Vector3.right);
    }

    /// <summary>
    /// Column x lies at world x - 1 and row y at world z y - 1, as Helper places its markers.
    /// </summary>
    Vector3 Cell(int x, int y)
    {
        return new Vector3(x - 1, 0, y - 1);
    }
}
