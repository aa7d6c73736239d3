/*
 * Data shared between screens. ListRespone holds the server replies that the socket thread
 * queues until the main thread hands them to the top controller.
 */
using System.Collections;
using System.Collections.Concurrent;

public class GlobalData
{
    public static ConcurrentQueue<IDictionary> ListRespone = new ConcurrentQueue<IDictionary>();
}
