/*
 * Data shared between screens. ListRespone holds the server replies that the socket thread
 * queues until the main thread hands them to the top controller; TopCell is the ranking row whose
 * profile is open; newGame or matchManager carries a joined table into its scene.
 */
using System.Collections;
using System.Collections.Concurrent;
using UnityEngine;

public class GlobalData
{
    public static ConcurrentQueue<IDictionary> ListRespone = new ConcurrentQueue<IDictionary>();
    public static GameObject TopCell;
    public static NewGameModel newGame;
    public static MatchManager matchManager;
}
