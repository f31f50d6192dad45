/*
 * Turns on horizontal scrolling of the room list only when its content is wider than the viewport,
 * and then moves the content to x = 220.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyLocationSelection : MonoBehaviour
{
	[Header("UI Elements")]
	public ScrollRect RoomList;
	public RectTransform RoomListContent;

	[HideInInspector]
	public Location ActiveLocation = Location.None;

	public void Init()
	{
		bool isMoving = (RoomListContent.rect.width > RoomList.GetComponent<RectTransform>().rect.width);

		RoomList.horizontal = isMoving;

		if (isMoving)
		{
			Vector2 pos = RoomListContent.localPosition;
			pos.x = 220f;
			RoomListContent.localPosition = pos;
		}
	}
}
