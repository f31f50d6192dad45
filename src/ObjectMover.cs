/*
 * Moves a GameObject toward a target, either through iTween or through its own coroutine, and
 * reports progress through a busy flag. Awake can spawn a prefab as a child at the object's pose.
 * Both move paths set the flag before starting. OnTweenComplete clears the flag and can deactivate
 * the object.
 */
using UnityEngine;
using System.Collections;

public class ObjectMover : MonoBehaviour 
{

    public const float ANIMATION_LENGTH = 1;

    public GameObject CardPrefab;
    public Transform MoveTarget;
    public bool DisableOnComplete;
    public iTween.EaseType EaseType;
    public float AnimationLength;

    private void Awake()
    {
        if (CardPrefab != null)
        {
            GameObject go = Instantiate(CardPrefab);
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            // World position and rotation are set before parenting, and SetParent keeps the world
            // pose by default, so the spawned object matches this one.
            go.transform.SetParent(transform);
        }
    }

    private void OnDisable()
    {
        iTween.Stop(gameObject);
    }

    public bool _tweenBusy = false;
    public bool IsBusy
    {
        get
        {
            return _tweenBusy;
        }
    }

    [ContextMenu("MoveToTarget")]
    public void MoveToTarget(bool aMoveWithoutAnimation = false)
    {
        // Only the position tween uses EaseType and the completion callback; the rotation and
        // scale tweens below have neither, so IsBusy follows the move alone.
        MoveToTarget(MoveTarget.position, aMoveWithoutAnimation);

        // animate rotation and scale too. not dependent on original rotation and scale
        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", MoveTarget.rotation.eulerAngles,
            "time", AnimationLength
        ));
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", MoveTarget.lossyScale,
            "time", AnimationLength
        ));
    }

    public void MoveToTarget(Vector3 aPosition, bool aMoveWithoutAnimation = false)
    {
        _tweenBusy = true;
        // iTween calls OnTweenComplete by name when the move ends, and that call clears the busy
        // flag.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", aPosition,
            "time", AnimationLength,
            "easetype", EaseType,
            "oncomplete", "OnTweenComplete"
        ));

    }
    public void MoveToTarget2()
    {
        _tweenBusy = true;
        StartCoroutine(MoveToTarget2Coroutine());
    }

    IEnumerator MoveToTarget2Coroutine()
    {
        // Unscaled time keeps the move running when Time.timeScale is 0.
        float startTime = Time.unscaledTime;
        while (true)
        {
            float elapsed = Time.unscaledTime - startTime;
            elapsed = Mathf.Clamp(elapsed, 0, AnimationLength);
            float perc = elapsed / AnimationLength;

            // Each frame lerps from the current pose by a growing fraction, so the motion eases
            // out; at the full length the fraction reaches 1 and the pose lands exactly on the
            // target. Example: with a length of 1, at 0.5 s each frame covers half the remaining
            // distance.
            transform.position = Vector3.Lerp(transform.position, MoveTarget.position, perc);
            transform.rotation = Quaternion.Slerp(transform.rotation, MoveTarget.rotation, perc);
            transform.localScale = Vector3.Slerp(transform.localScale, MoveTarget.localScale, perc);

            if (elapsed >= AnimationLength)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        OnTweenComplete();
    }

    private void OnTweenComplete()
    {
        if (DisableOnComplete)
        {
            gameObject.SetActive(false);
        }
        _tweenBusy = false;
    }
}
