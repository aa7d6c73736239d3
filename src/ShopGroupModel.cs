/*
 * One group of the shop list (BaseGameController.ListShop).
 */
public class ShopGroupModel
{
}
