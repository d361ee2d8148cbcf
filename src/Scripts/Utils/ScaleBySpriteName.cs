/*
 * Each frame, sets the element's uniform scale to a number read from its sprite's name. The x sign
 * is preserved and z is left untouched.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Scales Canvas Element by Extracting Scale Factor From Sprite Name.<para />
/// Place float num in sprite name after ':' symbol.<para />
/// e.g. { icon_potion_correctness:2.19 }
/// </summary>
[ExecuteInEditMode]
public class ScaleBySpriteName : MonoBehaviour
{
    float _scaleFactor = 1.0f;
    Image _image;
    RectTransform _rectTransform;
    string _lastSpriteName;

    void Awake()
    {
        // The component needs an Image and a RectTransform on the same object. ExecuteInEditMode
        // means this also runs in the editor.
        _image = GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        Sprite sprite = _image.sprite;
        if (sprite == null)
            return;

        // The name is parsed only when the sprite changes. The parsed factor is reapplied every
        // frame, so other changes to the scale are overwritten.
        if (sprite.name != _lastSpriteName)
        {
            _lastSpriteName = sprite.name;
            var match = Regex.Match(_lastSpriteName, @":([-+]?[0-9]*\.?[0-9]+)");
            // Takes the first number after a ':'. A name with no match gives 1. InvariantCulture
            // makes '.' the decimal separator.
            if (match.Success) _scaleFactor = Convert.ToSingle(match.Groups[1].Value, CultureInfo.InvariantCulture);
            else _scaleFactor = 1.0f;
        }
        // Keeps horizontal mirroring. Sign returns 1 for zero. For example, x = -1 with factor 2
        // gives (-2, 2, z).
        float sign = Mathf.Sign(_rectTransform.localScale.x);
        _rectTransform.localScale = new Vector3(_scaleFactor * sign, _scaleFactor, _rectTransform.localScale.z);
    }
}
