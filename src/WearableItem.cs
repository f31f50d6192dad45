 
/// <summary>
/// Plain data record for a wearable item; every value is a public field.
/// </summary>
public class WearableItem
{
    public int id;
    public string name;
    public string assetname;
    public int chippricetouse;
    public int item_order;
}
