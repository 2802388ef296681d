/*
 * Drags a player fight card with the finger. The card moves each frame until Drop tweens it back
 * to its start position. While it is being dragged, a ray from the card looks for another team-1
 * FightCell. The first one hit slides into the dragged card's place, the dragged card's return
 * position becomes that cell's old position, and FightWindow is told to swap the two cells.
 */
using DG.Tweening;
using engine.helpers;
using engine.unity;
using UnityEngine;

public class DragDropMonHandler : MonoBehaviour
{
  private Transform _targetTransform;
  private Transform _targetParentTransform;
  /// <summary>
  /// Touch offset inside the card, so the card keeps its grip point instead of snapping its pivot
  /// to the finger.
  /// </summary>
  private Vector2 _diffPos;
  private Vector3 _startPos;
  private Tweener _resetTweener;
  /// <summary>
  /// _swapPos and _swapTo describe the swap in flight; a non-null _swapTo blocks further swaps
  /// until OnSwapTarget clears it.
  /// </summary>
  private Vector3 _swapPos;
  private GameObject _swapTo;

  public static DragDropMonHandler Get
  {
    get
    {
      return DragDropMonHandler._instance;
    }
  }

  private static DragDropMonHandler _instance = null;

  private void Awake()
  {
    DragDropMonHandler._instance = this;
  }

  public void Drag(GameObject target, Vector3 startPos)
  {
    // A running return tween is completed first, so the previous card ends on its start position
    // before the new drag begins.
    this.KillTweener();
    this._targetTransform = target.transform;
    this._targetParentTransform = target.transform.parent;
    this._diffPos = NGUIMath.ScreenToPixels(UICamera.currentTouch.pos, this._targetTransform);
    this._startPos = startPos;
    this.UpdateDepth(true);
  }

  public void Drop()
  {
    this.ResetTarget();
  }

  private void Update()
  {
    if (this._targetTransform == null || this._targetParentTransform == null)
      return;
    // While the return tween runs, the finger no longer moves the card.
    if (this._resetTweener != null)
      return;
    Vector3 uiPosition = ScreenController.Get.GetUIPosition();
    // The parent's Y is subtracted to put the touch point into the card's parent space.
    uiPosition.y -= this._targetParentTransform.localPosition.y;
    uiPosition.x -= this._diffPos.x;
    uiPosition.y -= this._diffPos.y;
    uiPosition.z = -100f;
    this._targetTransform.localPosition = uiPosition;
    this.CheckCollisions();
  }

  private void CheckCollisions()
  {
    Ray ray = new Ray(this._targetTransform.position, this._targetTransform.forward);
    // A ray of length 100 along the card's forward axis, hitting only the UI layer.
    LayerMask mask = 1 << LayerMask.NameToLayer("UI");
    RaycastHit[] raycastHitArray = Physics.RaycastAll(ray, 100f, mask);
    if (raycastHitArray.Length == 0)
      return;
    foreach (RaycastHit hitInfo in raycastHitArray)
    {
      GameObject hitObject = hitInfo.collider.gameObject;
      if (!(hitObject == this._targetTransform.gameObject))
      {
        FightCell fightCell = hitObject.GetComponent<FightCell>();
        if (fightCell != null && fightCell.PixelMonData.team == 1 && this._swapTo == null)
        {
          this.SwapTarget(hitObject);
          break;
        }
      }
    }
  }

  private void KillTweener()
  {
    if (this._resetTweener == null)
      return;
    this._resetTweener.Kill(true);
    this._resetTweener = null;
  }

  /// <summary>
  /// The raise of 100 made in Drag is undone by the lowering of 100 in OnResetTarget.
  /// </summary>
  private void UpdateDepth(bool up)
  {
    Utility.UpdateTransformDepth(this._targetTransform, up ? 100 : -100);
  }

  private void ResetTarget()
  {
    // The card returns over 0.5 s; clearing the target in OnResetTarget is what stops Update from
    // moving it.
    this._resetTweener = this._targetTransform.DOLocalMove(this._startPos, 0.5f, false).OnComplete<Tweener>(() => this.OnResetTarget());
  }

  private void OnResetTarget()
  {
    this.UpdateDepth(false);
    this._targetTransform.localPosition = this._startPos;
    this._targetTransform = null;
    this._targetParentTransform = null;
    this._resetTweener = null;
  }

  private void SwapTarget(GameObject swapTo)
  {
    this._swapTo = swapTo;
    // Swap the return points: the other cell moves over 0.3 s to the dragged card's start, and the
    // dragged card will return to the other cell's old spot.
    this._swapPos = this._startPos;
    this._startPos = swapTo.transform.localPosition;
    this._swapTo.transform.DOLocalMove(this._swapPos, 0.3f, false).OnComplete<Tweener>(() => this.OnSwapTarget());
  }

  private void OnSwapTarget()
  {
    FightCell draggedCell = this._targetTransform.GetComponent<FightCell>();
    FightCell swapToCell = this._swapTo.GetComponent<FightCell>();
    // The new start positions are stored on both cells, so later drags start from them.
    draggedCell.SetStartPos(this._startPos);
    swapToCell.SetStartPos(this._swapPos);
    FightWindow.Get.SwapCells(draggedCell, swapToCell);
    this._swapTo = null;
  }


}
