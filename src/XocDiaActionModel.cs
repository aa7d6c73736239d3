/*
 * A dealer's action at the Xoc Dia table (1140/1141/1143): the action, its type, the pots it
 * touches and the players' new money (table_values) and a message for the table.
 */
using System;
using System.Collections;

public class XocDiaActionModel
{
    public int Action;
    public int Type;
    public string msg = string.Empty;
    public System.Collections.Generic.List<UserModel> table_values = new System.Collections.Generic.List<UserModel>();

    public void PasterDataDealerAction(IDictionary data)
    {
        Action = Convert.ToInt32(data["Action"]);
        Type = Convert.ToInt32(data["Type"]);
        msg = Convert.ToString(data["msg"]);
        table_values.Clear();
        foreach (IDictionary value in (IList)data["table_values"] ?? new ArrayList())
        {
            UserModel player = new UserModel();
            player.PasterDataJoined(value);
            table_values.Add(player);
        }
    }
}
