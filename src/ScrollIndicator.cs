/*
 * Shows or hides a pair of arrow images to signal whether a ScrollRect's content can still scroll
 * in each direction along one axis. Initialize receives the ScrollRect, the content's
 * RectTransform and the axis, then subscribes ChangeIndications to the ScrollRect's value changes
 * so every scroll re-evaluates the arrows. ChangeIndications only touches the image pair for the
 * chosen axis.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollIndicator : MonoBehaviour {

    // Variables
    public Image leftToRightBackwardImage;
    public Image leftToRightForwardImage;

    public Image topToBottomBackwardImage;
    public Image topToBottomForwardImage;

    /// <summary>
    /// These fields are set only by Initialize, and ChangeIndications dereferences them, so it must
    /// not run before Initialize.
    /// </summary>
    private ScrollRect targetScrollRect;
    private RectTransform layoutGroupRect;
    /// <summary>
    /// This is the ScrollRect's own RectTransform, whose size is the area the content size is
    /// compared against.
    /// </summary>
    private RectTransform targetRect;
    private bool isHorizontal;

    /// <summary>
    /// Initialize the ScrollIndicator script. This function is called from the ScrollIndicatorLoader.cs script.
    /// </summary>
    /// <param name="tempTargetScrollRect">Target scroll rect.</param>
    /// <param name="tempLayoutGroupRect">Layout group rect.</param>
    /// <param name="tempIsHorizontal">If set to <c>true</c> [temporary is horizontal].</param>
    public void Initialize(ScrollRect tempTargetScrollRect,RectTransform tempLayoutGroupRect, bool tempIsHorizontal){

        targetScrollRect = tempTargetScrollRect;
        layoutGroupRect = tempLayoutGroupRect;
        isHorizontal = tempIsHorizontal;
        targetRect = targetScrollRect.GetComponent<RectTransform> ();

        targetScrollRect.onValueChanged.AddListener (ChangeIndications);
        // Evaluating once immediately makes the arrows match the starting position before the user
        // scrolls.
        ChangeIndications (targetScrollRect.normalizedPosition);
    
    }

    public void ChangeIndications(Vector2 sliderPosition){

        // Change visibility appropriately
        if (isHorizontal) {
            // Content that fits, including content of exactly equal width, cannot scroll, so both
            // arrows are hidden whatever the position.
            if (layoutGroupRect.rect.width <= targetRect.rect.width) {
                leftToRightForwardImage.enabled = false;
                leftToRightBackwardImage.enabled = false;
            }
            if (layoutGroupRect.rect.width > targetRect.rect.width) {
                // Positions within 0.01 of either end count as that end. For example, content 1200
                // wide in an 800 wide ScrollRect shows both arrows at x 0.5 and only the forward
                // arrow at x 0.005.
                if (sliderPosition.x <= 0.01f) {
                    leftToRightForwardImage.enabled = true;
                    leftToRightBackwardImage.enabled = false;
                } else if (sliderPosition.x >= 0.99f) {
                    leftToRightForwardImage.enabled = false;
                    leftToRightBackwardImage.enabled = true;
                } else if (sliderPosition.x > 0.01f && sliderPosition.x < 0.99f) {
                    leftToRightForwardImage.enabled = true;
                    leftToRightBackwardImage.enabled = true;
                
                }
            }
        
        } else if (isHorizontal == false) {
            if (layoutGroupRect.rect.height <= targetRect.rect.height) {
                topToBottomForwardImage.enabled = false;
                topToBottomBackwardImage.enabled = false;
            }
            if (layoutGroupRect.rect.height > targetRect.rect.height) {
                // The vertical normalized position runs from 1 at the top to 0 at the bottom, so
                // near 0 only the backward arrow shows and near 1 only the forward arrow shows.
                if (sliderPosition.y <= 0.01f) {
                    topToBottomForwardImage.enabled = false;
                    topToBottomBackwardImage.enabled = true;
                } else if (sliderPosition.y >= 0.99f) {
                    topToBottomForwardImage.enabled = true;
                    topToBottomBackwardImage.enabled = false;
                } else if (sliderPosition.y > 0.01f && sliderPosition.y < 0.99f) {
                    topToBottomForwardImage.enabled = true;
                    topToBottomBackwardImage.enabled = true;
                
                }
            }
        }
    
    }
}
