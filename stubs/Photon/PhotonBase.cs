// Stand-in for Photon PUN (Photon.MonoBehaviour, PhotonTargets, PhotonPlayer, PunRPC): one offline room.
using System;

namespace Photon
{
    /// <summary>A MonoBehaviour that reaches the PhotonView on its object.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    MasterClient
}

/// <summary>A player in the room; offline, only this client.</summary>
public class PhotonPlayer
{
}
