/*
 * Caches its Transform on the first GetTransform call, and instantiates prefabs as children of it.
 */
using UnityEngine;

public class AGABehaviour : MonoBehaviour {

	private Transform _transform;

	public Transform GetTransform() {
		if (_transform == null) {
			_transform = transform;
		}

		return _transform;
	}

	public Transform InstantiateChild(Transform prefab) {
		return Instantiate(prefab, GetTransform());
	}
}
