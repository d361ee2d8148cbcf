/*
 * Swaps this object's sprite, either by index into a serialized list or directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteChanger : MonoBehaviour
{
    [SerializeField] private List<Sprite> sprites = new List<Sprite>();
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetSprite(int index)
    {
        // An index at or past the list's length leaves the sprite unchanged.
        if (index < sprites.Count)
            spriteRenderer.sprite = sprites[index];
    }

    public void SetSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }
}
