using System;
using UnityEngine;

/// <summary>
/// A creature card of the deck and choose windows; a click hands its creature to the callback.
/// </summary>
public class DeckItem : MonoBehaviour
{
    public static readonly Color RarityCommon = new Color(0.85f, 0.85f, 0.85f);
    public static readonly Color RarityRare = new Color(0.2f, 0.55f, 1f);
    public static readonly Color RarityEpic = new Color(0.7f, 0.3f, 1f);

    public UILabel title;
    public UITexture icon;
    public UILabel hp;
    public UILabel damage;
    public UILabel level;
    public UILabel combatPower;
    /// <summary>
    /// Combat power against the compared creature, e.g. "+12".
    /// </summary>
    public UILabel cpDiff;
    public GameObject inDeckMark;

    private PixelMonData _data;
    private Action<PixelMonData> _callback;

    public void SetData(PixelMonData data, Action<PixelMonData> callback, bool inDeck)
    {
        _data = data;
        _callback = callback;
        PixelmonLevelData lvl = UserPixelmonController.Get.GetCurrentLevelPixelmon(data.id);
        title.text = LocalizationManager.GetTranslate(data.title);
        icon.mainTexture = Resources.Load(data.iconName) as Texture;
        hp.text = UserPixelmonController.Get.GetSavedPixelmonHP(data.id).ToString();
        damage.text = lvl.damage.ToString();
        level.text = lvl.level.ToString();
        combatPower.text = lvl.combatPower.ToString();
        inDeckMark.SetActive(inDeck);
        cpDiff.gameObject.SetActive(false);
    }

    public void SetCpToCmp(int cp)
    {
        int diff = UserPixelmonController.Get.GetCurrentLevelPixelmon(_data.id).combatPower - cp;
        cpDiff.text = diff > 0 ? "+" + diff : diff.ToString();
        cpDiff.color = diff >= 0 ? Color.green : Color.red;
        cpDiff.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs the callback; in the choose window the choice also closes the window.
    /// </summary>
    public void OnClick()
    {
        if (_callback != null)
        {
            _callback(_data);
        }
        ChoosePixelmonWindow chooseWindow = GetComponentInParent<ChoosePixelmonWindow>();
        if (chooseWindow != null)
        {
            chooseWindow.Hide();
        }
    }
}
