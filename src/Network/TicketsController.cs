/// <summary>
/// Keeps the tickets the server sent at start (JSON text of the ticket list).
/// </summary>
public class TicketsController
{
    private static TicketsController _instance;

    public static TicketsController Get { get { return _instance ?? (_instance = new TicketsController()); } }

    public string TicketsData { get; private set; }

    public void ReceivedTicketsData(string ticketsData)
    {
        TicketsData = ticketsData;
    }
}
