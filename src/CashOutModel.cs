/*
 * One cash-out offer: its name, price in game money and picture.
 */
public class CashOutModel
{
    public int Id;
    public string Name = string.Empty;
    public long Price;
    public string Url = string.Empty;
}
