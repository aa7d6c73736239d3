/*
 * Cards sent (90): who sent them, and to whose melds.
 */
using System;
using System.Collections;

public class PhomGuiBaiModel
{
    public int uidSend;
    public System.Collections.Generic.List<CardGuiBai> listCardsGui = new System.Collections.Generic.List<CardGuiBai>();

    /// <summary>
    /// Replaces both fields from a 90 reply: the list is rebuilt through MPHelper.PasterList, each
    /// entry going to CardGuiBai.PasterData; a null uidSend reads 0.
    /// </summary>
    public void PasterDataModel(IDictionary data)
    {
        uidSend = Convert.ToInt32(data["uidSend"]);
        listCardsGui = MPHelper.PasterList<CardGuiBai>(data["listCardsGui"], (m, d) => m.PasterData(d));
    }
}
