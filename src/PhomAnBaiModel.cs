/*
 * A Phom eat (92): who ate whose last discard, the card, the meld it completes, the money paid,
 * and whether the eater may now lay melds or has U.
 */
using System;
using System.Collections;

public class PhomAnBaiModel
{
    public int uidFight;
    public int uidBefight;
    public string card = string.Empty;
    public string phomBai = string.Empty;
    public long money;
    public bool isHabai;
    public bool isU;

    public void PasterDataModel(IDictionary data)
    {
        uidFight = Convert.ToInt32(data["uidFight"]);
        uidBefight = Convert.ToInt32(data["uidBefight"]);
        card = Convert.ToString(data["card"]);
        phomBai = Convert.ToString(data["phomBai"]);
        money = Convert.ToInt64(data["money"]);
        isHabai = Convert.ToBoolean(data["isHabai"]);
        isU = Convert.ToBoolean(data["isU"]);
    }
}
