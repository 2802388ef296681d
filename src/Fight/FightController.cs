using System.Collections.Generic;

/// <summary>
/// The arena battle mode: its room and the data of the fight map.
/// </summary>
public class FightController
{
    private static FightController _instance;

    public static FightController Get
    {
        get { return _instance ?? (_instance = new FightController()); }
    }

    public RoomController RoomController { get; private set; }

    public ProcessModeFight ProcessModeFight { get; private set; }

    private FightController()
    {
        RoomController = new RoomController();
        ProcessModeFight = new ProcessModeFight();
    }

    /// <summary>
    /// Leaves the finished battle and looks for the next enemy on the map.
    /// </summary>
    public void RestartBattle()
    {
        RoomController.LeaveBattle();
        SearchEnemyWindow.Show();
    }
}

public class RoomController
{
    /// <summary>
    /// Back to the map.
    /// </summary>
    public void LeaveBattle()
    {
        MapScreen.Get.Show();
    }
}

/// <summary>
/// The fight mode's state; Mapdata describes the current fight map.
/// </summary>
public class ProcessModeFight
{
    public MapData Mapdata = new MapData();
}

/// <summary>
/// Chest spawn groups of a fight map, matched to its spawn points by group tag.
/// </summary>
public class MapData
{
    public List<GroupChestSpawnPoint> groupsChestSpawnPoint = new List<GroupChestSpawnPoint>();
}
