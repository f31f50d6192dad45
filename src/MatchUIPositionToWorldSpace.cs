/*
 * Pins a UI RectTransform over a world-space target every frame, edit mode included: the target's
 * viewport position becomes both anchors, and Offset is applied from that anchor point.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MatchUIPositionToWorldSpace : MonoBehaviour
{
    public Transform Target; 
    public Vector3 Offset; 
    void Start()
    {
    }

    void Update()
    {
        if (Target == null)
        {
            return;
        }
        if (Camera.main == null)
        {
            return;
        }

        Vector3 screenPos = Camera.main.WorldToViewportPoint(Target.position);

        (transform as RectTransform).anchoredPosition3D = Offset;
        (transform as RectTransform).anchorMax = (Vector2)screenPos;
        (transform as RectTransform).anchorMin = (Vector2)screenPos;
        transform.localRotation = Quaternion.identity;
    }
}
