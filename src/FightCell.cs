/*
 * One creature card in the fight window. It shows the fight data it holds, opens the info window
 * on click, and opens the choose window to swap the creature. After a long press it takes part in
 * drag-to-reorder through DragDropMonHandler. The card's PixelmonFightData is the same object
 * FightWindow keeps in its team list, so changes here are seen by the fight.
 */
using System.IO;
using UnityEngine;

public class FightCell : MonoBehaviour
{
  public UILabel pixelMonName;
  public UILabel hp;
  public UILabel damage;
  public UITexture icon;
  public UITexture element;
  public UISprite rarityCube;
  public UILabel level;
  public UILabel combatPower;
  private PixelmonFightData _pixelmonData;
  [HideInInspector]
  public Animator anim;
  /// <summary>
  /// The position a drag returns the card to; DragDropMonHandler updates it after a swap.
  /// </summary>
  [HideInInspector]
  public Vector3 startPos;
  private bool _isDragAvailable;

  public PixelmonFightData PixelMonData
  {
    get
    {
      return this._pixelmonData;
    }
  }

  private void Awake()
  {
    this.anim = this.GetComponent<Animator>();
    // Cards start with drag mode off and remember their prefab position as the start.
    this.PlayDragDropAnimation(false);
    this.SetStartPos(this.transform.localPosition);
  }

  public void SetData(PixelmonFightData pmFd)
  {
    this._pixelmonData = pmFd;
    this.InitItem(this._pixelmonData.pixelMon);
  }

  public void ChoosePixelMon()
  {
    if (FightWindow.Get != null && FightWindow.Get.fightAnim.isPlaying)
      return;
    // The current team is passed as the exception list so that none of its creatures can be
    // picked; the card's own data supplies the combat power to compare against.
    ChoosePixelmonWindow.Show(new ChoosePixelmonWindowParams(FightWindow.Get.listTeam1, new System.Action<PixelMonData>(this.SetFightData), this._pixelmonData));
  }

  public void PixelMonInfo()
  {
    if (FightWindow.Get != null && FightWindow.Get.fightAnim.isPlaying)
      return;
    PokemonInfoWindow.Show(new PokemonInfoWindowParams() { id = this._pixelmonData.pixelMon.id, canUpgrade = false, levelData = this._pixelmonData.level });
  }

  /// <summary>
  /// The replacement is applied to the same fight data object. HP is reset to the new creature's
  /// full level hp, while GetTeamsQueue uses the saved HP.
  /// </summary>
  private void SetFightData(PixelMonData newPixelMon)
  {
    if (this._pixelmonData != null)
    {
      // The deck is saved with the new creature in the old one's slot before the data object
      // changes.
      FightWindow.Get.ReplacePixelmon(this._pixelmonData.pixelMon, newPixelMon);
      this._pixelmonData.pixelMon = newPixelMon;
      PixelmonLevelData currentLevelPixelmon = UserPixelmonController.Get.GetCurrentLevelPixelmon(this._pixelmonData.pixelMon.id);
      this._pixelmonData.HP = currentLevelPixelmon.hp;
      this._pixelmonData.damage = currentLevelPixelmon.damage;
      this._pixelmonData.level = currentLevelPixelmon;
    }
    this.InitItem(this._pixelmonData.pixelMon);
  }

  /// <summary>
  /// HP, damage, level and combat power are read from _pixelmonData, so it has to be set before
  /// this runs.
  /// </summary>
  private void InitItem(PixelMonData monData)
  {
    this.pixelMonName.text = LocalizationManager.GetTranslate(monData.title);
    this.icon.mainTexture = Resources.Load(monData.iconName) as Texture;
    this.hp.text = this._pixelmonData.HP.ToString();
    this.damage.text = this._pixelmonData.damage.ToString();
    this.element.mainTexture = Resources.Load(Path.Combine(ImageDefinitions.PathToElements, ArtikulController.Get.GetPixelmonElementTypeByID(monData.id).ToString())) as Texture;
    // Other rarity values keep whatever sprite the cube already shows.
    switch (monData.rarityType)
    {
      case RarityType.Common:
        this.rarityCube.spriteName = "LVLcube_common";
        break;
      case RarityType.Rare:
        this.rarityCube.spriteName = "LVLcube_rare";
        break;
      case RarityType.Epic:
        this.rarityCube.spriteName = "LVLcube_epic";
        break;
    }
    this.level.text = this._pixelmonData.level.level.ToString();
    this.combatPower.text = this._pixelmonData.level.combatPower.ToString();
  }

  /// <summary>
  /// In drag mode a click does not open the info window.
  /// </summary>
  private void OnClick()
  {
    if (this._isDragAvailable)
      return;
    this.PixelMonInfo();
  }

  /// <summary>
  /// Turns drag mode on for the team's cards, and the card still held starts to drag.
  /// </summary>
  private void OnLongPress()
  {
    FightWindow.Get.PlayDragDropAnimateCells(true);
    this.OnPress(true);
  }

  /// <summary>
  /// In drag mode a press drags the card from its start position, and the release drops it.
  /// </summary>
  private void OnPress(bool isDown)
  {
    if (!this._isDragAvailable)
      return;
    if (isDown)
      DragDropMonHandler.Get.Drag(this.gameObject, this.startPos);
    else
      DragDropMonHandler.Get.Drop();
  }

  /// <summary>
  /// A cell without an Animator returns before _isDragAvailable is set, so it can never enter drag
  /// mode.
  /// </summary>
  public void PlayDragDropAnimation(bool isPlay)
  {
    if (this.anim == null)
      return;
    this.anim.enabled = isPlay;
    this._isDragAvailable = isPlay;
    if (isPlay)
      this.anim.Play("DrozhAnim");
    else
      this.anim.Stop();
  }

  public void SetStartPos(Vector3 pos)
  {
    this.startPos = pos;
  }

}
