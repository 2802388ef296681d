using UnityEngine;

public class GoldCubes : MonoBehaviour
{
    public GoldCube[] cubes;
}

/// <summary>
/// A gold bar of the mining game. Every strike spends pick durability and wears the cube; at zero
/// the cube breaks and rolls its bonus.
/// </summary>
public class GoldCube : MonoBehaviour
{
    [HideInInspector]
    public int durability;
    [HideInInspector]
    public int durabilityMax;
    [HideInInspector]
    public int bonusId;

    public void Bite()
    {
        if (durability <= 0 || !UserPickController.Get.Bite())
        {
            return;
        }
        durability--;
        if (durability > 0)
        {
            return;
        }

        BonusResult br = BonusController.Get.ProcessBonus(bonusId).Apply();
        UIGoldBar bar = UIGoldBar.Get;
        Vector3 screenPos = bar.perspectiveCamera.WorldToScreenPoint(transform.position);
        bar.OnBarDestroy(this, br, screenPos, transform.position);
        gameObject.SetActive(false);
    }
}
