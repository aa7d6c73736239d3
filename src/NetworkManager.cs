/*
 * Runs a small host-or-join lobby on Unity's legacy networking. While this peer is neither client
 * nor server, OnGUI offers buttons to host, to refresh the master server's host list, and to join
 * each listed host. Update polls a pending host list, and a networked player is spawned once this
 * peer becomes server or connects as client.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    private const string typeName = "UniqueGameName melvavik";
    private const string gameName = "melvavik";

    private bool isRefreshingHostList = false;
    private HostData[] hostList;

    public GameObject playerPrefab;

    void OnGUI()
    {
        if (!Network.isClient && !Network.isServer)
        {
            if (GUI.Button(new Rect(100, 100, 250, 100), "Start Server"))
            {
                StartServer();
            }

            if (GUI.Button(new Rect(100, 250, 250, 100), "Refresh Hosts"))
            {
                RefreshHostList();
            }

            if (hostList != null)
            {
                for (int i = 0; i < hostList.Length; i++)
                {
                    // Host buttons stack downward 110 pixels apart; the third host (i = 2) sits at
                    // y = 320.
                    if (GUI.Button(new Rect(400, 100 + (110 * i), 300, 100), hostList[i].gameName))
                    {
                        JoinServer(hostList[i]);
                    }
                }
            }
        }
    }

    void StartServer()
    {
        // Allows 5 connections on port 25000 and turns on NAT only when there is no public
        // address.
        Network.InitializeServer(5, 25000, !Network.HavePublicAddress());
        MasterServer.RegisterHost(typeName, gameName);
    }

    void OnServerInitialized()
    {
        SpawnPlayer();
    }

    void Update()
    {
        // The flag stays set until a non-empty list arrives, so polling repeats every frame and
        // RefreshHostList ignores further clicks meanwhile.
        if (isRefreshingHostList && MasterServer.PollHostList().Length > 0)
        {
            isRefreshingHostList = false;
            hostList = MasterServer.PollHostList();
        }
    }
    void RefreshHostList()
    {
        if (!isRefreshingHostList)
        {
            isRefreshingHostList = true;
            MasterServer.RequestHostList(typeName);
        }
    }

    void JoinServer(HostData hostData)
    {
        Network.Connect(hostData);
    }

    void OnConnectedToServer()
    {
        SpawnPlayer();
    }


    void SpawnPlayer()
    {
       Network.Instantiate(playerPrefab, Vector3.up * 5, Quaternion.identity, 0);
    }
}
