/*
 * Component carrying the thumbnail sprite for a wearable item.
 */
using UnityEngine;

public class Wearable : MonoBehaviour
{
	public Sprite Thumbnail;

	public void Init()
	{

	}
}
