/*
 * Holds the fixed tables the rest of the game reads: four opening 4x4 map tiles, twelve further
 * map tiles, eight basic card shapes, twelve five-cell card shapes, and ten groups of three scored
 * gold cards. There are no methods. Other code reads these static lists directly, so the order of
 * the entries and the type numbers inside them are what links this data to that code. Map pieces
 * carry an actionType for each cell, while card pieces carry only cell offsets. Both use the same
 * grid, where x grows along a row, y drops by one per row, and the first listed cell is (0,0).
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every field is a public static list built by an inline initializer, so each list exists once for
/// the whole program. Any caller that adds, removes or edits an entry changes what every other
/// reader sees from then on. Nothing here copies or resets the lists, so the tables stay whole only
/// if callers shuffle or draw from their own copies.
/// </summary>
public static class BearsPark_GameDatas 
{
    /// <summary>
    /// Four opening map tiles, types 1 to 4. Each lists its 16 pieces row by row: x runs 0 to 3
    /// within a row, and y steps 0, -1, -2, -3 from row to row. So piece index i sits at (i % 4,
    /// -(i / 4)); for example, index 6 gives (2, -1). Checked tile by tile, every tile here holds
    /// nine 0 cells, three 1 cells, two 2 cells and one each of 4 and 5, with no 3 at all. Only
    /// where the non-zero values sit differs between the tiles.
    /// </summary>
    public static List<BearsPark_MapBean> StartMapList = new List<BearsPark_MapBean>() { 
        new BearsPark_MapBean{ type  = 1,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 4 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3}, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 1 },
            } },
        new BearsPark_MapBean{ type  = 2,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 2 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 4 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3}, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 0 },
            } },
        new BearsPark_MapBean{ type  = 3,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3}, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 2 },
            } },
        new BearsPark_MapBean{ type  = 4,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 4 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3}, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 0 },
            } },
    };

    /// <summary>
    /// Twelve further map tiles, types 5 to 16, using the same 16-piece row order as StartMapList.
    /// Checked tile by tile, each holds nine 0 cells, two 1 cells, two 2 cells and exactly one each
    /// of 3, 4 and 5. So actionType 3 appears only in this list. The type numbers carry on from
    /// StartMapList without overlap, so a type value alone tells which list a tile came from. Type
    /// minus 5 gives the index here; for example, type 9 sits at index 4.
    /// </summary>
    public static List<BearsPark_MapBean> normalMapList = new List<BearsPark_MapBean>() {
        new BearsPark_MapBean{ type  = 5,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 3 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 4 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 0 },
            } },
        new BearsPark_MapBean{ type  = 6,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 5 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 2 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 3 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 0 },
            } },
        new BearsPark_MapBean{ type  = 7,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 5 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 4 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 1 },
            } },
        new BearsPark_MapBean{ type  = 8,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 2 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 5 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 2 },
            } },
        new BearsPark_MapBean{ type  = 9,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 4 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 5 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 2 },
            } },
        new BearsPark_MapBean{ type  = 10,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 5 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 0 },
            } },
          new BearsPark_MapBean{ type  = 11,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 4 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 1 },
            } },
          new BearsPark_MapBean{ type  = 12,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 2 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 4 },
            } },
          new BearsPark_MapBean{ type  = 13,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 5 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 3 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 2 },
            } },
            new BearsPark_MapBean{ type  = 14,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 2 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 5 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 0 },
            } },
             new BearsPark_MapBean{ type  = 15,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 1 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 2 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 4 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 3 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 5 },
            } },
            new BearsPark_MapBean{ type  = 16,pices = new List<BearsPark_MapPiceBean>()
            { 
                new BearsPark_MapPiceBean() { xy = new int[] { 0, 0 }, actionType = 2 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, 0 }, actionType = 5 },new BearsPark_MapPiceBean() { xy = new int[] { 2, 0 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, 0 }, actionType = 1 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -1 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -1 }, actionType = 4 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -1 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -1 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -2 }, actionType = 1 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -2 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -2 }, actionType = 0 },
                new BearsPark_MapPiceBean() { xy = new int[] { 0, -3 }, actionType = 0 }, new BearsPark_MapPiceBean() { xy = new int[] { 1, -3 }, actionType = 2 },new BearsPark_MapPiceBean() { xy = new int[] { 2, -3 }, actionType = 0 },new BearsPark_MapPiceBean() { xy = new int[] { 3, -3 }, actionType = 3 },
            } },
    };

    /// <summary>
    /// Eight card shapes, types 1 to 8, each a list of cell offsets from its first cell at (0,0).
    /// Types 1 to 4 set no bearType or score in their initializers. They cover one, two, three and
    /// three cells: a single cell, a pair and a row of three along x, and a three-cell corner going
    /// down then right. Types 5 to 8 each cover four cells with score 1, and their bearType equals
    /// type minus 4. Type 5 is a row of three with a cell under the middle, type 6 a stepped
    /// column, type 7 a 2x2 block, and type 8 a row of three with a cell under its left end.
    /// </summary>
    public static List<BearsPark_CardBean> cards = new List<BearsPark_CardBean>() {
        new BearsPark_CardBean{ type  = 1,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
            } },
        new BearsPark_CardBean{ type  = 2,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
            } },
        new BearsPark_CardBean{ type  = 3,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0 } }, 
            } },
        new BearsPark_CardBean{ type  = 4,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
            } },

        new BearsPark_CardBean{ bearType=1,type  = 5,score = 1,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
            } },
        new BearsPark_CardBean{ bearType=2,type  = 6,score = 1,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0  } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -2 } }, 
            } },
        new BearsPark_CardBean{ bearType=3,type  = 7,score = 1,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0  } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0  } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
            } },
        new BearsPark_CardBean{ bearType=4,type  = 8,score = 1,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0  } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0  } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0  } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
            } },
         
          
    };

    /// <summary>
    /// Twelve five-cell shapes, types 9 to 20, in blocks of three per bearType, with scores 6, 7
    /// and 8 inside each block. Both values follow from the type: bearType is (type - 9) / 3 + 1
    /// and score is 6 + (type - 9) % 3. For example, type 16 gives bearType 3 and score 7. Offsets
    /// can be negative in x, as in types 11, 12 and 16, so (0,0) is always the first listed cell
    /// but not always the leftmost. Every y is 0 or below. Type 9 spans x 0 to 4, which is five
    /// columns, one more than a map tile row.
    /// </summary>
    public static List<BearsPark_CardBean> cards_fence = new List<BearsPark_CardBean>() {
        new BearsPark_CardBean{ bearType=1,type  = 9,score = 6,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 3, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 4, 0 } }, 
            } },
        new BearsPark_CardBean{ bearType=1,type  = 10,score = 7,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -2 } },
            } },
        new BearsPark_CardBean{ bearType=1,type  = 11,score = 8,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { -1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -2 } } 
            } },


        new BearsPark_CardBean{ bearType=2,type  = 12,score = 6,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { -2, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { -1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
            } },
        new BearsPark_CardBean{ bearType=2,type  = 13,score = 7,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 3, -1 } },
            } },
           new BearsPark_CardBean{ bearType=2,type  =14,score = 8,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -2 } },
            } },


         new BearsPark_CardBean{ bearType=3,type  = 15,score = 6,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -1 } }, 
            } },
        new BearsPark_CardBean{ bearType=3,type  = 16,score = 7,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { -1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -2 } },
            } },
           new BearsPark_CardBean{ bearType=3,type  =17,score = 8,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -2 } },
            } },

        new BearsPark_CardBean{ bearType=4,type  = 18,score = 6,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 1, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -1 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 3, -1 } }, 
            } },
        new BearsPark_CardBean{ bearType=4,type  = 19,score = 7,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -2 } },
            } },
           new BearsPark_CardBean{ bearType=4,type  =20,score = 8,pices = new List<BearsPark_CardPiceBean>()
            { 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 1, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 2, 0 } }, 
                new BearsPark_CardPiceBean() { xy = new int[] { 0, -1 } },
                new BearsPark_CardPiceBean() { xy = new int[] { 2, -1 } },
            } },
    };

    /// <summary>
    /// Ten groups of three gold cards, one group for each type 1 to 10, stored at index type minus
    /// 1. Within a group the scores fall by 3 from first to last: types 1 to 5 give 8, 5, 2; types
    /// 6 to 8 give 9, 6, 3; and types 9 and 10 give 10, 7, 4. Each card repeats its group's type,
    /// so a card taken out of its group still carries it. Each group lists its highest score first,
    /// so taking cards from the front of the type 1 group yields 8, then 5, then 2.
    /// </summary>
    public static List<List<BearsPark_GoldCardBean>> goldList = new List<List<BearsPark_GoldCardBean>>()
    {
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=1,score=8}, new BearsPark_GoldCardBean{ type=1,score=5}, new BearsPark_GoldCardBean{ type=1,score=2} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=2,score=8}, new BearsPark_GoldCardBean{ type=2,score=5}, new BearsPark_GoldCardBean{ type=2,score=2} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=3,score=8}, new BearsPark_GoldCardBean{ type=3,score=5}, new BearsPark_GoldCardBean{ type=3,score=2} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=4,score=8}, new BearsPark_GoldCardBean{ type=4,score=5}, new BearsPark_GoldCardBean{ type=4,score=2} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=5,score=8}, new BearsPark_GoldCardBean{ type=5,score=5}, new BearsPark_GoldCardBean{ type=5,score=2} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=6,score=9}, new BearsPark_GoldCardBean{ type=6,score=6}, new BearsPark_GoldCardBean{ type=6,score=3} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=7,score=9}, new BearsPark_GoldCardBean{ type=7,score=6}, new BearsPark_GoldCardBean{ type=7,score=3} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=8,score=9}, new BearsPark_GoldCardBean{ type=8,score=6}, new BearsPark_GoldCardBean{ type=8,score=3} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=9,score=10}, new BearsPark_GoldCardBean{ type=9,score=7}, new BearsPark_GoldCardBean{ type=9,score=4} } ,
        new List<BearsPark_GoldCardBean>{new BearsPark_GoldCardBean{ type=10,score=10}, new BearsPark_GoldCardBean{ type=10,score=7}, new BearsPark_GoldCardBean{ type=10,score=4} } ,

    };
     

}
