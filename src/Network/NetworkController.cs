/*
 * Sends each server call as a GET built from ServerInfo and reads the JSON answer's status into a
 * fresh NetworkEventArgs. Only on status 0 does it also read the call's own field. It then raises
 * the success or error event to the delegates registered for that event type. Each Process method
 * only names the path, its two event types and a reader, while Request does the transport, error
 * mapping and dispatch. A successful sign-in also stores the returned id in SharedSettings before
 * any handler runs.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using engine.helpers;
using engine.network;
using engine.operations;

/// <summary>
/// Talks to the game server. Each request runs inside an operation on the main thread, so its
/// COMPLETE or ERROR event is dispatched there in a later frame.
/// </summary>
public class NetworkController
{
    /// <summary>
    /// Status of an answer that never came or could not be read.
    /// </summary>
    public const int TransportError = -1;

    private static NetworkController _instance;
    /// <summary>
    /// Shared by all requests. An answer slower than 10 seconds ends in TaskCanceledException,
    /// which Request reports as TransportError.
    /// </summary>
    private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    private readonly Dictionary<NetworkEventType, Action<NetworkEventArgs>> _handlers = new Dictionary<NetworkEventType, Action<NetworkEventArgs>>();

    public static NetworkController Get { get { return _instance ?? (_instance = new NetworkController()); } }

    public void Subscribe(Action<NetworkEventArgs> handler, NetworkEventType type)
    {
        // For a new type, handlers is null, and null plus a delegate is that delegate. Adding the
        // same handler twice makes it run twice per dispatch.
        _handlers.TryGetValue(type, out Action<NetworkEventArgs> handlers);
        _handlers[type] = handlers + handler;
    }

    public void Unsubscribe(Action<NetworkEventArgs> handler, NetworkEventType type)
    {
        if (_handlers.TryGetValue(type, out Action<NetworkEventArgs> handlers))
        {
            // Removing the last handler leaves a null entry, which Dispatch checks for.
            _handlers[type] = handlers - handler;
        }
    }

    /// <summary>
    /// Signs in; user 0 gets a new id. The id the server answers is kept as serverUserId.
    /// </summary>
    public void ProcessAuth(int userId)
    {
        // A missing user_id throws KeyNotFoundException and a non-number throws
        // InvalidOperationException; Request catches both and reports TransportError.
        Request("auth", userId, NetworkEventType.AUTH_COMPLETE, NetworkEventType.AUTH_ERROR,
            (answer, args) => args.userId = answer.GetProperty("user_id").GetInt32());
    }

    public void ProcessGetDeployVersion(int userId)
    {
        Request("deploy_version", userId, NetworkEventType.GET_DEPLOY_COMPLETE, NetworkEventType.GET_DEPLOY_ERROR,
            (answer, args) => args.deploy_version = answer.GetProperty("deploy_version").GetString());
    }

    public void ProcessGetCustomSettings(int userId)
    {
        Request(AppController.Get.SrvInfo.CustomSettingsPath, userId, NetworkEventType.GET_SETTINGS_COMPLETE, NetworkEventType.GET_SETTINGS_ERROR,
            (answer, args) => args.isBlockActiveAR = answer.GetProperty("isBlockActiveAR").GetBoolean());
    }

    public void ProcessGetTickets(int userId)
    {
        Request(AppController.Get.SrvInfo.TicketPath, userId, NetworkEventType.GET_TICKETS_COMPLETE, NetworkEventType.GET_TICKETS_ERROR,
            (answer, args) => args.ticketsData = answer.GetProperty("tickets").GetRawText());
    }

    /// <summary>
    /// GET server/path with the user id, credentials and app version as query parameters.
    /// </summary>
    private void Request(string path, int userId, NetworkEventType complete, NetworkEventType error, Action<JsonElement, NetworkEventArgs> read)
    {
        ServerInfo info = AppController.Get.SrvInfo;
        string url = string.Format("{0}/{1}?user_id={2}&login={3}&password={4}&app_key={5}&version={6}",
            info.Url, path, userId, Uri.EscapeDataString(info.Login), Uri.EscapeDataString(info.Password),
            Uri.EscapeDataString(info.AppKey), Uri.EscapeDataString(AppVersion.VersionName));

        OperationsManager.Get.Add(() =>
        {
            NetworkEventArgs args = new NetworkEventArgs();
            try
            {
                // Waits synchronously for the body. The reader must copy values out as strings or
                // numbers, since the document is disposed at the end of this block.
                using (JsonDocument answer = JsonDocument.Parse(_http.GetStringAsync(url).GetAwaiter().GetResult()))
                {
                    args.StatusCode = answer.RootElement.GetProperty("status").GetInt32();
                    // A non-zero status such as 3 skips the reader and goes to the error event
                    // with the server's own code.
                    if (args.StatusCode == 0)
                    {
                        read(answer.RootElement, args);
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException
                || e is KeyNotFoundException || e is InvalidOperationException)
            {
                UnityEngine.Debug.LogWarning("NetworkController: " + path + " failed: " + e.Message);
                // Exception types outside this list are not caught, so no event is dispatched for
                // them.
                args.StatusCode = TransportError;
            }

            // Stored before Dispatch, so AUTH_COMPLETE handlers can already read serverUserId.
            if (args.StatusCode == 0 && complete == NetworkEventType.AUTH_COMPLETE)
            {
                SharedSettings.Get.SetValue("serverUserId", args.userId);
            }
            Dispatch(args.StatusCode == 0 ? complete : error, args);
        });
    }

    private void Dispatch(NetworkEventType type, NetworkEventArgs args)
    {
        if (_handlers.TryGetValue(type, out Action<NetworkEventArgs> handlers) && handlers != null)
        {
            handlers(args);
        }
    }
}
