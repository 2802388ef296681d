/*
 * Scene marker for chest spawning; its hidden fields are filled at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusMapPoint : MonoBehaviour {
    public string groupId;
    [HideInInspector]
    public List<ChestSpawnData> chestSpawntData;
    [HideInInspector]
    public int delay;
}
