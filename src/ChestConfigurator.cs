/*
 * Networked chest. It stays hidden until a shared activation time. When damaged while alive, it
 * asks the master client to open it. Opening applies the chest's bonus, throws one pickup per
 * granted artikul around the chest and destroys the chest.
 */
using System.Collections.Generic; //Для List<>.
using engine.helpers;
using engine.unity;
using UnityEngine;

public class ChestConfigurator : Photon.MonoBehaviour {
    public GameObject chest;
    private int _chestOnMapId;
    private int _bonusId;
    private bool _isAlive;
    private bool _isDestroyed;
    private double _timeActivate;

    /// <summary>
    /// Nine offsets, a 3x3 grid in x and z one step up; pickups beyond nine reuse them at greater
    /// heights.
    /// </summary>
    private List<Vector3> roseOfWind = new List<Vector3>() {
        new Vector3(0.1f, 0.1f, -0.1f), new Vector3(0.1f, 0.1f, 0.0f), new Vector3(0.1f, 0.1f, 0.1f),
        new Vector3(-0.1f, 0.1f, -0.1f), new Vector3(-0.1f, 0.1f, 0.0f), new Vector3(-0.1f, 0.1f, 0.1f),
        new Vector3(0.0f, 0.1f, -0.1f), new Vector3(0.0f, 0.1f, 0.0f), new Vector3(0.0f, 0.1f, 0.1f)
    };

    private void Awake() {
        Activate(false);
    }

    private void LateUpdate() {
        // Reveals the chest once the shared time passes.
        if (!chest.activeSelf && _timeActivate <= Utility.Time) {
            Activate(true);
        }
    }

    public void ApplyDamage() {
        if (!_isAlive) {
            return;
        }
        ImDeath();
    }

    private void Activate(bool show) {
        chest.SetActive(show);
    }

    public void SyncCreateChest(int chestOnMapId, double timeActivate) {
        photonView.RPC("SyncCreateChestRPC", PhotonTargets.All, chestOnMapId, timeActivate);
    }

    private void ImDeath() {
        _isAlive = false;
        photonView.RPC("ImDeathRPC", PhotonTargets.MasterClient);
    }

    private void OnCreateChest() {
        ChestOnMapData data = ChestOnMapStorageData.Get.GetObjectByKey(_chestOnMapId);
        // An unknown id leaves _isAlive false, so ApplyDamage ignores the chest.
        if (data == null) {
            return;
        }
        _bonusId = data.bonusId;
        _isAlive = true;
    }

    private void OnDeath() {
        int i = 0;
        roseOfWind.Shuffle();
        // The keys of the granted artikuls are used as bonus-on-map data ids for the spawned
        // pickups.
        BonusResult result = BonusController.Get.ProcessBonus(_bonusId).Apply();
        foreach (var item in result.artikuls.Keys) {         
            Vector3 newPos = roseOfWind[i % 9];
            // Example: i = 10 takes offset 1 and rises 0.1; i = 19 takes offset 1 and rises 0.2.
            newPos.y += (int)(i / 9f) * 0.1f;
            newPos += this.transform.position;
            BonusConfigurator conf = MonoSingleton<BonusMapController>.Get.SpawnBonusOnMap(item, newPos);
            conf.SyncCreateBonus(item);
            // Each pickup is launched outward along its offset, at 50 times the offset's length.
            conf.gameObject.GetComponent<Rigidbody>().velocity = roseOfWind[i % 9] * 50;
            i++;
        }
        PhotonNetwork.Destroy(gameObject);
    }

    #region PhotonRegion
    private void OnPhotonPlayerConnected(PhotonPlayer connected) {
        if (PhotonNetwork.isMasterClient) {
            photonView.RPC("SyncCreateChestRPC", connected, _chestOnMapId, _timeActivate);
        }
    }
    [PunRPC]
    private void SyncCreateChestRPC(int chestOnMapId, double timeActivate) {
        _timeActivate = timeActivate;
        _chestOnMapId = chestOnMapId;
        // A frame may have revealed the chest before its time arrived here, so it hides until then.
        Activate(_timeActivate <= Utility.Time);
        OnCreateChest();
    }

    [PunRPC]
    private void ImDeathRPC() {
        // Several clients may report a hit before the destroy lands; this flag lets only the first
        // report open the chest.
        if (_isDestroyed) {
            return;
        }
        _isDestroyed = true;
        OnDeath();
    }
    #endregion
}
