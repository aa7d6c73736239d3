/*
 * A Phom draw (93): who drew which card, the cards left in the deck, the melds it makes, and
 * whether the player may now lay melds or has U.
 */
using System;
using System.Collections;

public class PhomBocBaiModel
{
    public int uid;
    public string card = string.Empty;
    public int cardRemain;
    public string phom = string.Empty;
    public bool isHabai;
    public bool isU;

    public void PasterDataModel(IDictionary data)
    {
        uid = Convert.ToInt32(data["uid"]);
        card = Convert.ToString(data["card"]);
        cardRemain = Convert.ToInt32(data["cardRemain"]);
        phom = Convert.ToString(data["phom"]);
        isHabai = Convert.ToBoolean(data["isHabai"]);
        isU = Convert.ToBoolean(data["isU"]);
    }
}
