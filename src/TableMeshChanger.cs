/*
 * Turns on only the child objects of the location entries whose GOLocation value matches the
 * current location ID. ChangeMesh stores that ID and then calls UpdateLayout, which can also be
 * run from the editor context menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableMeshChanger : MonoBehaviour
{
    #region public

    public List<GameObject> Locations = new List<GameObject>();

    #endregion public

    #region protected

    /// <summary>
    /// Starts at the default Location value until ChangeMesh sets it.
    /// </summary>
    private Location _locationID;

    #endregion protected

    [ContextMenu("UpdateLayout")]
    public void UpdateLayout()
    {
        for (int i = 0; i < Locations.Count; i++)
        {
            var location = Locations[i];
            var transform = location.transform;
            for (int childIndex = 0; childIndex < transform.childCount; childIndex++)
            {
                // Every child of one location gets the same state. A matching location's root is
                // activated, but roots are never deactivated here, and a location with no children
                // is left as it is.
                bool active = location.GetComponent<GOLocation>().Location == _locationID;
                transform.GetChild(childIndex).gameObject.SetActive(active);
                if (active)
                {
                    location.SetActive(active);
                }
            }
        }
    }

    public void ChangeMesh(int aLocation, int aTierID)
    {
        // The int is cast straight to Location, so it must match that enum's numbering.
        _locationID = (Location)aLocation;

        UpdateLayout();
    }

}
