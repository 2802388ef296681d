/*
 * Holds the nickname text asset and the line cache that is filled from it.
 */
using UnityEngine;

public class PlayerFakeNickData : MonoBehaviour
{
	[SerializeField]
	public TextAsset NicksResource;

	public string[] NicKNamesCache;
}
