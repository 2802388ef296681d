/*
 * Holds the server address, sign-in values, two request paths and the app key, all read-only after
 * construction. NetworkController puts these values into each request URL.
 */
namespace engine.network
{
    /// <summary>
    /// Where the game server is and how the client signs its requests.
    /// </summary>
    public class ServerInfo
    {
        public string Url { get; private set; }
        public string Login { get; private set; }
        public string Password { get; private set; }
        public string CustomSettingsPath { get; private set; }
        public string TicketPath { get; private set; }
        public string AppKey { get; private set; }

        public ServerInfo(string url, string login, string password, string customSettingsPath, string ticketPath, string appKey)
        {
            // Trailing slashes are cut, e.g. "host/" becomes "host", so the "{0}/{1}" format in
            // Request yields exactly one slash. A null url throws here.
            Url = url.TrimEnd('/');
            Login = login;
            Password = password;
            CustomSettingsPath = customSettingsPath;
            TicketPath = ticketPath;
            AppKey = appKey;
        }
    }
}
