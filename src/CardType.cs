/*
 * The four suits, in the order of the card ids: 1-13 Tep, 14-26 Bich, 27-39 Ro, 40-52 Co.
 */
public enum CardType
{
    Tep,
    Bich,
    Ro,
    Co
}
