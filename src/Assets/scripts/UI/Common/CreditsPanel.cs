/*
 * Builds a credits list from the localized strings matching "authors" and scrolls it up 100 units
 * per second, resetting to -600 past the end. The first two strings fill the header and body
 * templates. Each later string clones the body template when IsFullName accepts it and the header
 * template otherwise, one spacing lower.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CreditsPanel : MonoBehaviour
{
    public Text HeaderText;
    public Text BodyText;
    public float HeaderSpacing;
    public float BodySpacing;

    private float fullUp;

    private RectTransform textParent;
    private game.TextReplaceController _textReplaceController;

    void Start()
    {
        _textReplaceController = game.GameController.Instance.GetTextReplaceController();
        // Each spacing becomes the configured gap plus the template's height.
        HeaderSpacing += HeaderText.rectTransform.sizeDelta.y;
        BodySpacing += BodyText.rectTransform.sizeDelta.y;
        textParent = HeaderText.transform.parent.GetComponent<RectTransform>();
        textParent.anchoredPosition = new Vector2(0, -600);
        var texts = _textReplaceController.GetStringsContains("authors");
        if (texts.Count < 2) return;
        var UITexts = new List<Text>(texts.Count) {HeaderText, BodyText};
        var delta = HeaderText.rectTransform.anchoredPosition.y - BodySpacing;
        BodyText.rectTransform.anchoredPosition = new Vector2(0, delta);
        for (var i = 2; i < texts.Count; i++)
        {
            var isHeader = !IsFullName(texts[i]);
            delta = delta - (isHeader ? HeaderSpacing : BodySpacing);
            var sourceText = isHeader ? HeaderText : BodyText;
            UITexts.Add(Instantiate(sourceText, textParent));
            UITexts[i].rectTransform.anchoredPosition = new Vector2(0, delta);
            UITexts[i].text = texts[i];
        }

        HeaderText.text = texts[0];
        BodyText.text = texts[1];
        // Scroll limit; e.g. BodySpacing 50 and a last delta of -300 wrap the list once it rises
        // above 350.
        fullUp = BodySpacing - delta;
    }

    private bool IsFullName(string str)
    {
        var indexOfSpace = str.IndexOf(' ');
        if (indexOfSpace < 0 || indexOfSpace + 1 >= str.Length) return false;
        var charAfterSpace = str[indexOfSpace + 1];
        if (char.IsDigit(charAfterSpace)) return false;
        // Accepts a string when the character after its first space is not a digit and is
        // unchanged by ToUpper: "First Last" passes, "sound design" and "Act 2" fail.
        return char.ToUpper(charAfterSpace) == charAfterSpace;
    }

    void Update()
    {
        if (textParent.anchoredPosition.y > fullUp)
            textParent.anchoredPosition = new Vector2(0, -600);
        textParent.anchoredPosition += new Vector2(0, Time.deltaTime * 100);
    }
}
