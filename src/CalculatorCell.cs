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

  public void OnCellClick()
  {
  }

}
