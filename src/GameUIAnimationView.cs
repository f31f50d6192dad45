/*
 * Drives the Animator on this GameObject through named parameters: a trigger starts the spawn
 * animation, and two booleans pick the table position. The Animator is fetched in Start, so these
 * methods need Start to have run first.
 */
using UnityEngine;

public class GameUIAnimationView : MonoBehaviour
{
    private Animator _animator;
    
    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void TriggerFortuneSpawning()
    {
        Debug.LogFormat("SetFortuneSpawning");
        _animator.ResetTrigger("triggerSpawn");
        _animator.SetTrigger("triggerSpawn");
    }

    [ContextMenu("FakeStartFortuneSpawn")]
    void FakeStartFortuneSpawn()
    {
        TriggerFortuneSpawning();
    }

    public void MoveTableRight()
    {
        // Each move sets both flags, so at most one is true; both false means center.
        _animator.SetBool("tableMoveRight", true);
        _animator.SetBool("tableMoveLeft", false);
    }

    public void MoveTableLeft()
    {
        _animator.SetBool("tableMoveRight", false);
        _animator.SetBool("tableMoveLeft", true);
    }

    public void MoveTableCenter()
    {
        _animator.SetBool("tableMoveRight", false);
        _animator.SetBool("tableMoveLeft", false);
    }

    public void ResetView()
    {
        // Drops a spawn trigger that has not yet been consumed, and leaves the table flags as they
        // are.
        _animator.ResetTrigger("triggerSpawn");
    }
}
