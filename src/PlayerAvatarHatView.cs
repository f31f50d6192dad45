using UnityEngine;

/// <summary>
/// Where a seat's hat is worn; hats are currently disabled (PlayerUIControllerBase.SetPlayerWear).
/// </summary>
public class PlayerAvatarHatView : MonoBehaviour
{
}
