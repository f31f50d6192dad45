/*
 * Component holding a consumable's Thumbnail sprite; its Init method does nothing.
 */
using UnityEngine;

public class Consumable : MonoBehaviour {


    public Sprite Thumbnail;

    public void Init()
    {
    }

}
