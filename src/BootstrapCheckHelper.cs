/*
 * Reports whether a LifetimeObject has registered its static instance.
 */
using UnityEngine;


public class BootstrapCheckHelper : MonoBehaviour {

    public bool Disabled;

    private void Awake()
    {
    }

    bool HasGameStartedFromBootstrap()
    {
        return LifetimeObject.Instance != null;
    }
}
