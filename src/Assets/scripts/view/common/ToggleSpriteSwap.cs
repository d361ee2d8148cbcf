/*
 * Swaps the toggle graphic's sprite between StateOnSprite and the sprite the image had at Start,
 * following isOn.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleSpriteSwap : Toggle
{
    [SerializeField] public Sprite StateOnSprite;
    
    private Sprite _stateOffSprite;

    protected override void Start()
    {
        base.Start();
        // The sprite assigned at Start becomes the off-state sprite.
        _stateOffSprite = image.sprite;
        image.sprite = isOn ? StateOnSprite : _stateOffSprite;

        onValueChanged.AddListener(delegate (bool val)
        {
            image.sprite = val ? StateOnSprite : _stateOffSprite;
        });
    }
}
