using UnityEngine;

/// <summary>
/// Edge arrows that point to a target outside the aim area of the AR view.
/// </summary>
public class PixelmonArrowController : MonoBehaviour
{
    public GameObject arrowLeft;
    public GameObject arrowRight;
    public GameObject arrowUp;
    public GameObject arrowDown;

    private int _limitX;
    private int _limitY;

    /// <summary>
    /// The target counts as in view within limitX/limitY UI units of the centre; the arrows sit
    /// arrowX/arrowY units from it.
    /// </summary>
    public void Init(int limitX, int limitY, int arrowX, int arrowY)
    {
        _limitX = limitX;
        _limitY = limitY;
        arrowLeft.transform.localPosition = new Vector3(-arrowX, 0f, 0f);
        arrowRight.transform.localPosition = new Vector3(arrowX, 0f, 0f);
        arrowUp.transform.localPosition = new Vector3(0f, arrowY, 0f);
        arrowDown.transform.localPosition = new Vector3(0f, -arrowY, 0f);
    }

    /// <summary>
    /// target is in UI units from the centre. A target behind the view (behind) always gets a side
    /// arrow, by the sign of its x.
    /// </summary>
    public void UpdateArrows(Vector3 target, bool show, bool behind)
    {
        bool side = show && (behind || Mathf.Abs(target.x) > _limitX);
        arrowLeft.SetActive(side && target.x < 0f);
        arrowRight.SetActive(side && target.x >= 0f);
        arrowUp.SetActive(show && !behind && target.y > _limitY);
        arrowDown.SetActive(show && !behind && target.y < -_limitY);
    }
}
