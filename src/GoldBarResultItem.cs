/*
 * Fills one reward slot with an icon and a "+count" label. Positive ids are item ids whose icon
 * comes from that item's image path. Zero or negative ids are negated into a money type with a
 * fixed icon.
 */
using System;
using System.IO;
using UnityEngine;

public class GoldBarResultItem : MonoBehaviour {

    public UITexture icon;
    public UILabel count;
    public int artikulId;

    public void Init(int artId, int cnt)
    {
        artikulId = artId;
        if (artId > 0)
        {
            var artikulData = ArtikulController.Get.GetArtikul(artId);
            // The image path is trimmed before it is joined to the icon folder. A missing resource
            // only logs a warning, and the slot then shows a null texture.
            var art = Resources.Load(Path.Combine(ImageDefinitions.PathToIcons, artikulData.imagePath.Trim())) as Texture;
            if (art == null)
                Debug.LogWarning("[GoldBarResultItem::Init] no image for artikul id = " + artId);
            icon.mainTexture = art;
            count.text = "+"+cnt;
        }
        else
        {
            // Negation turns a non-positive id into a money type, so -N becomes the enum value N.
            // NONE returns at once and leaves the slot unchanged, and so does any money type not
            // listed in the switch.
            var moneyType = (MoneyType)(-artId);
            switch (moneyType)
            {
                case MoneyType.NONE:
                    return;
                case MoneyType.ESSENTIAL:
                    count.text = "+" + cnt;
                    icon.mainTexture = Resources.Load(Path.Combine(ImageDefinitions.PathToIcons, "icon_essential")) as Texture;
                    break;
                case MoneyType.GOLD:
                    count.text = "+" + cnt;
                    icon.mainTexture = Resources.Load(Path.Combine(ImageDefinitions.PathToIcons, "icon coins")) as Texture;
                    break;
            }
        }
    }
}
