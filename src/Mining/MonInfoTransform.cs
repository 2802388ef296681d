using UnityEngine;

/// <summary>
/// Placement of a creature model in the info window, set per model prefab.
/// </summary>
public class MonInfoTransform : MonoBehaviour
{
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale = Vector3.one;

    /// <summary>
    /// Puts the model under the window's container, on its UI layer.
    /// </summary>
    public void Setup(Transform parent)
    {
        transform.SetParent(parent);
        NGUITools.SetLayer(gameObject, parent.gameObject.layer);
    }

    /// <summary>
    /// The prefab placement, raised by yOffset and scaled by scaleFactor.
    /// </summary>
    public void Apply(float yOffset, float scaleFactor)
    {
        transform.localPosition = position + new Vector3(0f, yOffset, 0f);
        transform.localEulerAngles = rotation;
        transform.localScale = scale * scaleFactor;
    }
}
