/*
 * Cards sent (90): who sent them, and to whose melds.
 */
using System;
using System.Collections;

public class PhomGuiBaiModel
{
    public int uidSend;
    public System.Collections.Generic.List<CardGuiBai> listCardsGui = new System.Collections.Generic.List<CardGuiBai>();

    public void PasterDataModel(IDictionary data)
    {
        uidSend = Convert.ToInt32(data["uidSend"]);
        listCardsGui = PasterList<CardGuiBai>(data["listCardsGui"], (m, d) => m.PasterData(d));
    }

    private static System.Collections.Generic.List<T> PasterList<T>(object list, Action<T, IDictionary> paster) where T : new()
    {
        var result = new System.Collections.Generic.List<T>();
        foreach (IDictionary data in (IList)list ?? new ArrayList())
        {
            T item = new T();
            paster(item, data);
            result.Add(item);
        }
        return result;
    }
}
