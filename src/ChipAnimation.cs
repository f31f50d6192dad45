using UnityEngine;

public class ChipAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 rotation = new Vector3();
        // All three axes share one angle, so the chip tumbles at Multiplier degrees per second.
        rotation.x = rotation.y = rotation.z = Time.time * Multiplier;
        transform.eulerAngles = rotation;
	}
    public float Multiplier;
}
