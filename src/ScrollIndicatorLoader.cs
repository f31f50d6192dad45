/*
 * Spawns the scroll indicator prefab under this object, wires it to the enclosing ScrollRect and
 * then removes itself. Awake validates the prefab and finds the ScrollRect,
 * CheckForLayoutComponent picks the content's layout group for the chosen direction,
 * LoadScrollIndicator instantiates and initializes the indicator, and DestroyScript removes this
 * component. A failed check logs a message and returns before anything is spawned, leaving this
 * component in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndicatorLoader : MonoBehaviour {

    /// <summary>
    /// The direction decides both the axis passed to the indicator and which layout group type is
    /// searched for.
    /// </summary>
    public enum ScrollDirection{leftToRight = 0,topToBottom = 1};

    [Header("Place this script to a GameObject with ScrollRect component")]
    public GameObject scrollIndicatorPrefab; 

    [Header("ScrollDirection" )]
    [Header ("LeftToRight = from 0 to 1 , TopToBottom = from 1 to 0" )]
    public ScrollDirection scrollDirection;

    // Variables
    private ScrollRect targetScrollRect;
    private RectTransform layoutGroupRect;
    private RectTransform targetRect;
    private bool isHorizontal;

    /// <summary>
    /// This function is called by Unity when the script instance is loaded.
    /// </summary> 
    private void Awake () {

        // Check for possible errors
        if (scrollIndicatorPrefab == null || scrollIndicatorPrefab.name != "ScrollIndicators") {
            // The prefab must be assigned and named exactly ScrollIndicators, otherwise setup
            // stops here.
            Debug.Log ( this.gameObject.name + " : ScrollIndicators prefab could not be found, ending ScrollIndicatorLoader.");
            return;
        }

        // GetComponentInParent also checks this object itself, so the loader can sit on the
        // ScrollRect or on any of its descendants.
        if (this.gameObject.GetComponentInParent<ScrollRect> () == null) {
            Debug.Log (this.gameObject.name + " : targetScrollRect has not been assigned! This gameObject does not have a ScrollRect component.");
            return;
        }

        CheckForLayoutComponent ();

        // This stays null when no layout group matching the selected direction exists under the
        // ScrollRect.
        if (layoutGroupRect == null) {
            Debug.Log (this.gameObject.name + " : Proper LayoutGroup component could not be found, layoutGroupRect is null! Ending script.");
            return;
        }

        // Spawning happens only after every check has passed, and the component then removes
        // itself, so each loader creates one indicator.
        LoadScrollIndicator ();
        DestroyScript ();


    }

    /// <summary>
    /// Finds the layout group of the scroll content for the scroll direction. This function is called from Awake() function.
    /// </summary>
    private void CheckForLayoutComponent () {

        // Get the layout group component of the target content
        targetScrollRect = this.gameObject.GetComponentInParent<ScrollRect> ();

        switch (scrollDirection) {
            case ScrollDirection.leftToRight :
                isHorizontal = true;
                // GetComponentInChildren searches the ScrollRect's object and its descendants and
                // returns the first match.
                if (targetScrollRect.GetComponentInChildren<HorizontalLayoutGroup> () != null) {
                    layoutGroupRect = targetScrollRect.GetComponentInChildren<HorizontalLayoutGroup> ().gameObject.GetComponent<RectTransform> ();
                }
                // The grid layout group is checked after the directional one, so it takes
                // precedence when both are present beneath the ScrollRect.
                if (targetScrollRect.GetComponentInChildren<GridLayoutGroup> () != null) {
                    layoutGroupRect = targetScrollRect.GetComponentInChildren<GridLayoutGroup> ().gameObject.GetComponent<RectTransform> ();

                }
                break;
            case ScrollDirection.topToBottom :
                isHorizontal = false;
                if (targetScrollRect.GetComponentInChildren<VerticalLayoutGroup> () != null) {
                    layoutGroupRect = targetScrollRect.GetComponentInChildren<VerticalLayoutGroup> ().gameObject.GetComponent<RectTransform> ();
                }
                if (targetScrollRect.GetComponentInChildren<GridLayoutGroup> () != null) {
                    layoutGroupRect = targetScrollRect.GetComponentInChildren<GridLayoutGroup> ().gameObject.GetComponent<RectTransform> ();
                }
                break;
        }

    }

    /// <summary>
    /// Loads the ScrollIndicator prefab. This function is called from the Awake() function.
    /// </summary>
    private void LoadScrollIndicator(){

        if (scrollIndicatorPrefab != null) {

            GameObject tempObject = (GameObject)Instantiate (scrollIndicatorPrefab, this.transform.position, this.transform.rotation);
            // Passing false for worldPositionStays keeps the prefab's local layout relative to
            // this parent rather than preserving its world placement.
            tempObject.transform.SetParent (this.transform, false);

            RectTransform tempRect = tempObject.GetComponent<RectTransform> ();
            // A zero anchored position and size delta make the indicator's rect match the area its
            // anchors span inside this object.
            tempRect.anchoredPosition3D = Vector3.zero;
            tempRect.sizeDelta = Vector2.zero;

            // This requires the prefab to carry a ScrollIndicator component, whose Initialize
            // subscribes to the ScrollRect and sets the first arrow state.
            tempObject.GetComponent<ScrollIndicator> ().Initialize (targetScrollRect, layoutGroupRect, isHorizontal);
        }

    }

    /// <summary>
    /// Destroy ScrollIndicatorLoader script
    /// </summary>
    private void DestroyScript(){

        // Only this component is destroyed, at the end of the frame since Destroy is deferred,
        // while the game object and the spawned indicator stay.
        Destroy (this.gameObject.GetComponent<ScrollIndicatorLoader> ());

    }

}
