/*
 * Keeps its object across scene loads and exposes it statically once Start runs.
 */
using UnityEngine;

public class LifetimeObject : MonoBehaviour 
{
	void Start () 
	{
        DontDestroyOnLoad(this);
        _instance = gameObject;
	}

	static GameObject _instance;

	public static GameObject Instance
	{
		get { return _instance; }
	}
}
