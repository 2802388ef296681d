/*
 * Spins the assigned character model about its vertical axis on horizontal drags.
 */
using UnityEngine;

public class ProfilePersRotator : MonoBehaviour  
{
    public Transform pers;

    private void OnDrag(Vector2 delta)
    {
        var persRotation = pers.eulerAngles;
        persRotation.y -= delta.x * 0.5f;
        pers.localRotation = Quaternion.Euler(persRotation);
    }
}
