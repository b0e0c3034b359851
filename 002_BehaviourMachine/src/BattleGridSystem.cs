/*
 * Divides the HitBox rectangle into an 11×6 grid of cells and rebuilds it every 0.5 s while in the
 * battle scene. The kept cells are grouped into seven column bands in gridLists. SetPosition picks
 * a band from the enemy's x. RandomGridPos then may move one band left or right, using weighted
 * odds, and picks a cell not held by another enemy. The chosen cell is stored in stayedGrids until
 * RemoveStayedGrid removes it. Cells are structs compared by pos, so a rebuild over an unchanged
 * rect still matches stored entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleGridSystem : MonoBehaviour {

    public struct BattleGrid
    {
        public Vector3 pos;
    }

    public bool drawGizmo;

    public HitBox waiterGrid;

    int xCount = 11;
    int yCount = 6;

    public Vector3 gridSize;

    public List<List<BattleGrid>> gridLists = new List<List<BattleGrid>>();

    public Dictionary<EnemyCharacter, BattleGrid> stayedGrids = new Dictionary<EnemyCharacter, BattleGrid>();

    /// <summary>
    /// Maps a column x to the row digits left out of it. For example, column 4 drops rows 1–4 and
    /// keeps rows 0 and 5. The single-digit check works because yCount is 6.
    /// </summary>
    public Dictionary<int, string> ignoreList = new Dictionary<int, string>(){

        {2, string.Empty},
        {3, "23"},
        {4, "1234"},
        {5, "1234"},
        {6, "1234"},
        {7, "23"},
        {8, string.Empty},

    };

    /// <summary>
    /// Maps column x to a band index: columns 0–1 go to band 0, 2 to band 1, 3–4 to band 2, 5 to
    /// band 3, 6–7 to band 4, 8 to band 5 and 9–10 to band 6.
    /// </summary>
    public Dictionary<int, int> gridIndex = new Dictionary<int, int>(){

        {0, 0},
        {1, 0},
        {2, 1},
        {3, 2},
        {4, 2},
        {5, 3},
        {6, 4},
        {7, 4},
        {8, 5},
        {9, 6},
        {10, 6},
    };

    /// <summary>
    /// Weights per band for moving one band left, staying, or moving one band right, because the
    /// chosen offset is i - 1. Band 0 has no left weight and band 6 has no right weight.
    /// </summary>
    public Dictionary<int, int[]> gridProbabilitys = new Dictionary<int, int[]>(){

        {0, new int[]{0, 30, 70}},
        {1, new int[]{40, 10, 50}},
        {2, new int[]{40, 10, 50}},
        {3, new int[]{40, 0, 50}},
        {4, new int[]{40, 10, 50}},
        {5, new int[]{40, 10, 50}},
        {6, new int[]{60, 40, 0}},
               
    };

    void Awake()
    {
        waiterGrid = GetComponent<HitBox>();
    }

    void OnEnable()
    {
        // A new rebuild loop starts on each enable. Disabling the component stops it.
        StartCoroutine(UpdateGrid());
    }

    IEnumerator UpdateGrid()
    {
        while(true){
            SetGrid();
            yield return new WaitForSeconds(0.5f);
        }
    }

    void SetGrid()
    {
		if (SceneManager._isBattleScene == false)
			return;
        // Cell size is the rect size divided by the column and row counts.
        float campScaleX = waiterGrid._Rect.size.x / xCount;
        float campScaleY = waiterGrid._Rect.size.y / yCount;
        gridSize = new Vector3(campScaleX, campScaleY, 0);

        gridLists.Clear();

        BattleGrid grid;
        for(int x = 0; x < xCount; x++)
        {
            for(int y = 0; y < yCount; y++)
            {
                // IgnoreGrid returns false for excluded cells, so those cells are skipped.
                if (!IgnoreGrid(x, y))
                    continue;

                grid = new BattleGrid();
                // The z value is set equal to y.
                grid.pos = new Vector3(waiterGrid.left + (campScaleX * x), waiterGrid.bottom + (campScaleY * y), waiterGrid.bottom + (campScaleY * y));

                // Bands are appended in order because gridIndex never decreases as x grows. For
                // example, band 1 is created at x = 2 while the count is still 1.
                if (gridLists.Count <= gridIndex[x])
                {
                    gridLists.Add(new List<BattleGrid>());
                }
                // Rows 1–4 of column 2 join band 2 (column 3's band) and rows 1–4 of column 8 join
                // band 4. Band 2 is therefore created early, at x = 2.
                if (x == 2 && (y == 1 || y == 2 || y == 3 || y == 4))
                {
                    if (gridLists.Count <= gridIndex[x + 1])
                    {
                        gridLists.Add(new List<BattleGrid>());
                    }
                    gridLists[gridIndex[x + 1]].Add(grid);
                }
                else if (x == 8 && (y == 1 || y == 2 || y == 3 || y == 4))
                {
                    gridLists[gridIndex[x - 1]].Add(grid);
                }
                else
                {
                    gridLists[gridIndex[x]].Add(grid);
                }
            }
        }
    }

    bool IgnoreGrid(int x, int y)
    {
        if (ignoreList.ContainsKey(x))
        {
            if (ignoreList[x].Contains(y.ToString()))
            {
                return false;
            }
        }

        return true;
    }

    public void RemoveStayedGrid(EnemyCharacter enemy)
    {
        if (stayedGrids.ContainsKey(enemy))
        {
            stayedGrids.Remove(enemy);
        }
    }

    /// <summary>
    /// Scans the bands from left to right. The first band whose first cell starts at or right of
    /// the enemy gives band i - 1 (band 0 when i is 0). An enemy past every band's start uses the
    /// last band. With no bands, Vector3.zero is returned.
    /// </summary>
    public Vector3 SetPosition(EnemyCharacter enemy)
    {
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < gridLists.Count; i++)
        {
            float enemyPosX = enemy.transform.position.x;
            // Each band's first cell is its leftmost column's lowest kept row, so every band must
            // hold at least one cell.
            BattleGrid grid = gridLists[i][0];

            if(enemyPosX <= grid.pos.x)
            {
                if(i > 0)
                {
                    pos = RandomGridPos(i - 1, enemy);
                }
                else
                {
                    pos = RandomGridPos(i, enemy);
                }
                break;
            }
            else if(i + 1 == gridLists.Count)
            {
                pos = RandomGridPos(i, enemy);
                break;
            }
        }

        return pos;
    }

    Vector3 RandomGridPos(int index, EnemyCharacter enemy)
    {
        int max = 0;
        // Sums the weights. For band 0 this is 0 + 30 + 70 = 100.
        for(int i = 0; i < gridProbabilitys[index].Length; i++)
        {
            max += (gridProbabilitys[index][i]);
        }

        int randNum = Random.Range(0, max);
        int grid = 0;
        for (int i = 0; i < gridProbabilitys[index].Length; i++)
        {
            max -= gridProbabilitys[index][i];

            // Walks down from max and picks the first i where the remainder falls below randNum.
            // For band 0 with randNum 80, the remainders are 100 and then 70, so i = 1 and the
            // enemy stays in band 0. With randNum 50, the remainder reaches 0 at i = 2, so the
            // enemy moves to band 1.
            if(max < randNum)
            {
                grid = index + i - 1;
                break;
            }
        }

        List<BattleGrid> tempList = new List<BattleGrid>();
        for(int i = 0; i < gridLists[grid].Count; i++)
        {
            // Cells held by any enemy count as taken, including this enemy's current cell.
            if (!stayedGrids.ContainsValue(gridLists[grid][i]))
            {
                tempList.Add(gridLists[grid][i]);
            }
        }

        // When every cell in the group is taken, all of its cells are candidates again.
        if (tempList.Count == 0)
            tempList.AddRange(gridLists[grid]);

        // The index is taken from the free list and used on it, so a free cell is chosen.
        randNum = Random.Range(0, tempList.Count);

        // The enemy's earlier assignment is replaced, so each enemy holds at most one cell.
        if (stayedGrids.ContainsKey(enemy))
        {
            stayedGrids[enemy] = tempList[randNum];
        }
        else
        {
            stayedGrids.Add(enemy, tempList[randNum]);
        }

        Vector3 pos = tempList[randNum].pos;
        // Moves x to the cell's horizontal centre. y stays at the cell's bottom edge.
        pos.x += gridSize.x / 2;
        return pos;
    }

    /// <summary>
    /// Sets the gizmo colour for a band index. Bands 1, 3 and 5 share black, and unknown indices
    /// use white.
    /// </summary>
    void SetGridColor(int index)
    {
        switch (index)
        {
            case 0:
                Gizmos.color = Color.red;
                break;
            case 1:
            case 3:
            case 5:
                Gizmos.color = Color.black;
                break;
            case 2:
                Gizmos.color = Color.blue;
                break;
            case 4:
                Gizmos.color = Color.yellow;
                break;
            case 6:
                Gizmos.color = Color.green;
                break;
            default:
                Gizmos.color = Color.white;
                break;
        }
    }
}
