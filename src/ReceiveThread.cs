/*
 * The persistent receiver of the first scene: every frame it checks the connection, starts the next
 * socket read and hands each queued server reply to the top controller on the main thread.
 */
using System.Collections;
using UnityEngine;

public class ReceiveThread : MonoBehaviour
{
    void Update()
    {
        UDPConnection connection = UDPConnection.getInstance();
        if (connection.Ready)
        {
            connection.checkConnection();
        }
        connection.StartReceiveData();
        IDictionary response;
        while (BaseGameController.topController != null && GlobalData.ListRespone.TryDequeue(out response))
        {
            BaseGameController.topController.pasterDataResponse(response);
        }
    }
}
