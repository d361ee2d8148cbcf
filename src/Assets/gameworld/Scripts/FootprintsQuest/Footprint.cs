/*
 * Drives a footprint's two fading target objects: target 0 gets the active sprite and target 1 the
 * inactive one. Showing fades target 0 in, and highlighting fades target 1 in while fading target
 * 0 out.
 */
using Game.Tweens;
using UnityEngine;

public class Footprint : MonoBehaviour
{
    FadeInTween tween;
    
    void Awake()
    {
        tween = GetComponent<FadeInTween>();
        // Both targets start switched off until a show or highlight call.
        tween.SwitchTargetObjects(false);
    }

    public void SetFootprintSprites(Sprite inactive, Sprite active)
    {
        tween.TargetObjects[0].GetComponent<SpriteRenderer>().sprite = active;
        tween.TargetObjects[1].GetComponent<SpriteRenderer>().sprite = inactive;
    }

    public void ShowFootprint() => tween.EnableAndFadeIn(0);
    public void HighlightFootprint()
    {
        tween.EnableAndFadeIn(1);
        tween.FadeOutAndDisable(0);
    }
}
