/*
 * Holds one transform snapshot: position, rotation, scale, a hidden flag and a float index.
 */
using UnityEngine;

public struct InterpolateObject
{
	public float index;
	public bool hidden;
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 localScale;
}
