/*
 * QuickQuest is an editor-creatable asset that names a quest giver prefab, a sprite, required
 * resources and reward resources. QuestData holds the same values plus a repeat flag as
 * serializable data.
 */
using System;
using game;
using UnityEngine;

[CreateAssetMenu(fileName = "Quest_level_", menuName = "Quick Quest")]
public class QuickQuest : ScriptableObject
{
    [SerializeField] 
    public GameObject questGiverPrefab;

    [SerializeField] 
    public Sprite questGiverSprite;
    [SerializeField] 
    public ResourceList requiredResources;
    [SerializeField] 
    public ResourceList rewardResources;
}

[Serializable]
public class QuestData
{
    public Sprite questGiverSprite;
    public ResourceList requiredResources;
    public ResourceList rewardResources;
    public bool IsRepeatable;

    /// <summary>
    /// Builds a new QuestData from the four fields, assigning each one as is without cloning.
    /// </summary>
    public QuestData GetCopy()
    {
        var copy = new QuestData
                   {
                       questGiverSprite = questGiverSprite,
                       requiredResources = requiredResources,
                       rewardResources = rewardResources,
                       IsRepeatable = IsRepeatable
                   };
        return copy;
    }
}
