/*
 * One group of the shop list (BaseGameController.ListShop): Type 1 SMS, 2 scratch card, 3 in-app
 * purchase, with its items.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopGroupModel
{
    public int Type;
    public List<ItemShopModel> ListShopModel = new List<ItemShopModel>();

    public void PasterData(IDictionary data)
    {
        Type = Convert.ToInt32(data["type"]);
        foreach (IDictionary item in (IList)data["items"])
        {
            ItemShopModel model = new ItemShopModel();
            model.PasterData(item);
            ListShopModel.Add(model);
        }
    }
}
