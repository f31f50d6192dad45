using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a reference to a chips label; it does no work of its own.
/// </summary>
public class OwnChipsBar : MonoBehaviour {
    public Text ChipsText;
    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }
}
