using UnityEngine;

/// <summary>
/// Marks a scene object as belonging to one player location.
/// </summary>
public class GOLocation : MonoBehaviour
{
    public Location Location;
}
