/*
 * Builds an in-game shop screen from BaseGameController.ListShop, where each entry's Type picks a
 * tab: 1 uses BtnTypes[1] with ShopCell, 2 uses BtnTypes[2] with ShopCellCardIAP, and 3 uses
 * BtnTypes[0] with ShopCellCardIAP. Start shows only the tabs that have entries and fills the
 * list. SelectType switches tabs, and LoadShopUI rebuilds ListShopUI with one clickable cell per
 * shop model. A cell click goes through SelectItemList to one of three purchase paths: an SMS sent
 * through an Android plugin after a yes/no dialog, a card popup whose serial and pin go out as a
 * JSON request over UDPConnection, or a consumable purchase through the PurchaserIAP component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ShopController : MonoBehaviour {
    [SerializeField]
    private GameObject popupmoney;
    [SerializeField]
    private GameObject ShopCell;
    [SerializeField]
    private GameObject ShopCellCardIAP;
    [SerializeField]
    private GameObject ListShopUI;
    [SerializeField]
    private GameObject[] BtnTypes;
    [SerializeField]
    private int CurrentType = 1;

    void Start () {
        // Each flag records whether ListShop holds at least one entry of that type; they drive
        // both tab visibility and which list is loaded first.
        bool isSmsOn = false, isCardOn = false, isIapOn = false;
        for (int i = 0; i < BaseGameController.ListShop.Count; i++) {
            var _shop = BaseGameController.ListShop[i];
            // Tab order differs from type numbers: index 1 is SMS (type 1), index 2 is card (type
            // 2), index 0 is IAP (type 3).
            if (_shop.Type == 1) {
                BtnTypes[1].SetActive (true);
                isSmsOn = true;
            } else if (_shop.Type == 2) {
                BtnTypes[2].SetActive (true);
                isCardOn = true;
            } else if (_shop.Type == 3) {
                BtnTypes[0].SetActive (true);
                isIapOn = true;
            }
        }
        // Initial list priority is IAP, then card, then SMS; with no matching entries nothing is
        // loaded or highlighted.
        if (isIapOn) {
            StartCoroutine (LoadShopUI (3, ShopCellCardIAP));
            setButtonSelect (0);
        } else if (isCardOn) {
            StartCoroutine (LoadShopUI (2, ShopCellCardIAP));
            setButtonSelect (2);
        } else if (isSmsOn) {
            StartCoroutine (LoadShopUI (1, ShopCell));
            setButtonSelect (1); //selected second button
        }

        // Tabs are hidden after the highlight call. setButtonSelect skips inactive buttons, so the
        // highlighted tab keeps its colours.
        if (!isSmsOn) {
            HidenButtonTab (1);
        }
        if (!isCardOn) {
            HidenButtonTab (2);
        }
        if (!isIapOn) {
            HidenButtonTab (0);
        }
        // When card entries exist, this runs after the choice above, so card ends up selected. Its
        // LoadShopUI clears ListShopUI again, destroying any IAP cells added a moment earlier.
        if (isCardOn) {
            StartCoroutine (LoadShopUI (2, ShopCellCardIAP));
            setButtonSelect (2);
        }
    }

    // Update is called once per frame
    void Update () {
    }

    private void HidenButtonTab (int btnIndex) {
        var btn = BtnTypes[btnIndex];
        btn.SetActive (false);
    }

    /// <summary>
    /// Highlights one tab by index into BtnTypes. The chosen tab gets an opaque background and
    /// yellow text (RGB 244, 248, 0); every other active tab gets a transparent background and cyan
    /// text (RGB 0, 237, 248).
    /// </summary>
    private void setButtonSelect (int btnIndex) {
        for (int i = 0; i < BtnTypes.Length; i++) {
            var btn = BtnTypes[i];
            // Inactive (hidden) tabs are left untouched.
            if (!btn.activeSelf) {
                continue;
            }
            if (i == btnIndex) {
                var tempImage = btn.GetComponent<Image> ();
                var color = tempImage.color;
                color.a = 1;
                tempImage.color = color;
                var listText = btn.GetComponentsInChildren<Text> ();
                foreach (var txt in listText) {
                    txt.color = new Color (244f / 255f, 248f / 255f, 0f, 1);
                }
            } else {
                var tempImage = btn.GetComponent<Image> ();
                var color = tempImage.color;
                color.a = 0;
                tempImage.color = color;
                var listText = btn.GetComponentsInChildren<Text> ();
                foreach (var txt in listText) {
                    txt.color = new Color (0f, 237f / 255f, 248f / 255f, 1);
                }
            }
        }
    }
    public void SelectType () {
        // The tab is identified by the clicked object's name, so the buttons must be named "SMS",
        // "TheCao" or "IAP". Any other name falls through with type 1, ShopCell and no highlight
        // change.
        string name = EventSystem.current.currentSelectedGameObject.name;
        var type = 1;
        var shopCell = ShopCell;
        switch (name) {
            case "SMS":
                {
                    type = 1;
                    shopCell = ShopCell;
                    setButtonSelect (1); //selected second button
                }
                break;
            case "TheCao":
                {
                    type = 2;
                    shopCell = ShopCellCardIAP;
                    setButtonSelect (2);
                }
                break;
            case "IAP":
                {
                    type = 3;

                    shopCell = ShopCellCardIAP;
                    setButtonSelect (0);
                }
                break;
        }
        // Clicking the tab already shown does nothing, which avoids destroying and recreating
        // identical cells.
        if (CurrentType == type) {
            return;
        }
        StartCoroutine (LoadShopUI (type, shopCell));
        CurrentType = type;

    }

    /// <summary>
    /// Does all its work synchronously before the single yield, so the list is complete in the same
    /// frame the coroutine starts.
    /// </summary>
    IEnumerator LoadShopUI (int type, GameObject _ShopCell) {
        CurrentType = type;
        // Clears the previous cells. Destroy is deferred to the end of the frame, but the old
        // cells are still removed before the next render.
        foreach (Transform child in ListShopUI.transform) {
            Destroy (child.gameObject);
        }
        for (int i = 0; i < BaseGameController.ListShop.Count; i++) {
            if (BaseGameController.ListShop[i].Type == type) {
                for (int j = 0; j < BaseGameController.ListShop[i].ListShopModel.Count; j++) {

                    // Clones the cell prefab at the prefab's own position; layout under ListShopUI
                    // then decides the final placement.
                    var _shopcellUI = Instantiate (_ShopCell, _ShopCell.transform.position, Quaternion.identity);

                    _shopcellUI.GetComponent<ShopCellCompoment> ().setDataShop (BaseGameController.ListShop[i].ListShopModel[j]);
                    _shopcellUI.transform.SetParent (ListShopUI.transform);

                    // Scale is set after SetParent because reparenting keeps the world transform
                    // and can change the local scale.
                    _shopcellUI.transform.localScale = new Vector3 (1.1f, 1.1f, 1.1f);

                    Button tempButton = _shopcellUI.GetComponent<Button> ();
                    // The lambda captures this list's type, so each cell reports the tab it was
                    // built for even if the tab changes later.
                    tempButton.onClick.AddListener (delegate {
                        SelectItemList (type);
                    });
                }
            }
        }
        yield return true;
    }
    /// <summary>
    /// Selects the item list.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SelectItemList (int type) {
        // Relies on the clicked cell being the selected object; its ShopCellCompoment supplies the
        // item data.
        GameObject currentSelect = EventSystem.current.currentSelectedGameObject;
        var itemSelect = currentSelect.GetComponent<ShopCellCompoment> ();
        switch (type) {
            case 1://sim
                {
                    //hiện popup yêu cầu người dùng xác nhận sim của cần đang là viettel hay không
                    CheckViettelSim (type, itemSelect);
                    
                }
                break;

            case 2://card
                {
                    // The card path ignores which cell was clicked: every card cell opens the same
                    // entry popup.
                    ShopCard ();
                }
                break;
            case 3://IAP
                {
                    ShopIAP (itemSelect);
                }
                break;
        }
    }
    
    /// <summary>
    /// Sends the SMS.
    /// </summary>
    /// <param name="phoneNo">Phone no.</param>
    /// <param name="msg">Message.</param>
    private void SendSMS (string phoneNo, string msg) {
        // Android only: fetches the current activity from UnityPlayer, then the plugin's singleton
        // via its static "instance" method. setContext is called before sendSMS so the plugin has
        // an activity to send from.
        AndroidJavaObject currentActivity = null;
        AndroidJavaObject commonHelper = null;
        using (AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
            currentActivity = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
        }
        using (var commonPluginClass = new AndroidJavaClass ("com.sysaza.plugin.CommonHelper")) {
            if (commonPluginClass != null) {
                commonHelper = commonPluginClass.CallStatic<AndroidJavaObject> ("instance");
                commonHelper.Call ("setContext", currentActivity);
                commonHelper.Call ("sendSMS", phoneNo, msg);
            }
        }
    }
    /// <summary>
    /// Buys the item by SMS.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="itemSelect">Item select.</param>
    /// <param name="viettel">If set to <c>true</c> viettel.</param>
    private void ShopSMS (int type, ShopCellCompoment itemSelect, bool viettel) {
        // The viettel flag comes from the dialog in CheckViettelSim and chooses Syntax1 or Syntax2
        // as the message body; Number is turned into a string as the recipient.
        if (viettel) {
            SendSMS (itemSelect.Number + string.Empty, itemSelect.Syntax1);
        } else {
            SendSMS (itemSelect.Number + string.Empty, itemSelect.Syntax2);
        }
    }
    void CheckViettelSim (int type, ShopCellCompoment itemSelect) {
        // Shows a yes/no popup asking about the SIM's network and wires both answers to ShopSMS.
        var popupShop = Instantiate (GameUIInstance.GetPopup ());
        popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText ("SIM bạn có phải mạng Viettel không?");
        popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
        Button tempButton = popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btn1.GetComponent<Button> ();
        tempButton.onClick.AddListener (delegate {
            ShopSMS (type, itemSelect, true);
        });
        Button tempButton2 = popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btnClose.GetComponent<Button> ();
        // The close button also sends, with the viettel argument false, so dismissing the dialog
        // still triggers an SMS using Syntax2.
        tempButton2.onClick.AddListener (delegate {
            ShopSMS (type, itemSelect, false);
        });
    }
    /// <summary>
    /// Shops the card.
    /// </summary>
    void ShopCard () {
        // InitInstance runs before GetPopUpCard, presumably so the popup prefab is available.
        GameUIInstance.InitInstance ();
        // Destroys any earlier card popup so only one exists and popupmoney always refers to the
        // visible one.
        if (popupmoney != null) {
            Destroy (popupmoney);
        }
        popupmoney = Instantiate (GameUIInstance.GetPopUpCard ());
        popupmoney.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
        Button tempButton = popupmoney.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().btn2.GetComponent<Button> ();
        // The delegate reads the popupmoney field when clicked, so it submits whichever popup the
        // field holds at that moment.
        tempButton.onClick.AddListener (delegate {
            SubmitInfoCard (popupmoney);
        });
    }
    /// <summary>
    /// Shops the IAP.
    /// </summary>
    /// <param name="itemSelect">Item select.</param>
    void ShopIAP (ShopCellCompoment itemSelect) {
        // The cell's numeric Id is used directly as the store product id; PurchaserIAP must be on
        // the same GameObject.
        string productId = itemSelect.Id.ToString ();
        Debug.Log ("Buy productID:" + productId);
        this.gameObject.GetComponent<AssemblyCSharp.PurchaserIAP> ().BuyConsumable (productId);
    }

    /// <summary>
    /// Submits the info card.
    /// </summary>
    /// <param name="popupmoney">Popupmoney.</param>
    public void SubmitInfoCard (GameObject popupmoney) {
        // Serial, pin and card type come from the MoneyController on the popup's dialog.
        string seri = popupmoney.GetComponent<CanvasManager> ().Dialog.GetComponent<MoneyController> ().TxtSerial.text;
        string pin = popupmoney.GetComponent<CanvasManager> ().Dialog.GetComponent<MoneyController> ().TxtPin.text;
        int type = popupmoney.GetComponent<CanvasManager> ().Dialog.GetComponent<MoneyController> ().IdCard;
        // The pin is checked before the serial. Either empty field shows an error notification and
        // stops before anything is sent.
        if (pin.Length == 0) {
            GameUIInstance.InitInstance ();
            var popupShop = Instantiate (GameUIInstance.GetNotificationOutGame ());
            popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText ("Mã thẻ không hợp lệ");
            popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
            return;
        }
        if (seri.Length == 0) {
            GameUIInstance.InitInstance ();
            var popupShop = Instantiate (GameUIInstance.GetNotificationOutGame ());
            popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().setNotificationText ("Số serial thẻ không hợp lệ");
            popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
            return;
        }
        // The popup stays open after sending; CardSuccess is what destroys it.
        UDPConnection.getInstance ().sendRequest (GetAddMoney (seri, pin, type));
        Debug.Log ("===============check== seri" + seri + " IdCard " + type);
    }
    /// <summary>
    /// Example: serial "123", pin "456", type 2 gives an object with fields mid 1002, serial "123",
    /// pin "456" and type 2.
    /// </summary>
    public static JSONObject GetAddMoney (string serial, string pin, int type) {
        JSONObject data = new JSONObject (JSONObject.Type.OBJECT);
        data.AddField ("mid", 1002);
        data.AddField ("serial", serial);
        data.AddField ("pin", pin);
        data.AddField ("type", type);
        return data;
    }
    /// <summary>
    /// Closes the card entry popup if one is open; calling it again is harmless because of the null
    /// check.
    /// </summary>
    public void CardSuccess () {
        if (popupmoney != null) {
            Destroy (popupmoney);
        }
    }
}
