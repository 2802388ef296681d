using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The AR scene prefab: camera, background, photo, camera capture, aim circle and the objects
/// the catch and mining screens use.
/// </summary>
public class PokemonCatchField : MonoBehaviour
{
    public GameObject pike;
    public GameObject pokeball;
    public Canvas circleCanvas;
    public GameObject bkg;
    public RawImage photo;
    public GameObject cameraCaptureUI;
    public Camera myCamera;
    public GameObject pokemonContainer;
    /// <summary>
    /// Template of the effect played where a gold bar breaks.
    /// </summary>
    public GameObject goldBarDestroyAnim;
}
