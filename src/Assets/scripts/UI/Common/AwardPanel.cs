/*
 * Shows an award and fades it in or out using unscaled time, so the fades still run when
 * Time.timeScale is zero. SetAward looks up the title under the translation key plus "_name" and
 * the description under the key itself. Show and Hide are coroutines the caller must start.
 */
using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.UI;

public class AwardPanel : MonoBehaviour
{
    public Image AwardImage;
    public Text AwardTitle;
    public Text AwardDescription;
    public CanvasGroup CanvasGroup;

    public float ShowAnimationTime = 1f;
    public float HideAnimationTime = 1f;

    public void SetAward(AwardInfo info)
    {
        if (info == null)
        {
            Debug.LogError("Ward info is null");
            return;
        }
        var textController = GameController.Instance.GetTextReplaceController();
        AwardImage.sprite = info.AwardSprite;
        AwardTitle.text = textController.GetTextByKey(info.TranslationKey+"_name");
        AwardDescription.text = textController.GetTextByKey(info.TranslationKey);
    }

    public IEnumerator Show()
    {
        var timePassed =0f;
        gameObject.SetActive(true);
        while (timePassed < ShowAnimationTime)
        {
            timePassed += Time.unscaledDeltaTime;
            // Alpha rises linearly; e.g. with ShowAnimationTime 1 and 0.25 s frames, it goes 0.25,
            // 0.5, 0.75, 1.
            CanvasGroup.alpha = timePassed / ShowAnimationTime;
            // A zero realtime wait resumes on the next frame whatever the timeScale.
            yield return new WaitForSecondsRealtime(0);
        }

        CanvasGroup.alpha = 1f;
    }

    public IEnumerator Hide()
    {
        var timePassed =0f;
        while (timePassed < HideAnimationTime)
        {
            timePassed += Time.unscaledDeltaTime;
            CanvasGroup.alpha = 1f - timePassed / HideAnimationTime;
            yield return new WaitForSecondsRealtime(0);
        }

        CanvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }
}
