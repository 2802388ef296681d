/*
 * Shows the result of a catch: the caught creature's name, icon, stats at its current level,
 * element, coloured rarity and the essential reward. On devices that are not flagged as low-end,
 * the flat icon is replaced by a 3D model built from the creature's map prefab. That model is
 * shown or hidden as the internet connection comes and goes, and while the essential info message
 * is open. Only one window is tracked at a time, through a static instance that OnShow sets and
 * OnHide clears. On hide, the player may get a notice that the creature can be trained.
 */
using DG.Tweening;
using engine.helpers;
using engine.unity;
using System;
using System.IO;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.CatchResultWindow)]
public class CatchResultWindow : BaseGameWindow
{
  public UILabel PokemonName;
  public UITexture PokemonIcon;
  public UILabel Health;
  public UILabel Damage;
  public UITexture Element;
  public UILabel rarity;
  public UILabel essentialCount;
  public UILabel Title1;
  public UILabel Title2;
  public UIWidget OkBtn;
  /// <summary>
  /// OnShow replaces this only when ShowParams is non-null, and OnHide reads its PokemonId to
  /// decide on the training notice.
  /// </summary>
  private CatchResultWindowParameters prms;
  /// <summary>
  /// Holder of the 3D model; it stays null when no model was built, and every method that touches
  /// it checks for null first.
  /// </summary>
  private GameObject mon3d;

  private static CatchResultWindow _instance = null;

  public static CatchResultWindow Get
  {
    get
    {
      return CatchResultWindow._instance;
    }
  }

  public static bool IsShowWindow
  {
    get
    {
      if (CatchResultWindow._instance != null)
        return CatchResultWindow._instance.IsShow;
      else
        return false;
    }
  }

  /// <summary>
  /// Does nothing while an instance is registered; _instance is set in OnShow, not here, once the
  /// window has actually shown.
  /// </summary>
  public static void Show(CatchResultWindowParameters prms = null)
  {
    if (CatchResultWindow._instance != null)
      return;
    CatchResultWindow baseWindow = BaseWindow.Load("CatchResultWindow") as CatchResultWindow;
    baseWindow.Params.needFader = true;
    baseWindow.Params.allowTouchOutside = false;
    baseWindow.Params.queueType = WindowQueue.Type.New;
    baseWindow.InternalShow(prms);
  }

  public static void HideWindow()
  {
    if (!CatchResultWindow.IsShowWindow)
      return;
    CatchResultWindow._instance.Hide();
  }

  public override void OnShow()
  {
    base.OnShow();
    CatchResultWindow._instance = this;
    if (this.ShowParams != null)
      this.prms = this.ShowParams as CatchResultWindowParameters;
    // With no params or a PokemonId of 0, no data is filled in and no model is built, but the
    // sound and the connection subscriptions below still run.
    if (this.prms != null && this.prms.PokemonId != 0)
    {
      this.essentialCount.text = string.Format("+{0}", this.prms.essentialCount);
      // PokemonId is an artikul id; the creature data found from it gives the creature id used for
      // the level, element and Y/Z offset lookups.
      PixelMonData pixelMonDataByArtikulId = ArtikulController.Get.GetPixelMonDataByArtikulId(this.prms.PokemonId);
      this.PokemonName.text = LocalizationManager.GetTranslate(pixelMonDataByArtikulId.title);
      this.PokemonIcon.mainTexture = Resources.Load(pixelMonDataByArtikulId.iconName) as Texture;
      PixelmonLevelData monLevel = UserPixelmonController.Get.GetCurrentLevelPixelmon(pixelMonDataByArtikulId.id);
      this.Health.text = monLevel.hp.ToString();
      this.Damage.text = monLevel.damage.ToString();
      // The texture path is PathToElements joined with the element type's ToString name.
      this.Element.mainTexture = Resources.Load(Path.Combine(ImageDefinitions.PathToElements, ArtikulController.Get.GetPixelmonElementTypeByID(pixelMonDataByArtikulId.id).ToString())) as Texture;
      // string.Format writes the enum name, so a Rare creature looks up the key rarity_type_Rare.
      this.rarity.text = LocalizationManager.GetTranslate(string.Format("rarity_type_{0}", pixelMonDataByArtikulId.rarityType));
      // Rarity values not named in the switch keep the Common colour.
      Color color = DeckItem.RarityCommon;
      switch (pixelMonDataByArtikulId.rarityType)
      {
        case RarityType.Common:
          color = DeckItem.RarityCommon;
          break;
        case RarityType.Rare:
          color = DeckItem.RarityRare;
          break;
        case RarityType.Epic:
          color = DeckItem.RarityEpic;
          break;
      }
      this.rarity.color = color;
      if (!engine.system.ISystemInfo.Get.IsLowDevice)
      {
        GameObject original = Resources.Load<GameObject>("Prefabs/PokemonCatcherField/PokemonResult");
        // The holder is placed at a height of 10000, far from the rest of the scene, and the model
        // is parented under it.
        GameObject holder = UnityEngine.Object.Instantiate<GameObject>(original, new Vector3(0.0f, 10000f, 0.0f), Quaternion.identity);
        string sourcePath = Path.Combine(PrefabDefinitions.PathToPixelMons, pixelMonDataByArtikulId.prefabName);
        GameObject model = UnityEngine.Object.Instantiate(Resources.Load(sourcePath) as GameObject, Vector3.zero, new Quaternion());
        model.transform.SetParent(holder.transform);
        float yPosition = this.GetPokemonYPosition(pixelMonDataByArtikulId.id);
        float zPosition = this.GetPokemonZPosition(pixelMonDataByArtikulId.id);
        // The Y and Z offsets come from per-id tables, with defaults of -1.5 and 7; the model is
        // turned 180 degrees about Y.
        model.transform.localPosition = new Vector3(0.0f, yPosition, zPosition);
        model.transform.localEulerAngles = new Vector3(0.0f, 180f, 0.0f);
        // NGUITools.SetLayer sets the layer on the model and all its children.
        NGUITools.SetLayer(model, LayerMask.NameToLayer("PokemonCatchPokeball"));
        this.mon3d = holder;
        this.PokemonIcon.gameObject.SetActive(false);
        // The map behaviour is stripped so the model is only a picture. Each component is disabled
        // before Destroy, because Destroy only takes effect at the end of the frame.
        MapGamePoint mapGamePoint = model.GetComponent<MapGamePoint>();
        Utility.SetShaderRecursive(mapGamePoint.meshContainer.transform, Shader.Find("Unlit/Texture"));
        mapGamePoint.unknowContainer.SetActive(false);
        mapGamePoint.enabled = false;
        UnityEngine.Object.Destroy(mapGamePoint);
        MapUnitsRegistrator unitsRegistrator = model.GetComponent<MapUnitsRegistrator>();
        unitsRegistrator.enabled = false;
        UnityEngine.Object.Destroy(unitsRegistrator);
        UnityEngine.Object.Destroy(model.GetComponent<SphereCollider>());
      }
      // Wide screens get fixed anchor offsets and larger font sizes for the titles, name, rarity
      // and OK button.
      if (ScreenController.Get.IsWideScreen)
      {
        this.Title1.topAnchor.Set(1f, -13f);
        this.Title1.bottomAnchor.Set(1f, -163f);
        this.Title1.fontSize = 120;
        this.Title2.topAnchor.Set(1f, -146f);
        this.Title2.bottomAnchor.Set(1f, -226f);
        this.Title2.fontSize = 60;
        this.PokemonName.topAnchor.Set(1f, -209f);
        this.PokemonName.bottomAnchor.Set(1f, -349f);
        this.PokemonName.fontSize = 100;
        this.rarity.topAnchor.Set(0.0f, 22f);
        this.rarity.bottomAnchor.Set(0.0f, -74f);
        this.rarity.fontSize = 70;
        this.OkBtn.topAnchor.Set(0.0f, 187f);
        this.OkBtn.bottomAnchor.Set(0.0f, 39f);
      }
    }
    SoundsController.Play(AudioEvent.POKEMON_RESULT_WINDOW);
    CheckInternetConnectionController.Subscribe<CheckInternetConnectionController.EventType>(CheckInternetConnectionController.EventType.INTERNET_APPEARED, new Action(this.OnInternetAppeared));
    CheckInternetConnectionController.Subscribe<CheckInternetConnectionController.EventType>(CheckInternetConnectionController.EventType.INTERNET_LOST, new Action(this.OnInternetLost));
  }

  public override void OnHide()
  {
    // The id is read before anything is torn down, because the notice check further down depends
    // on it.
    int pokemonId = this.prms != null ? this.prms.PokemonId : 0;
    // New delegates for the same instance methods compare equal to the ones added in OnShow.
    CheckInternetConnectionController.Unsubscribe<CheckInternetConnectionController.EventType>(CheckInternetConnectionController.EventType.INTERNET_APPEARED, new Action(this.OnInternetAppeared));
    CheckInternetConnectionController.Unsubscribe<CheckInternetConnectionController.EventType>(CheckInternetConnectionController.EventType.INTERNET_LOST, new Action(this.OnInternetLost));
    // Clearing the instance lets Show open a new window again.
    CatchResultWindow._instance = null;
    base.OnHide();
    if (this.mon3d != null)
    {
      UnityEngine.Object.Destroy(this.mon3d);
      this.mon3d = null;
    }
    if (pokemonId == 0)
      return;
    // Without the tutorial, a first catch (pokemonsCaught == 1) ends here.
    if (!TutorialController.Get.UseTutorial && UserController.Get.CurrentUser.stats.pokemonsCaught == 1)
        return;
    // A first catch never gets the notice. Otherwise it is pushed once the owned card count
    // reaches the current level's monCount, for example 5 cards against a monCount of 5.
    if (UserController.Get.CurrentUser.stats.pokemonsCaught != 1)
        {
          PixelmonLevelData currentLevelPixelmon = UserPixelmonController.Get.GetCurrentLevelPixelmon(ArtikulController.Get.GetPixelMonDataByArtikulId(pokemonId).id);
          if (UserArtikulController.Get.GetUserArtikulCount(pokemonId) >= currentLevelPixelmon.monCount)
            NotifyController.Get.Push(new NotifyData() { type = NotifyType.COMMON, text = LocalizationManager.GetTranslate("ui.notify.pixelmon_can_training") });
        }
  }

  /// <summary>
  /// The model is shown again when the connection returns, and hidden when it is lost.
  /// </summary>
  private void OnInternetAppeared()
  {
    if (this.mon3d != null)
      this.mon3d.SetActive(true);
  }

  private void OnInternetLost()
  {
    if (this.mon3d != null)
      this.mon3d.SetActive(false);
  }

  public void OnCompleteClick()
  {
    this.Hide();
    MapScreen.Get.Show();
  }

  /// <summary>
  /// The model is hidden while the message is open; OnMessageOkClick, the message's OK callback,
  /// shows it again.
  /// </summary>
  public void OnEssentialClick()
  {
    MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("window.info.essential.text"), LocalizationManager.GetTranslate("window.info.essential.title"), string.Empty, new Action(this.OnMessageOkClick), "OK", null, "CANCEL", MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE, KeyCode.None, WindowController.GameEvent.UNUSED, -1));
    if (this.mon3d == null)
      return;
    this.mon3d.SetActive(false);
  }

  public void OnMessageOkClick()
  {
    if (this.mon3d == null)
      return;
    this.mon3d.SetActive(true);
  }

  /// <summary>
  /// Vertical offset of the model by creature id, -1.5 for any id that is not listed.
  /// </summary>
  private float GetPokemonYPosition(int pokId)
  {
    if (pokId == 3)
      return -1f;
    if (pokId == 5)
      return -1f;
    if (pokId == 6)
      return -1f;
    if (pokId == 7)
      return -1f;
    if (pokId == 8)
      return -1f;
    if (pokId == 9)
      return -0.8f;
    if (pokId == 10)
      return -1f;
    if (pokId == 11)
      return -1f;
    if (pokId == 12)
      return -2.5f;
    if (pokId == 17)
      return -2f;
    if (pokId == 66)
      return -2f;
    if (pokId == 69)
      return -1.7f;
    if (pokId == 70)
      return -1.7f;
    if (pokId == 77)
      return -0.5f;
    if (pokId == 78)
      return -0.5f;
    if (pokId == 79)
      return -0.5f;
    return -1.5f;
  }

  /// <summary>
  /// Depth offset of the model: 8 for ids 69 and 70, 7 for every other id.
  /// </summary>
  private float GetPokemonZPosition(int pokId)
  {
    if (pokId == 69)
      return 8f;
    return pokId != 70 ? 7f : 8f;
  }


}
