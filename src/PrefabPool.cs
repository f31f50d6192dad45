/*
 * Keeps pools of inactive prefab instances, keyed by a type string, under one persistent
 * "PrefabPool" object that Instance creates lazily. CreatePool registers a prefab and fills a
 * stack with disabled copies, either at once or a few per frame through BatchedPoolCreation, then
 * raises PoolCreatedEvent. GetFromPool pops and activates an instance, and instantiates a new one
 * when the stack is empty. ReleaseToPool deactivates an object, reparents it under the pool and
 * pushes it back. Instance must be read before any other member, because its getter is what
 * creates the shared dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabPool : MonoBehaviour {
	private static Transform _pool;

	private static Dictionary<string, Object> _prefabTypes;
	private static Dictionary<string, Stack<GameObject>> _pooledObjects;

	private static PrefabPool _instance;
	/// <summary>
	/// The first read builds the root transform, both dictionaries and the component together, so
	/// the static state is only usable after this getter has run once.
	/// </summary>
	public static PrefabPool Instance {
		get {
			if (_instance == null) {
				_pool = new GameObject("PrefabPool").transform;
				_prefabTypes = new Dictionary<string, Object>();
				_pooledObjects = new Dictionary<string, Stack<GameObject>>();
				_instance = _pool.gameObject.AddComponent<PrefabPool>();
				DontDestroyOnLoad(_instance);
			}

			return _instance;
		}
	}

	public event PoolCreatedDelegate PoolCreatedEvent;
	public delegate void PoolCreatedDelegate(string aType);
	/// <summary>
	/// Upper bound on instances created per frame; a pool of this size or smaller (for example 2)
	/// is filled synchronously and raises PoolCreatedEvent before CreatePool returns.
	/// </summary>
	private int _createPrefabsPerFrame = 2;

	public bool DoesPoolExist(string aType) {
		return _prefabTypes.ContainsKey(aType);
	}

	public void CreatePool(string aType, Object aPrefab, int aInitialSize) {
		if (!_prefabTypes.ContainsKey(aType)) {
			_prefabTypes[aType] = aPrefab;
		} else {
			Debug.LogWarning("PrefabPool.CreatePool (): Trying to create a prefab pool twice (" + aType + ")");
		}

		// A second CreatePool for an existing type keeps the first registered prefab, but still
		// tops the existing stack up to aInitialSize using the newly passed aPrefab.
		if (!_pooledObjects.ContainsKey(aType)) {
			_pooledObjects[aType] = new Stack<GameObject>(aInitialSize);
		}

		if (aInitialSize <= _createPrefabsPerFrame) {
			while (_pooledObjects[aType].Count < aInitialSize) {
				CreatePrefab(aType, aPrefab);
			}

			if (PoolCreatedEvent != null)
				PoolCreatedEvent(aType);
		} else {
			// Larger pools fill over several frames, so callers should wait for PoolCreatedEvent
			// before counting on the full size.
			StartCoroutine(BatchedPoolCreation(aType, aPrefab, aInitialSize));
		}
	}

	public void DestroyPool(string aType) {
		if (!_prefabTypes.ContainsKey(aType)) {
			Debug.LogWarning("PrefabPool.DestroyPool (): Trying to destroy a prefab type that does not exist! (" + aType + ")");
		} else {
			_prefabTypes.Remove(aType);
		}

		if (!_pooledObjects.ContainsKey(aType)) {
			Debug.LogWarning("PrefabPool.DestroyPool (): Trying to destroy a pool that does not exist! (" + aType + ")");
		} else {
			// Only instances currently sitting in the stack are destroyed; objects handed out by
			// GetFromPool are left alone.
			while (_pooledObjects[aType].Count > 0) {
				GameObject _object = _pooledObjects[aType].Pop();
				Destroy(_object);
			}
			_pooledObjects.Remove(aType);
		}
	}

	public GameObject GetFromPool(string aType) {
		if (!_pooledObjects.ContainsKey(aType)) {
			Debug.LogError("PrefabPool.GetFromPool (): Trying to get an object of type " + aType + " from pool, but given type does not exist!");
			return null;
		}

		GameObject _object = null;

		if (_pooledObjects[aType].Count > 0) {
			_object = _pooledObjects[aType].Pop();
		} else {
			// The pool grows on demand: the new object is not pushed here, and only joins the
			// stack once it is released.
			Debug.LogWarning("PrefabPool.GetFromPool (): Pool for type " + aType + " has no prefabs available, creating a new prefab.");
			if (_prefabTypes.ContainsKey(aType)) {
				_object = CreateFromPrefab(_prefabTypes[aType]);
			} else {
				Debug.LogError("Trying to create a new object of type " + aType + ", but that type doesn't exist!");
				return null;
			}
		}

		if (_object != null) {
			_object.SetActive(true);
		}

		return _object;
	}

	public GameObject GetFromPoolAndParent(string aType, GameObject aParent) {
		GameObject _object = GetFromPool(aType);

		if (_object != null && aParent != null) {
			Transform _t = _object.transform;
			// Assigning parent keeps the world position, so the local values are reset afterwards
			// to put the object at the parent's origin.
			_t.parent = aParent.transform;
			_t.localPosition = Vector3.zero;
			_t.localRotation = Quaternion.identity;
			_t.localScale = Vector3.one;

			_object.gameObject.layer = aParent.layer; //Because we parenting, need to apply same layer to be able to see it on camera

		}
		return _object;
	}

	public void ReleaseToPool(string aType, GameObject aObject) {
		if (!_pooledObjects.ContainsKey(aType)) {
			Debug.LogError("PrefabPool.ReleaseToPool (): Trying to release an object to pool type " + aType + ", which does not exist.");
		} else {
			//Make sure this object doesn't have any references to it anywhere before release! We are about to take it off screen and re-use it!
			//Instead parent it to the pool transform
			aObject.transform.parent = _pool;

			// The object is not checked against the type it came from, so the caller must pass the
			// same aType it was taken with.
			aObject.SetActive(false);
			_pooledObjects[aType].Push(aObject);
		}
	}

	public void PrintContentReport() {
		Debug.Log("***** PREFAB POOL REPORT *****");
		string _types = string.Empty;
		foreach (string _type in _prefabTypes.Keys) {
			_types += _type + ", ";
		}

		foreach (string _key in _pooledObjects.Keys) {
			Debug.Log(_key + ": " + _pooledObjects[_key].Count + " objects.");
		}
	}

	#region Coroutines

	/// <summary>
	/// Creation will be batched in order not to hog all the allocations in one frame, which causes lag spikes when creating large pools.
	/// </summary>
	/// <returns>The pool creation.</returns>
	/// <param name="aType">A type.</param>
	/// <param name="aPrefab">A prefab.</param>
	/// <param name="aAmount">A amount.</param>
	private IEnumerator BatchedPoolCreation(string aType, Object aPrefab, int aAmount) {
		while (_pooledObjects[aType].Count < aAmount) {
			// Example: aAmount 5 on an empty stack creates batches of 2, 2 and 1 over three
			// frames, and the event fires on the following resume.
			int _batchSize = Mathf.Min(_createPrefabsPerFrame, aAmount - _pooledObjects[aType].Count);
			while (_batchSize > 0) {
				CreatePrefab(aType, aPrefab);
				_batchSize--;
			}
			yield return null;
		}

		if (PoolCreatedEvent != null)
			PoolCreatedEvent(aType);
	}

	private void CreatePrefab(string aType, Object aPrefab) {
		GameObject _object = CreateFromPrefab(aPrefab);
		_pooledObjects[aType].Push(_object);
		_object.transform.SetParent(_pool);
	}

	private GameObject CreateFromPrefab(Object aPrefab) {
		GameObject _object = Instantiate(aPrefab) as GameObject;
		Transform _t = _object.transform;
		_t.localPosition = Vector3.zero;
		_t.localRotation = Quaternion.identity;
		_t.localScale = Vector3.one;
		// New instances start disabled, so they stay hidden until GetFromPool activates them.
		_object.SetActive(false);
		return _object;
	}
	#endregion
}
