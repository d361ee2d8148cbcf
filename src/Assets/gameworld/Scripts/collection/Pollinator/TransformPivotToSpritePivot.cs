/*
 * Every frame, including in edit mode, sets the RectTransform pivot to the Image sprite's pivot
 * divided by the sprite's rect size.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TransformPivotToSpritePivot : MonoBehaviour
{
    private Image _image;
    private RectTransform _rectTransform;

    private void Awake()
    {
        _image = GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        var sprite = _image.sprite;
        
        if (sprite == null)
        {
            return;
        }

        // A pivot of (32, 16) in a 64x64 rect gives (0.5, 0.25).
        _rectTransform.pivot = sprite.pivot / sprite.rect.size;
    }
}
