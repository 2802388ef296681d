/*
 * Gives app-wide access to two objects. One is an abstract app controller: a concrete subclass
 * sets the static Instance and the server info. The other is a lazily created holder whose
 * SetState records the app's current stage.
 */
using engine.network;

namespace engine.controllers
{
    /// <summary>
    /// The app's entry: the game's controller registers itself in Instance.
    /// </summary>
    public abstract class BaseAppController
    {
        public static BaseAppController Instance { get; protected set; }

        public ServerInfo SrvInfo { get; protected set; }

        public abstract void Init();

        public abstract void ReloadApp();
    }

    /// <summary>
    /// The app's current stage.
    /// </summary>
    public sealed class AppStateController
    {
        public enum States
        {
            NONE,
            APP_INIT_COMPLETE,
            DATA_INIT,
            IN_KILL_CAM
        }

        private static AppStateController _instance;

        public static AppStateController Get
        {
            get { return _instance ?? (_instance = new AppStateController()); }
        }

        /// <summary>
        /// Starts as NONE, the enum's default, until SetState is first called; SetState takes any
        /// value in any order.
        /// </summary>
        public States State { get; private set; }

        public void SetState(States state)
        {
            State = state;
        }
    }
}
