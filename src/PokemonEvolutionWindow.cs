/*
 * Shows a single pokemon evolution window at a time. Show loads the prefab, turns off the fader
 * and outside touches, queues it as new and passes the parameters to InternalShow. When the window
 * opens, OnShow subscribes to money changes, records the instance and runs Init. Init reads the
 * show parameters, then fills the money labels, the source and target pokemon panels, the stat
 * comparison and the buttons, in that order. OnHide unsubscribes and clears the instance, so Show
 * can open the window again.
 */
using System;
using engine.unity;
using UI.Windows.PokemonEvolution;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.POKEMON_EVOLUTION_WINDOW)]
public partial class PokemonEvolutionWindow : BaseGameWindow
{
    [Header("Money")]
    public UILabel essentialLabel;
    public UILabel candyLabel;

    [Header("From pokemon parameters")]
    public UILabel pokemonFromTitleLabel;
    public UILabel pokemonFromRarityTitleLabel;
    public UILabel pokemonFromRarityLevelLabel;
    public UISprite pokemonFromRariryCubeSprite;
    public UILabel pokemonFromCountLabel;
    public UITexture pokemonFromTexture;
    public UISprite pokemonFromElementSprite;

    [Header("To pokemon parameters")]
    public UILabel pokemonTitleLabel;
    public UILabel pokemonRarityTitleLabel;
    public UILabel pokemonRarityLevelLabel;
    public UISprite pokemonRariryCubeSprite;
    public UITexture pokemonTexture;
    public UISprite pokemonElementSprite;

    [Header("Pokemon evolution parameters")]
    public UILabel pokemonHealthParamTitleLabel;
    public UILabel pokemonHealthParamCurrValueLabel;
    public UILabel pokemonHealthParamEvolValueLabel;
    public UILabel pokemonDamageParamTitleLabel;
    public UILabel pokemonDamageParamCurrValueLabel;
    public UILabel pokemonDamageParamEvolValueLabel;
    public UISprite pokemonAbilityParamSprite;
    public UILabel pokemonAbilityParamTitleLabel;
    public UILabel pokemonAbilityParamCurrValueLabel;
    public UILabel pokemonAbilityParamEvolValueLabel;

    [Header("Evolution button")]
    public UILabel evolButtonTitleLabel;
    public UILabel evolButtonCandyLabel;
    public UILabel evolButtonEssentialLabel;

    [Header("Close button")]
    public UILabel closeButtonTitle;

    /// <summary>
    /// Filled in Init with an as-cast of ShowParams, so it is null if the window was shown with
    /// another parameter type.
    /// </summary>
    private PokemonEvolutionWindowParams _prms;

    

    #region singleton

    /// <summary>
    /// Set in OnShow and cleared in OnHide; while it is non-null, Show does nothing.
    /// </summary>
    private static PokemonEvolutionWindow _instance = null;

    public static PokemonEvolutionWindow Get
    {
        get { return _instance; }
    }


    /// <summary>
    /// True only while an instance exists and the base window reports itself shown.
    /// </summary>
    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    #endregion

    #region show/hide

    public static void Show(PokemonEvolutionWindowParams param)
    {
        // A window that is already recorded makes this call a no-op, and the passed parameters are
        // dropped.
        if (_instance != null)
        {
            return;
        }

        var window = Load("PokemonEvolutionWindow") as PokemonEvolutionWindow;
		window.Params.needFader = false;
        window.Params.allowTouchOutside = false;
        window.Params.queueType = WindowQueue.Type.New;
        window.InternalShow(param);
    }

    public static void HideWindow()
    {
        // Hides only a window that is showing; otherwise nothing happens.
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
        // Paired with the Unsubscribe in OnHide, so UpdateMoneys keeps the labels current only
        // while the window is open.
        UserController.Subscribe(UserController.EventType.USER_MONEY_CHANGED, UpdateMoneys);

        base.OnShow();
        // Recorded after base.OnShow and before Init, so Get already returns this window while
        // Init runs.
        _instance = this;

        Init();
    }

    public override void OnHide()
    {
        UserController.Unsubscribe(UserController.EventType.USER_MONEY_CHANGED, UpdateMoneys);

        _instance = null;

        base.OnHide();
    }

    #endregion

    #region private methods

    private void Init()
    {
        // ShowParams holds the value that Show passed to InternalShow.
        _prms = ShowParams as PokemonEvolutionWindowParams;

        //load monies counter
        UpdateMoneys(null);

        //load pokemon from
        InitFromPokemonParameters();

        //load pokemon to
        InitToPokemonParameters();

        //load pokemon parameters
        InitEvolutionPokemonParameters();
        
        //load buttons
        InitEvolutionButton();
        InitCloseButton();
    }

    private void UpdateMoneys(UserController.EventData args)
    {
        // Both labels read the current totals from UserController and ignore the event data, so
        // any money change refreshes both and null works for the first fill.
        essentialLabel.text = UserController.Get.GetUserMoney(MoneyType.ESSENTIAL).ToString();
        candyLabel.text = UserController.Get.GetUserMoney(MoneyType.CANDY).ToString();
    }

    #endregion
}
