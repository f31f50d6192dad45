/// <summary>
/// Public-field record for a consumable item: ids, names, chip price and sort order.
/// </summary>
public class ConsumableItem
{
	public int id;
	public string name;
	public string assetname;
	public int chippricetouse;
	public int item_order;
}
