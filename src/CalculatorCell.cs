using UnityEngine;

public class CalculatorCell : MonoBehaviour
{
  public UILabel nameMon;
  public UILabel element;
  public UILabel HP;
  public UILabel damage;
  public UIInput level;
  [HideInInspector]
  public PixelMonData pixelmonData;

  /// <summary>
  /// Each cell starts blank with its level input set to "1".
  /// </summary>
  private void Start()
  {
    this.nameMon.text = this.element.text = this.HP.text = this.damage.text = string.Empty;
    this.level.value = "1";
  }

  /// <summary>
  /// Picks the game's next creature for the cell (owned or not; the choose window would leave out
  /// the deck's); its stats show at the level typed in the cell.
  /// </summary>
  public void OnCellClick()
  {
    var mons = engine.data.PixelMonStorageData.Get.GetValues();
    PixelMonData data = mons[(mons.IndexOf(this.pixelmonData) + 1) % mons.Count];
    this.pixelmonData = data;
    int levelNum;
    int.TryParse(this.level.value, out levelNum);
    PixelmonLevelData lvl = UserPixelmonController.Get.GetPixelmonLevelByLevel(data.id, levelNum);
    this.nameMon.text = LocalizationManager.GetTranslate(data.title);
    this.element.text = ArtikulController.Get.GetPixelmonElementTypeByID(data.id).ToString();
    this.HP.text = lvl.hp.ToString();
    this.damage.text = lvl.damage.ToString();
  }

}
