/*
 * Asset that pairs a character prefab with a name key and a description key, created from the
 * editor's Create menu.
 */
using Interactable;
using UnityEngine;

namespace game
{
    [CreateAssetMenu(fileName = "CharacterItem", menuName = "CharacterItem", order = 59)]
    public class CharacterItem : ScriptableObject
    {
        [SerializeField] public string NameKey;
        [SerializeField] public string DescKey;
        [SerializeField] public GameObject CharacterPrefab;
    }
}
