using DG.Tweening;
using UnityEngine;

/// <summary>
/// A reward flying out of a broken cube to its slot; it returns to UIGoldBar's pool afterwards.
/// </summary>
public class GoldBarDropAnimation : MonoBehaviour
{
    public class GoldBarDropData
    {
        /// <summary>
        /// Artikul id, or a negated MoneyType.
        /// </summary>
        public int artId;
        public int count;
        public Texture texture;
    }

    private const float FlyTime = 0.5f;
    private const float ShowTime = 1f;
    private const float FallHeight = 200f;

    public UITexture icon;
    public UILabel count;

    /// <summary>
    /// Flies from a UI position to slotX units beside it and a little lower.
    /// </summary>
    public void Play(GoldBarDropData data, Vector3 from, int slotX)
    {
        icon.mainTexture = data.texture;
        count.text = "+" + data.count;
        transform.localPosition = from;
        transform.DOLocalMove(new Vector3(from.x + slotX, from.y - FallHeight, 0f), FlyTime)
            .OnComplete(() => Invoke("Free", ShowTime));
    }

    private void Free()
    {
        if (UIGoldBar.Get != null)
        {
            UIGoldBar.Get.FreeFreeDrop(this);
        }
    }
}
