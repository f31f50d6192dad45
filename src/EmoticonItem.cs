/// <summary>
/// Public-field record for an emoticon item: ids, names, chip price, order and category.
/// </summary>
public class EmoticonItem
{
	public int id;
	public string name;
	public string assetname;
	public int chippricetouse;
	public int item_order;
	public int category;
}
