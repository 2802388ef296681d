public enum NetworkEventType
{
    AUTH_COMPLETE,
    AUTH_ERROR,
    GET_DEPLOY_COMPLETE,
    GET_DEPLOY_ERROR,
    GET_SETTINGS_COMPLETE,
    GET_SETTINGS_ERROR,
    GET_TICKETS_COMPLETE,
    GET_TICKETS_ERROR
}

/// <summary>
/// A server answer: StatusCode 0 is success, 3 means the app must be updated, and
/// NetworkController.TransportError means no readable answer came.
/// </summary>
public class NetworkEventArgs
{
    public int StatusCode;
    public int userId;
    public string deploy_version;
    public bool isBlockActiveAR;
    /// <summary>
    /// The server's ticket list as JSON text.
    /// </summary>
    public string ticketsData;
}
