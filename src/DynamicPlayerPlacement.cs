/*
 * Every frame, also in the editor, lays this object's children out on a ring: the first
 * playerCount children are spaced evenly around the Y axis at radius offset, starting at
 * startAngle, and any further children are sent far away.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DynamicPlayerPlacement : MonoBehaviour
{
    public int playerCount;
    public float offset;
    public float startAngle;
    void Start()
    {

    }
    private void CalculatePlayerPositions()
    {
        // Angle step between seats, e.g. playerCount 4 gives 90 degrees.
        float rotate = 360.0f / playerCount;
        float currentAngle = startAngle;
        int currentPlayerNum = 0;
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if (currentPlayerNum >= playerCount)
            {
                // This sets the world position, not the local one.
                this.transform.GetChild(i).position = new Vector3(10000, 0, 0);
            }
            else
            {
                Vector3 pos = new Vector3(0, 0, -offset);
                pos = Quaternion.Euler(0, currentAngle, 0) * pos;
                this.transform.GetChild(i).localPosition = pos;
                currentAngle += rotate;
                currentPlayerNum += 1;
            }
        }
    }

    void Update()
    {
        CalculatePlayerPositions();
    }
}
