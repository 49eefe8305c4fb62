/*
 * Plain per-player extras: a seen date, counts of gems and coins taken from videos and walls, a
 * map-use date, and the ids of opened chests.
 */
using System;
using System.Collections.Generic;

public class ExtraSetting
{
    public ExtraSetting()
    {
    }

    public DateTime SeenDate { get; set; }
    public int VidsGetGemCount { get; set; }
    public int WallGetGemCount { get; set; }
    public int VidsGetCoinCount { get; set; }
    public int WallGetCoinCount { get; set; }
    public DateTime UseMapDate { get; set; }
    public List<int> OpenedChests { get; set; }
}
