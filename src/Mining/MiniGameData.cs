using System.Collections.Generic;

/// <summary>
/// A gold bar mining game: the prefab with its cubes, one bar per cube and the bonus for clearing
/// them all.
/// </summary>
public class MiniGameData
{
    public int id;
    /// <summary>
    /// Prefab under Prefabs/Mining carrying GoldCubes.
    /// </summary>
    public string prefab;
    public List<GoldBarData> bars = new List<GoldBarData>();
    /// <summary>
    /// Bonus applied when every cube is broken; 0 for none.
    /// </summary>
    public int winBonusId;
}

public class GoldBarData
{
    /// <summary>
    /// Order of the bar; bars sorted by num match the prefab's cubes.
    /// </summary>
    public int num;
    public int durabilityMin;
    public int durabilityMax;
    /// <summary>
    /// Bonus rolled when the cube breaks.
    /// </summary>
    public int bonusId;
}

/// <summary>
/// What UIGoldBar.OnShow gets: the game, and the map point it was started from (used up by the
/// first broken bar), if any.
/// </summary>
public class UIGoldBarParameters
{
    public MiniGameData miniGame;
    public MapGamePoint mgp;
}
