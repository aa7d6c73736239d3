/*
 * Runs the lucky-spin screen. Start requests the player's spin count, and messages 1810 and 1811
 * set the remaining spins and the wheel index the server picked. startSpin turns the wheel toward
 * that index, and lockAction blocks further spins until FinishWheel maps the index to a coin
 * amount and sends the claim, or until a code-0 response unlocks the wheel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckySpinController : BaseGameController
{
    [SerializeField] public TextMesh txtNumbSpin;
    [SerializeField] public GameObject price1;
    [SerializeField] public GameObject price2;
    [SerializeField] public GameObject price3;
    [SerializeField] public GameObject price4;
    [SerializeField] public GameObject Spin;

    /// <summary>
    /// True from the start of a spin until FinishWheel runs or a code-0 response arrives, which
    /// blocks overlapping spins.
    /// </summary>
    private bool lockAction = false;
    private int spinRemain;
    private string msg = string.Empty;
    private int spinWheel;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        txtNumbSpin.text = spinRemain.ToString();
        showProgressLoading("Đang tải dữ liệu...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetNumberSpin());
    }

    // Update is called once per frame
   protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Index 0 to 5 gives 1000, 5000, 10000, 20000, 50000 or 100000 coins, and any other index
    /// keeps 1000; for example, spinWheel 3 claims 20000.
    /// </summary>
    public void FinishWheel()
    {
        lockAction = false;
        double rwCoin = 1000;
        if (spinWheel == 0)
        {
            rwCoin = 1000;
        }
        else if (spinWheel == 1)
        {
            rwCoin = 5000;
        }
        else if (spinWheel == 2)
        {
            rwCoin = 10000;
        }
        else if (spinWheel == 3)
        {
            rwCoin = 20000;
        }
        else if (spinWheel == 4)
        {
            rwCoin = 50000;
        }
        else if (spinWheel == 5)
        {
            rwCoin = 100000;
        }
        showProgressLoading("Đang tải dữ liệu...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetFreeCoinSpin(rwCoin));
    }

    /// <summary>
    /// The target passed is 60 per index, for example 180 for index 3. The count is lowered
    /// locally, and a later 1810 or 1811 response overwrites it.
    /// </summary>
    public void startSpin()
    {
        if(lockAction == false)
        {
            if (spinRemain <= 0)
            {
                showNotificationmsg("Bạn đã hết lượt quay.");
                return;
            }

            Spin.GetComponent<LuckySpinWheel>().startWheel(60*spinWheel);
            spinRemain -= 1;
            txtNumbSpin.text = spinRemain.ToString();
            lockAction = true;
        }
    }

    #region Server Data Response
    /// <summary>
    /// A code of 0 also unlocks the wheel, so startSpin accepts the next tap. The update is queued
    /// to the main thread because it writes a text label, and Int16.Parse throws for a round count
    /// above 32767.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        if (response["code"] == null)
        {
            return;
        }
        string Mid = response["mid"].ToString();
        int code = Convert.ToInt32(response["code"].ToString());

        if (code == 0) {
            lockAction = false;
            return; }
        switch (int.Parse(Mid))
        {
          case 1810:
          case 1811:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        spinRemain = Int16.Parse(response["round"].ToString());
                        spinWheel = int.Parse(response["wheel"].ToString());
                        txtNumbSpin.text = spinRemain.ToString();
                    });
                    break;
                }
            default:
                break;
        }
    }
    #endregion
}
