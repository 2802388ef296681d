/*
 * Turns the assigned model about its vertical axis on horizontal drags.
 */
using UnityEngine;

public class PokemonInfoRotator : MonoBehaviour 
{
    public Transform mon;

    private void OnDrag(Vector2 delta)
    {
        if (mon == null)
            return;

        var monRotation = mon.eulerAngles;
        monRotation.y -= delta.x * 0.5f;
        mon.localRotation = Quaternion.Euler(monRotation);
    }
}
