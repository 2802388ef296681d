/*
 * Shows a searching countdown. Show opens one window; OnShow hides the map UI, and Init picks a
 * count of 3 to 5 and shows it. Update lowers the count once a second and, once it drops below 1,
 * hides the window and spawns an enemy portal. Cancel instead hides the window and turns the map
 * UI back on.
 */
using System;
using engine.unity;
using UnityEngine;

[GameWindowParams(BaseGameWindowType.SEARCH_ENEMY_WINDOW)]
public class SearchEnemyWindow : BaseGameWindow 
{
    #region window properties

    public UILabel search;
    public UILabel timer;
    public UIButton cancelBtn;

    #endregion

    /// <summary>
    /// Seconds left until the next tick; reset to 1 on each tick.
    /// </summary>
    private float time = 0f;
    private int counter = 0;

	#region singleton

    private static SearchEnemyWindow _instance = null;

    public static SearchEnemyWindow Get
    {
        get{return _instance;}
    }

    public static bool IsShowWindow
    {
        get { return _instance != null && _instance.IsShow; }
    }

    #endregion

    #region show/hide

    public static void Show()
    {
        if (_instance != null)
        {
            return;
        }

        SearchEnemyWindow window = Load("SearchEnemyWindow") as SearchEnemyWindow;
        window.Params.needFader = false;
        window.Params.allowTouchOutside = false;
        window.Params.queueType = WindowQueue.Type.New;
        window.InternalShow(null);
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
        base.OnShow();
        _instance = this;
        MapScreen.Get.SetActiveUI(false);
       
        Init();
    }

    public override void OnHide()
    {
        _instance = null;

        base.OnHide();
    }

    #endregion

    private void Init()
    {
        time = 1.0f;
        // Unity's integer Range excludes the maximum, so the count is 3, 4 or 5.
        counter = UnityEngine.Random.Range(3, 6);

        timer.text = string.Format("{0}", counter);

        // The cancel button stays hidden during the tutorial until Step3 is complete.
        if (TutorialController.Get.UseTutorial && !TutorialController.Get.IsStepComplete(TutorialController.StepId.Step3))
        {
            NGUITools.SetActive(cancelBtn.gameObject, false);
        }
    }

    protected override void Update()
    {
        base.Update();
        time -= Time.deltaTime;

        if (time < 0)
        {
            time = 1.0f;
            timer.text = string.Format("{0}", --counter);
        }

        // Checked every frame after the tick; with a count of 3, the portal spawns about three
        // seconds after Init.
        if (counter < 1)
        {
            Hide();
            MapPointSpawnController.Get.SpawnEnemyPortal();
        }
    }

    public void Cancel()
    {
        Hide();
        MapScreen.Get.SetActiveUI(true);
    }
}
