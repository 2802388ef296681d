/*
 * With custom cube content on, swaps the icon for the custom win or lose image chosen by type.
 */
using UnityEngine;

public class FightResultIcon : MonoBehaviour
{
  public FightResultIcon.FightResultType type;
  public UITexture icon;

  private void Awake()
  {
    if (!CustomContentController.Get.useCustomCube)
      return;
    icon.mainTexture = Resources.Load<Texture>(string.Format("{0}/{1}_custom", ImageDefinitions.PathToImages, type == FightResultIcon.FightResultType.WIN ? "boy_win" : "boy_lose"));
  }

  public enum FightResultType
  {
    WIN,
    LOSE,
  }

}
