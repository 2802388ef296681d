/*
 * Networked pickup object. The creator broadcasts the pickup's bonus id; every client then looks
 * up the item, enables physics after a short delay and schedules expiry. A local player touching
 * the pickup gains one item, which is put in a slot. Both pickup and expiry ask the master client
 * to destroy the object.
 */
using System.Collections.Generic; //Для List<>.
using engine.unity;
using engine.helpers;
using UnityEngine.UI;
using UnityEngine;

public class BonusConfigurator : Photon.MonoBehaviour {
    private int _artikulID;
    private int _bonusOnMapId;
    public BoxCollider box;

    private void OnTriggerEnter(Collider collision) {

        var player = collision.gameObject.GetComponent<PlayerComponents>();
        if (player != null && player.MapUnitsRegistrator.IsPlayer && player.playerPhoton.photonView.isMine) {
            // ImDeath zeroes _artikulID, so further triggers before the destroy arrives grant
            // nothing.
            if (_artikulID > 0) {
                UserArtikulController.Get.AddUserArtikulByArtikulId(_artikulID, 1);
                UserController.Get.ActivateArticulInSlot(_artikulID);
                ImDeath();
            }
        }
    }

    private void SetGravity() {
        gameObject.GetComponent<Rigidbody>().useGravity = true;
        box.enabled = true;
        // Invoke names methods by string, so renaming them breaks the delays. Velocity is cleared
        // 0.3 s after gravity starts.
        Invoke("StopVelocity", 0.3f);
    }

    private void StopVelocity() {
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    public void SyncCreateBonus(int bonusOnMapId) {
        photonView.RPC("SyncCreateBonusRPC", PhotonTargets.All, bonusOnMapId);
    }

    public void ImDeath() {
        _artikulID = 0;
        photonView.RPC("ImDeathRPC", PhotonTargets.MasterClient);
    }

    private void OnCreateBonus() {
        BonusOnMapData bonusOnMapData = ArtikulController.Get.getBonusOnMapData(_bonusOnMapId);
        if (bonusOnMapData == null) {
            return;
        }
        _artikulID = bonusOnMapData.artikulId;
        Invoke("SetGravity", 0.3f);
        Invoke("RemoveBonus", (float)bonusOnMapData.lifeTime);
    }

    private void RemoveBonus() {
        ImDeath();
    }

    private void OnDeath() {
        PhotonNetwork.Destroy(gameObject);
    }

    #region PhotonRegion
    private void OnPhotonPlayerConnected(PhotonPlayer connected) {
        if (PhotonNetwork.isMasterClient) {
            // A player who joins later gets the current id straight from the master.
            photonView.RPC("SyncCreateBonusRPC", connected, _bonusOnMapId);
        }
    }

    [PunRPC]
    private void SyncCreateBonusRPC(int bonusOnMapId) {
        _bonusOnMapId = bonusOnMapId;
        OnCreateBonus();
    }
 
    [PunRPC]
    private void ImDeathRPC() {
        OnDeath();
    }
    #endregion
}
