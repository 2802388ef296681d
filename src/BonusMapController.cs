/*
 * Spawns chests at the start of a fight, on the master client only. Tagged scene points are
 * matched to the fight's map data by group tag and prefab name, given their delay and chest
 * candidates, and grouped. Each group then picks a random number of its points and a weighted
 * chest for each. The class also instantiates bonus and chest prefabs as room scene objects for
 * other code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using engine.helpers;
using engine.unity;
using UnityEngine;

public class BonusMapController : MonoSingleton<BonusMapController> {
    private Dictionary<GroupChestSpawnPoint, List<BonusMapPoint>> _spawnPoints = new Dictionary<GroupChestSpawnPoint, List<BonusMapPoint>>();

    protected override void Init() {
        InitSpawnPoints();
    }

    private void InitSpawnPoints() {
        GameObject[] spawnPoint = GameObject.FindGameObjectsWithTag(LayerDefinitions.SpawnBonusMapTag);
        if (spawnPoint.Length == 0) {
            return;
        }

        // PhotonNetwork.InstantiateSceneObject works only on the master client, so other clients
        // stop here.
        if (!PhotonNetwork.isMasterClient) {
            return;
        }
        MapData mapData = FightController.Get.ProcessModeFight.Mapdata;
        foreach (var pointObject in spawnPoint) {
            BonusMapPoint bonusOnMarkerComponent = pointObject.GetComponent<BonusMapPoint>();
            foreach (var item in mapData.groupsChestSpawnPoint) {
                if (bonusOnMarkerComponent.groupId.Equals(item.group_tag)) {
                    foreach (var pointData in item.list_spawn_point) {
                        // A point whose name matches no entry in its group is left unconfigured
                        // and is not added.
                        if (!pointObject.name.Equals(pointData.prefab_name)) {
                            continue;
                        }
                        bonusOnMarkerComponent.delay = pointData.delay;
                        bonusOnMarkerComponent.chestSpawntData = new List<ChestSpawnData>();
                        foreach (var chestSpawnId in pointData.chest_spawn_ids) {
                            ChestSpawnData newSpawnData = ChestBuyStorageData.Get.Data[chestSpawnId];
                            bonusOnMarkerComponent.chestSpawntData.Add(newSpawnData);                            
                        }
                        // Each matched point is appended to its group's list, and the list is
                        // created on first use.
                        if (_spawnPoints.ContainsKey(item)) {
                            _spawnPoints[item].Add(bonusOnMarkerComponent);
                        } else {
                            _spawnPoints.Add(item, new List<BonusMapPoint>());
                            _spawnPoints[item].Add(bonusOnMarkerComponent);
                        }
                    }
                }
            }
        }

        foreach (var group in _spawnPoints) {
            // Random.Range with ints excludes the upper bound, hence the +1: min 1 and max 3 give
            // 1, 2 or 3. The count is capped by the number of points, and the shuffle makes the
            // choice of points random.
            int count = UnityEngine.Random.Range(group.Key.min_chest_count, group.Key.max_chest_count + 1);
            var list = group.Value;
            list.Shuffle();
            // Случай когда спавнится сундуков = 0
            for (int i = 0; i < Mathf.Min(count, list.Count); i++) {
                int chance = 0;
                for (int j = 0; j < list[i].chestSpawntData.Count; j++) {
                    chance += list[i].chestSpawntData[j].chance;
                }
                // Weighted pick: chances 10 and 30 sum to 40, so winChance is 0..39. Values 0-9
                // select the first chest and 10-39 the second. A point whose chances sum to zero
                // spawns nothing.
                int winChance = UnityEngine.Random.Range(0, chance);
                for (int j = 0; j < list[i].chestSpawntData.Count; j++) {
                    winChance -= list[i].chestSpawntData[j].chance;
                    if (winChance < 0) {
                        SpawnChestOnMap(list[i].chestSpawntData[j].chestOnMapId, list[i].transform.position, list[i].delay);
                        break;
                    }
                }
            }
        }
    }

    public BonusConfigurator SpawnBonusOnMap(int bonusOnMapDataId, Vector3 pos) {
        BonusOnMapData data = ArtikulController.Get.getBonusOnMapData(bonusOnMapDataId);
        GameObject go = PhotonNetwork.InstantiateSceneObject(Path.Combine(PrefabDefinitions.PathToBonusOnMap, data.prefabName),
                            pos, Quaternion.identity, 0, null);
        return go.GetComponent<BonusConfigurator>();
    }

    public void SpawnChestOnMap(int chestOnMapDataId, Vector3 pos, int delay) {
        ChestOnMapData data = ChestOnMapStorageData.Get.GetObjectByKey(chestOnMapDataId);
        GameObject go = PhotonNetwork.InstantiateSceneObject(Path.Combine(PrefabDefinitions.PathToChestOnMap, data.prefabName),
                            pos, Quaternion.identity, 0, null);
        ChestConfigurator chestComp = go.GetComponent<ChestConfigurator>();
        // The activation time is the shared clock plus the point's delay, so every client reveals
        // the chest at the same moment.
        chestComp.SyncCreateChest(chestOnMapDataId, Utility.Time + delay);
    }
}
