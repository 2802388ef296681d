/*
 * Provides the kill-cam button handlers. Each shows a message with the text from GetReward, and
 * confirming it either leaves the battle through the room controller or restarts the battle.
 */
using UnityEngine;

public class UIKillCam : MonoBehaviour
{
    #region START METHODS
    void Awake()
    {
        // Init has an empty body, so Awake sets nothing up.
        Init();
    }

    void Init()
    {
    } 

    string GetReward()
    {
        return "REWARD FOR RACE NOT IMPLEMENTS!!!";
    }

    #endregion
    #region PAUSE METHODS
    #endregion
    #region EVENTS

    public void OnLobbyBtn()
    {
        string message = GetReward();
        MessageWindow.Show(new MessageWindowParams(message, string.Empty, string.Empty,
            () =>
            {
                // The action runs only when the message window is confirmed with OK.
                FightController.Get.RoomController.LeaveBattle();
            }, "OK", null, "CANCEL",
            MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE, KeyCode.None, WindowController.GameEvent.UNUSED, -1));
    }

    public void OnGoToFightBtn()
    {
        string message = GetReward();
        MessageWindow.Show(new MessageWindowParams(message, string.Empty, string.Empty,
            () =>
            {
                FightController.Get.RestartBattle();
            }, "OK", null, "CANCEL",
            MessageWindowParams.MessageWndType.MESSAGE_ONLY_TYPE, KeyCode.None, WindowController.GameEvent.UNUSED, -1));
    }
    #endregion
}
