/*
 * Every frame, also in the editor, copies its playerCount and startAngle onto each listed
 * DynamicPlayerPlacement so that all of those rings use one shared seat layout.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DynamicPlayerPlacementGroupController : MonoBehaviour
{
    public int playerCount;
    public float startAngle;
    public DynamicPlayerPlacement[] dynamicPlayerPlacements;
    void Start()
    {

    }
    void Update()
    {
        for (int i = 0; i < dynamicPlayerPlacements.Length; i++)
        {
            dynamicPlayerPlacements[i].playerCount = playerCount;
            dynamicPlayerPlacements[i].startAngle = startAngle;
        }
    }
}
