/*
 * Fills the evolution window. The first panel shows the user's creature at its current level with
 * its count, the second shows the evolved creature, then hp, damage and ability values appear side
 * by side, and the evolve button shows its costs. The evolved creature's level comes from the
 * first panel's level record. So InitFromPokemonParameters must run before
 * InitToPokemonParameters, and both before InitEvolutionPokemonParameters, which reads both
 * records.
 */
using engine.data;
using engine.unity;
using UI.Windows.PokemonEvolution;
using UnityEngine;

namespace UI.Windows.PokemonEvolution
{
    public class PokemonEvolutionWindowParams : WindowShowParameters
    {
        /// <summary>
        /// The creature that evolves.
        /// </summary>
        public int fromPokemonId;
        /// <summary>
        /// The creature it evolves into.
        /// </summary>
        public int toPokemonId;
        public int candyCost;
        public int essentialCost;
    }
}

/// <summary>
/// Fills the evolution window from its params: the evolved creature is shown at the level the
/// user's creature has now, or at its own top level when it has fewer levels.
/// </summary>
public partial class PokemonEvolutionWindow
{
    private PixelmonLevelData _fromLevel;
    private PixelmonLevelData _toLevel;

    private void InitFromPokemonParameters()
    {
        PixelMonData mon = PixelMonStorageData.Get.GetObjectByKey(_prms.fromPokemonId);
        _fromLevel = UserPixelmonController.Get.GetCurrentLevelPixelmon(mon.id);
        InitPokemon(mon, _fromLevel, pokemonFromTitleLabel, pokemonFromRarityTitleLabel, pokemonFromRarityLevelLabel,
            pokemonFromRariryCubeSprite, pokemonFromTexture, pokemonFromElementSprite);
        // Shows the count UserArtikulController returns for this creature's id, e.g. 4 as "x4".
        pokemonFromCountLabel.text = string.Format("x{0}", UserArtikulController.Get.GetUserArtikulCount(mon.id));
    }

    private void InitToPokemonParameters()
    {
        PixelMonData mon = PixelMonStorageData.Get.GetObjectByKey(_prms.toPokemonId);
        // Capped by the current level: if the first creature is at level 7 and the evolved one has
        // 5 levels, its level 5 data is shown.
        _toLevel = UserPixelmonController.Get.GetPixelmonLevelAtMost(mon.id, _fromLevel.level);
        InitPokemon(mon, _toLevel, pokemonTitleLabel, pokemonRarityTitleLabel, pokemonRarityLevelLabel,
            pokemonRariryCubeSprite, pokemonTexture, pokemonElementSprite);
    }

    private void InitEvolutionPokemonParameters()
    {
        // Each stat row pairs the current value from _fromLevel with the evolved value from
        // _toLevel.
        pokemonHealthParamTitleLabel.text = LocalizationManager.GetTranslate("window.evolution.health");
        pokemonHealthParamCurrValueLabel.text = _fromLevel.hp.ToString();
        pokemonHealthParamEvolValueLabel.text = _toLevel.hp.ToString();
        pokemonDamageParamTitleLabel.text = LocalizationManager.GetTranslate("window.evolution.damage");
        pokemonDamageParamCurrValueLabel.text = _fromLevel.damage.ToString();
        pokemonDamageParamEvolValueLabel.text = _toLevel.damage.ToString();
        // The ability icon is named "icon_ability_" plus the evolved creature's element type as
        // text.
        pokemonAbilityParamSprite.spriteName = "icon_ability_" + ArtikulController.Get.GetPixelmonElementTypeByID(_prms.toPokemonId);
        pokemonAbilityParamTitleLabel.text = LocalizationManager.GetTranslate("window.evolution.ability");
        pokemonAbilityParamCurrValueLabel.text = _fromLevel.abilityDamage.ToString();
        pokemonAbilityParamEvolValueLabel.text = _toLevel.abilityDamage.ToString();
    }

    private void InitEvolutionButton()
    {
        evolButtonTitleLabel.text = LocalizationManager.GetTranslate("window.evolution.evolve");
        // The costs come straight from the params; this code only displays them.
        evolButtonCandyLabel.text = _prms.candyCost.ToString();
        evolButtonEssentialLabel.text = _prms.essentialCost.ToString();
    }

    private void InitCloseButton()
    {
        closeButtonTitle.text = LocalizationManager.GetTranslate("window.evolution.close");
    }

    public void OnCloseClick()
    {
        // The close button just hides the window; no evolution happens.
        HideWindow();
    }

    private static void InitPokemon(PixelMonData mon, PixelmonLevelData lvl, UILabel title, UILabel rarityTitle,
        UILabel rarityLevel, UISprite rarityCube, UITexture texture, UISprite element)
    {
        title.text = LocalizationManager.GetTranslate(mon.title);
        // The localization key is "rarity_type_" plus the rarity value's text.
        rarityTitle.text = LocalizationManager.GetTranslate(string.Format("rarity_type_{0}", mon.rarityType));
        rarityLevel.text = lvl.level.ToString();
        // Rare and Epic get their own colour and cube sprite, and every other rarity falls back to
        // the common look. These colours are shared with DeckItem cards.
        switch (mon.rarityType)
        {
            case RarityType.Rare:
                rarityTitle.color = DeckItem.RarityRare;
                rarityCube.spriteName = "LVLcube_rare";
                break;
            case RarityType.Epic:
                rarityTitle.color = DeckItem.RarityEpic;
                rarityCube.spriteName = "LVLcube_epic";
                break;
            default:
                rarityTitle.color = DeckItem.RarityCommon;
                rarityCube.spriteName = "LVLcube_common";
                break;
        }
        texture.mainTexture = Resources.Load(mon.iconName) as Texture;
        // The element sprite is named after the creature's element type.
        element.spriteName = ArtikulController.Get.GetPixelmonElementTypeByID(mon.id).ToString();
    }
}
