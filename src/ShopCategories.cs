/// <summary>
/// Unity component holding one category value, set under the inspector's Properties header.
/// </summary>
public class ShopCategories : UnityEngine.MonoBehaviour
{
	public enum Categories
	{
		NONE,
		CHIP,
		PREMIUM
	}

	[UnityEngine.HeaderAttribute("Properties")]
	public ShopCategories.Categories Category;
	
}
