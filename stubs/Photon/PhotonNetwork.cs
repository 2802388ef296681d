// Stand-in for Photon PUN PhotonNetwork: an offline room in which this client is the master.
using UnityEngine;

public static class PhotonNetwork
{
    public static bool isMasterClient
    {
        get { return true; }
    }

    /// <summary>Instantiates the Resources prefab and gives it a PhotonView when it has none.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork: no prefab in Resources at " + prefabName);
            return null;
        }
        GameObject go = Object.Instantiate(prefab, position, rotation);
        if (go.GetComponent<PhotonView>() == null)
        {
            go.AddComponent<PhotonView>();
        }
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        Object.Destroy(targetGo);
    }
}
