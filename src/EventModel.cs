/*
 * One event of the event list.
 */
public class EventModel
{
    public int Id;
    public string Comment = string.Empty;
    public string Date = string.Empty;
}
