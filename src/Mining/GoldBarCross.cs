using UnityEngine;

/// <summary>
/// The mining crosshair: green while a strike can reach the target, white otherwise.
/// </summary>
public class GoldBarCross : MonoBehaviour
{
    private static readonly Color Green = new Color(0.3f, 1f, 0.3f);

    public UISprite cross;
    public Animator animator;

    public void Shoot()
    {
        animator.Rebind();
        animator.Play("Shoot");
    }

    public void SetWhiteColor()
    {
        cross.color = Color.white;
    }

    public void SetGreenColor()
    {
        cross.color = Green;
    }
}
