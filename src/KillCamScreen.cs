/*
 * Shows the kill-cam screen as a lazily created single instance. Init queues one operation that
 * sets the app state to IN_KILL_CAM, loads the kill-cam UI and dispatches the IN_FIGHT window
 * event. Release destroys that UI.
 */
using UnityEngine;

using engine.events;
using engine.unity;
using engine.operations;

[ScreenParams(BaseGameScreenType.KillCamScreen)]
public class KillCamScreen : BaseGameScreen
{

    private GameObject _killCamtUI;
    #region MEMBERS
    private static KillCamScreen _instance;

    #endregion
    #region SCREEN_METHODS

    public static KillCamScreen Get { get { return _instance ?? (_instance = new KillCamScreen()); } }

    public void Show()
    {
        if (IsActive) return;

        ScreenController.Get.ShowScreen(_instance);
    }

    public override void Init()
    {
        base.Init();

        InitKillCam();
    }

    public override void Release()
    {
        DestroyKillCamUI();
    }
    #endregion

    void InitKillCam()
    {
        // The three steps are wrapped in one operation and added to OperationsManager instead of
        // being run directly, so they run when the manager runs it, in the order written.
        SeveralOperations so = new SeveralOperations(
            new ActionOperation(() =>
                {
                    engine.controllers.AppStateController.Get.SetState(engine.controllers.AppStateController.States.IN_KILL_CAM);

                    ShowKillCamUI();

                    WindowController.Get.DispatchEvent(WindowController.GameEvent.IN_FIGHT);
                })
            );

        engine.operations.OperationsManager.Get.Add(so);
    }
    void ShowKillCamUI()
    {
        _killCamtUI = ScreenController.Get.LoadUI("UIKillCam", true);
    }
    void DestroyKillCamUI()
    {
        GameObject.Destroy(_killCamtUI);
    }
}
