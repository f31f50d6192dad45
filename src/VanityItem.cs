/// <summary>
/// Plain data record for a vanity item; every value is a public field.
/// </summary>
public class VanityItem
{
    public int id;
    public int? fortuneset;
    public string itemtype;
    public string name;
    public string description;
    public string assetname;
    public int chippricetouse;
    public int item_order;
    public int category;
}
