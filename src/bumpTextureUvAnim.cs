/*
 * Scrolls _BumpMap and _BumpMap2 in opposite horizontal directions at scrollSpeed units per second
 * of game time.
 */
using UnityEngine;

public class bumpTextureUvAnim : MonoBehaviour
  {
      public float scrollSpeed = 0.5f;

      void Update ()
      {
        float offset = Time.time * scrollSpeed;
        this.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap2", new Vector2 (-offset, 0));
        this.GetComponent<Renderer>().material.SetTextureOffset ("_BumpMap", new Vector2 (offset, 0));   
    }
   }
