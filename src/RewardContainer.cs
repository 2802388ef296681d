/*
 * Fills a reward slot with an icon loaded from the icon folder and a "+count" label, for money, an
 * artikul or cups.
 */
using System.IO;
using UnityEngine;

public class RewardContainer : MonoBehaviour
{
  public UITexture Icon;
  public UILabel Count;

  public void SetMoney(MoneyType moneyType, int count)
  {
    // PREMIUM money uses the essential icon, and every other money type uses the coins icon.
    string name = Path.Combine(ImageDefinitions.PathToIcons, moneyType == MoneyType.PREMIUM ? "icon_essential" : "icon coins");
    this.SetTexture(name, count);
  }

  public void SetArtikul(ArtikulData data, int count)
  {
    // The artikul's image path is trimmed before it is joined to the icon folder.
    this.SetTexture(Path.Combine(ImageDefinitions.PathToIcons, data.imagePath.Trim()), count);
  }

  public void SetCupes(int count)
  {
    this.SetTexture(Path.Combine(ImageDefinitions.PathToIcons, "icon_cup"), count);
  }

  private void SetTexture(string name, int count)
  {
    this.Icon.mainTexture = Resources.Load(name) as Texture;
    this.Count.text = string.Format("+{0}", count.ToString());
  }
}
