/*
 * Scrolls the main texture diagonally by shifting both UV offsets together each frame.
 */
using UnityEngine;

public class Animated_texture : MonoBehaviour
{
    public float scrollSpeed = 0.5f;
    public float offset;

    public virtual void Update()
    {
        // At the default speed of 0.5, the offset grows by 0.05 per second.
        offset += Time.deltaTime * scrollSpeed / 10.0f;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, offset));
    }
}
