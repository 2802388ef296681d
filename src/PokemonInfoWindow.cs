/*
 * Shows a pokemon's card: level, rarity, stats and, when training is allowed, the cost and gain of
 * the next level. Show opens one window at a time; OnShow records the instance, subscribes
 * UpdateEssential to money changes, stores the base icon width and runs Init. Init resolves the
 * pokemon and its current and next level data and fills the labels. Through InitMon it shows
 * either a flat icon on low-end devices or a rotatable 3D model, hiding the fight window and deck.
 * OnTrainingClick checks resources, then opens a shortage window or upgrades and reruns Init.
 * OnHide undoes subscriptions, reactivates hidden windows and raises OnHideEvent.
 */
using System;
using System.IO;
using System.Linq;
using engine.data;
using engine.helpers;
using engine.system;
using engine.unity;
using UnityEngine;

public class PokemonInfoWindowParams : WindowShowParameters
{
    /// <summary>
    /// Key used to look the pokemon up in PixelMonStorageData.
    /// </summary>
    public int id {get; set;}
    /// <summary>
    /// When false, the upgrade block, essential display and card count stay hidden.
    /// </summary>
    public bool canUpgrade { get; set; }
    /// <summary>
    /// When set, its level, hp, damage, ability damage and combat power replace the user's own
    /// values on the card; the +gain labels still come from the user's current and next levels.
    /// </summary>
    public PixelmonLevelData levelData;
}

[GameWindowParams(BaseGameWindowType.POKEMON_INFO_WINDOW)]
public class PokemonInfoWindow : BaseGameWindow 
{
    #region events

    /// <summary>
    /// Starts with an empty handler, so OnHide can invoke it without a null check.
    /// </summary>
    public static event Action OnHideEvent = () => { };

	#endregion

    #region window properties

    public UILabel title;
    public UILabel count;
    public UILabel rarityLvl;
    public UILabel rarityTitle;
    public UISprite rarityIcon;
    public UITexture icon;

    public UILabel health;
    public UILabel healthAdd;
    public UILabel damage;
    public UILabel damageAdd;
    public UILabel ability;
    public UILabel abilityAdd;
    public UITexture element;
    public GameObject upgContainer;

    public UISprite essentialPlus;
    public UIWidget essentialContainer;
    public UILabel userEssential;
    public UILabel needEssential;
    public UIButton upgBtn;
    public UISprite trainingIcon;

    public UITexture abilityIcon;
    public UILabel combatPowerValue;
    public UILabel combatPowerAddValue;

    public PokemonInfoRotator monRotator;
    public GameObject monModel;

    #endregion

    #region private properties

    private PixelMonData _monData;
    /// <summary>
    /// The level the user owns now; it also supplies the cost of the next training in monCount and
    /// essentialCount.
    /// </summary>
    private PixelmonLevelData _pxmLevelCurrent;
    /// <summary>
    /// The level above the current one; null at the top level, which hides the upgrade block and
    /// skips the gain labels.
    /// </summary>
    private PixelmonLevelData _pxmLevelNext;
    private PokemonInfoWindowParams _prms;
    /// <summary>
    /// Captured before InitMon scales the icon, so rerunning Init after training scales from the
    /// original width instead of compounding.
    /// </summary>
    private int _baseIconWidth;

	#endregion

	#region singleton

    private static PokemonInfoWindow _instance = null;

    public static PokemonInfoWindow Get
    {
        get{return _instance;}
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    #endregion

    #region show/hide

    public static void Show(PokemonInfoWindowParams param)
    {
        if (_instance != null)
        {
            return;
        }

        PokemonInfoWindow window = Load("PokemonInfoWindow") as PokemonInfoWindow;
        window.Params.needFader = false;
        window.Params.allowTouchOutside = false;
        window.Params.queueType = WindowQueue.Type.New;
        window.InternalShow(param);
    }

    public static void HideWindow()
    {
        if (!IsShowWindow)
        {
            return;
        }

        _instance.Hide();
    }

	#endregion

	#region override methods

    public override void OnShow()
    {
        // The instance and the essential subscription are in place before Init, and base.OnShow
        // runs only after the card is filled.
        _instance = this;
        UserController.Subscribe(UserController.EventType.USER_MONEY_CHANGED, UpdateEssential);
        _baseIconWidth = icon.width;

        Init();
        
        base.OnShow();
    }

    public override void OnHide()
    {
        // Both connection handlers are removed here whether or not InitMon added them.
        CheckInternetConnectionController.Unsubscribe(CheckInternetConnectionController.EventType.INTERNET_APPEARED, OnInternetAppeared);
        CheckInternetConnectionController.Unsubscribe(CheckInternetConnectionController.EventType.INTERNET_LOST, OnInternetLost);

        UserController.Unsubscribe(UserController.EventType.USER_MONEY_CHANGED, UpdateEssential);
        _instance = null;
        // Restores the windows that InitMon deactivated when it spawned the model.
        if (FightWindow.IsShowWindow)
        {
            FightWindow.Get.gameObject.SetActive(true);
        }
        if (UIDeck.IsShowWindow)
        {
            UIDeck.Get.gameObject.SetActive(true);
        }

        // Raised after the instance is cleared, so handlers see IsShowWindow as false.
        OnHideEvent();

        base.OnHide();
    }

    #endregion

    #region private methods

    private void Init()
    {
        _prms = ShowParams as PokemonInfoWindowParams;

        _monData = PixelMonStorageData.Get.GetObjectByKey(((PokemonInfoWindowParams)ShowParams).id);
        _pxmLevelCurrent = UserPixelmonController.Get.GetCurrentLevelPixelmon(_monData.id);
        TutorialController.Get.CheckForFirstPixelmonTrain(_monData);
        // Asks for the level one above the current one; a null result marks the top level.
        _pxmLevelNext = UserPixelmonController.Get.GetPixelmonLevelByLevel(_monData.id, _pxmLevelCurrent.level + 1);

        int artCnt = UserArtikulController.Get.GetUserArtikulCount(_monData.id);
        bool isUpgradePossible = _pxmLevelNext != null && _prms.canUpgrade;
        // Card-affordable means the owned count reaches monCount; essentials are not checked here.
        // Example: 3 owned with monCount 5 gives false, so the training icon and gain labels hide
        // while the upgrade block still shows.
        bool isUpgradable = isUpgradePossible && (!(artCnt < _pxmLevelCurrent.monCount));

        // UpdateEssential reads _prms, _monData and _pxmLevelCurrent, so it must run after they
        // are set above.
        UpdateEssential(null);

        title.text = LocalizationManager.GetTranslate(_monData.title);
        rarityLvl.text = _prms.levelData != null ? _prms.levelData.level.ToString(): _pxmLevelCurrent.level.ToString();
        rarityTitle.text =  LocalizationManager.GetTranslate(string.Format("rarity_type_{0}", _monData.rarityType));

        // Common is the fallback colour; a rarity outside the three cases keeps it and leaves the
        // icon sprite unchanged.
        Color rarityClr = DeckItem.RarityCommon;
		switch(_monData.rarityType)
		{
		    case RarityType.RARITY_TYPE_COMMON:
			rarityClr = DeckItem.RarityCommon;
			rarityIcon.spriteName = "LVLcube_common";
			break;
		
		    case RarityType.RARITY_TYPE_RARE:
			rarityClr = DeckItem.RarityRare;
			rarityIcon.spriteName = "LVLcube_rare";
			break;
		
		    case RarityType.RARITY_TYPE_EPIC:
			rarityClr = DeckItem.RarityEpic;
			rarityIcon.spriteName = "LVLcube_epic";
			break;
		}
		rarityTitle.color = rarityClr;

        InitMon();

        // A negative HP is clamped to 0 before display.
        int savedHp = Mathf.Max(_prms.levelData != null ? _prms.levelData.hp : UserPixelmonController.Get.GetSavedPixelmonHP(_monData.id), 0);

        health.text = savedHp.ToString();

        damage.text = _prms.levelData != null ? _prms.levelData.damage.ToString() : _pxmLevelCurrent.damage.ToString();

        string elementName = ArtikulController.Get.GetPixelmonElementTypeByID(_monData.id).ToString();

        // Both textures are loaded by element name from the elements folder; the ability icon adds
        // the icon_ability_ prefix.
        abilityIcon.mainTexture = Resources.Load(Path.Combine(ImageDefinitions.PathToElements, "icon_ability_" + elementName)) as Texture;
        element.mainTexture = Resources.Load(Path.Combine(ImageDefinitions.PathToElements,elementName)) as Texture;
        
        ability.text = _prms.levelData != null? _prms.levelData.abilityDamage.ToString() : _pxmLevelCurrent.abilityDamage.ToString();

        combatPowerValue.text = _prms.levelData != null ? _prms.levelData.combatPower.ToString() : _pxmLevelCurrent.combatPower.ToString();

        upgContainer.gameObject.SetActive( isUpgradePossible );
        trainingIcon.gameObject.SetActive(isUpgradable);
        healthAdd.gameObject.SetActive(isUpgradable);
        damageAdd.gameObject.SetActive(isUpgradable);
        abilityAdd.gameObject.SetActive(isUpgradable);
        
        combatPowerAddValue.gameObject.SetActive(isUpgradable);

        // At the top level, the gain labels were already hidden above, so their text is left as it
        // is.
        if (_pxmLevelNext == null)
            return;

        // Each gain is the next-level value minus the current one; for example, hp 120 now and 150
        // next shows +30.
        healthAdd.text = string.Format("+{0}", _pxmLevelNext.hp - _pxmLevelCurrent.hp);

        damageAdd.text = string.Format("+{0}", _pxmLevelNext.damage - _pxmLevelCurrent.damage);

        abilityAdd.text = string.Format("+{0}", _pxmLevelNext.abilityDamage - _pxmLevelCurrent.abilityDamage);

        combatPowerAddValue.text = string.Format("+{0}", _pxmLevelNext.combatPower - _pxmLevelCurrent.combatPower);
    }

    private void InitMon()
    {
        bool isWideScreen = ScreenController.Get.IsWideScreen;
        // On non-wide screens the icon grows by 1.36; for example, a base width of 200 gives
        // ceil(272.0) = 272, while wide screens keep 200.
        icon.width = Mathf.CeilToInt(_baseIconWidth * (isWideScreen ? 1 : 1.36f));

        // Low-end devices get the static icon and no rotator, and return before any model or
        // connection subscription is made.
        if (ISystemInfo.Get.IsLowDevice)
        {
            icon.mainTexture = Resources.Load(_monData.iconName) as Texture;
            monRotator.gameObject.SetActive(false);
            return;
        }
        // A model that already exists is kept, so rerunning Init after training does not spawn a
        // second one.
        if (monModel != null)
        {
            return;
        }

        // The flat icon, fight window and deck are hidden while the 3D model shows; OnHide
        // reactivates the two windows.
        NGUITools.SetActive(icon.gameObject, false);

        monRotator.gameObject.SetActive(true);
        if (FightWindow.IsShowWindow)
        {
            FightWindow.Get.gameObject.SetActive(false);
        }
        if (UIDeck.IsShowWindow)
        {
            UIDeck.Get.gameObject.SetActive(false);
        }

        string prefabPath = string.Format("{0}/{1}", PrefabDefinitions.PathToPixelMons, _monData.prefabName);
        var prefab = Resources.Load(prefabPath) as GameObject;

        // The model is spawned at the origin; MonInfoTransform then places it relative to this
        // window's first child.
        monModel = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        monRotator.mon = monModel.transform;

        var t = monModel.GetComponent<MonInfoTransform>();
        t.Setup(gameObject.transform.GetChild(0));
        // Wide screens pass 30 and 0.76 to Apply; other screens pass 0 and 1.
        t.Apply(isWideScreen ? 30f : 0f, isWideScreen ? 0.76f : 1f);

        // From here on, the model's visibility follows connectivity through the two handlers
        // below.
        CheckInternetConnectionController.Subscribe(CheckInternetConnectionController.EventType.INTERNET_APPEARED, OnInternetAppeared);
        CheckInternetConnectionController.Subscribe(CheckInternetConnectionController.EventType.INTERNET_LOST, OnInternetLost);
    }

    private void OnInternetAppeared()
    {
        if(monModel != null)
            monModel.SetActive(true);
    }

    private void OnInternetLost()
    {
        if (monModel != null)
            monModel.SetActive(false);
    }

	#endregion

	#region UI events
    public void OnTrainingClick()
    {
        // Cards and essentials are re-read at click time rather than taken from Init.
        int userCountArt = UserArtikulController.Get.GetUserArtikulCount(_monData.id);
        int userCountEssential = UserController.Get.GetUserMoney(MoneyType.ESSENTIAL);

        //+ need count mons

        if (userCountArt < _pxmLevelCurrent.monCount && 
            userCountEssential >= _pxmLevelCurrent.essentialCount)
        {
            // Only cards are short: the window asks for the missing count, e.g. monCount 5 with 2
            // owned asks for 3.
            int resArt = _pxmLevelCurrent.monCount - userCountArt;
            NeedResourceWindow.Show(new NeedResourceWindowParams
            {
                type = NeedResourceWindowParams.NeedResourceType.NEED_MONS,
                needMonId = _monData.id,
                needMonAmount = resArt
            });
            return;
        }

        //+ need mounts essential


        if (userCountArt >= _pxmLevelCurrent.monCount &&
            userCountEssential < _pxmLevelCurrent.essentialCount)
        {
            // Only essentials are short: the window asks for the missing amount.
            int resEssential = _pxmLevelCurrent.essentialCount - userCountEssential;
            NeedResourceWindow.Show(new NeedResourceWindowParams
            {
                type = NeedResourceWindowParams.NeedResourceType.NEED_ESSENTIALS,
                needEssentials = resEssential
            });
            return;
        }

        if (userCountArt < _pxmLevelCurrent.monCount &&
            userCountEssential < _pxmLevelCurrent.essentialCount)
        {
            // Both are short: one window carries both missing amounts.
            int resArt = _pxmLevelCurrent.monCount - userCountArt;
            int resEssential = _pxmLevelCurrent.essentialCount - userCountEssential;

            NeedResourceWindow.Show(new NeedResourceWindowParams
            {
                type = NeedResourceWindowParams.NeedResourceType.NEED_MONS_ESSENTIALS,
                needMonId = _monData.id,
                needMonAmount = resArt,
                needEssentials = resEssential,
            });
            return;
        }

        //+ all ok - upgrade

        UserPixelmonController.Get.UpgradeUserPixelmonByPixelmonID(_monData.id);
        // Reached only when both checks pass; after the upgrade and the trained counter, Init
        // reloads the current and next level and redraws the card.
        UserController.Get.AddPokemonTrained();
        Init();
    }

    public void OnEssentialAddClick()
    {
        // Also serves as the shop action of the essential info message.
        ShopWindow.Show(ShopItemsBlockType.ESSENTIAL);
    }

    public void OnEssentialClick()
    {
        // The message's shop button calls OnEssentialAddClick.
        MessageWindow.Show(new MessageWindowParams(LocalizationManager.GetTranslate("window.info.essential.text"),
                                                   LocalizationManager.GetTranslate("window.info.essential.title"),
                                                   string.Empty,
                                                   OnEssentialAddClick,
                                                   LocalizationManager.GetTranslate("window.need.to_shop"),
                                                   null,
                                                   string.Empty,
                                                   MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE_CLOSE,
                                                   KeyCode.None,
                                                   WindowController.GameEvent.UNUSED));
    }

    private void UpdateEssential(UserController.EventData obj)
    {
        // Owned essentials are formatted by Utility with "." as the separator.
        userEssential.text = Utility.GetNumberSeparateFormat(UserController.Get.GetUserMoney(MoneyType.ESSENTIAL), ".");

        essentialContainer.gameObject.SetActive(_prms.canUpgrade);
        essentialPlus.gameObject.SetActive(_prms.canUpgrade);

        int artCnt = UserArtikulController.Get.GetUserArtikulCount(_monData.id);

        if (_pxmLevelCurrent.monCount > 0)
        {
            // When the level has a card cost, the label shows owned and needed, e.g. x3/5;
            // otherwise it shows only the owned count.
            count.text = string.Format("x{0}/{1}", UserArtikulController.Get.GetUserArtikulCount(_monData.id), _pxmLevelCurrent.monCount);
        }
        else
        {
            count.text = string.Format("x{0}", UserArtikulController.Get.GetUserArtikulCount(_monData.id));
        }

        // Green only when the cost is positive and met; otherwise amber, including when monCount
        // is 0.
        count.color = (artCnt >= _pxmLevelCurrent.monCount && _pxmLevelCurrent.monCount > 0) ? new Color(0.26f, 0.9f, 0.00f) : new Color(1f, 0.77f, 0.28f);

        count.gameObject.SetActive(_prms.canUpgrade);

        // The sprite is grey by default, and becomes green with the button enabled when both cards
        // and essentials meet the current level's cost.
        string btnTexture = "grey_btn_bkg";
        if (artCnt >= _pxmLevelCurrent.monCount && UserController.Get.GetUserMoney(MoneyType.ESSENTIAL) >= _pxmLevelCurrent.essentialCount)
        {
            btnTexture = "green_btn_bkg";
            upgBtn.enabled = true;
        }
        upgBtn.normalSprite = btnTexture;

        // This cards-only check replaces the icon state on money changes; during Init, Init's own
        // setting comes later and wins.
        trainingIcon.gameObject.SetActive(artCnt >= _pxmLevelCurrent.monCount);

        needEssential.text = _pxmLevelCurrent.essentialCount.ToString();
        // The essential cost shows white once cards suffice and amber while cards are still short.
        needEssential.color = (artCnt >= _pxmLevelCurrent.monCount) ? Color.white : new Color(1f, 0.77f, 0.28f);
    }

	#endregion
}
