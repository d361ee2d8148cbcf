/*
 * Data for a cartoon sequence: an asset holding an animation prefab and an ordered list of frames.
 * Each frame has a translation key, an animator trigger that defaults to "Next", and speech-bubble
 * placements, each with a type.
 */
using System;
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
    [Serializable]
    public class CartoonFrame
    {
        public string TranslationKey;
        public string AnimatorTrigger = "Next";
        public List<BubbleData> Bubbles;
    }
    
    [Serializable]
    public class BubbleData
    {
        public CCartoonScene.BubbleType Type;
        public Vector2 BubblePos;
    }
    
    [CreateAssetMenu(fileName = "CartoonSO", menuName = "CartoonSO", order = 60)]
    public class CartoonSO : ScriptableObject
    {
        public GameObject AnimationPrefab;
        public List<CartoonFrame> Frames;
    }
}
