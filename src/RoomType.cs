/*
 * The stake tiers of the table list; the value is sent as the level of 1201.
 */
public enum RoomType
{
    TypeTapSu = 1,
    TypeDaiGia = 2,
    TypeVip = 3
}
