/*
 * Runs a queue of quests one at a time. StartNewQuest takes the head of the list, appends a fresh
 * copy to the tail when the quest is repeatable, and shows it. QuestButtonActivate pays the
 * required resources, grants the reward and skips the current weather. An empty list skips the
 * weather instead of starting a quest.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuickQuestController : MonoBehaviour
{
    [HideInInspector] public bool isQuestActive;
    [SerializeField] private List<QuestData> quests;
    [SerializeField] private UI.LevelUI.WeatherIndicator weatherIndicator;
    [SerializeField] private QuickQuestBubble quickQuestBubble;
    [HideInInspector] public QuestData CurrentQuest;

    public void StartNewQuest()
    {
        if (quests.Count == 0)
        {
            isQuestActive = false;
            game.CLevelController.Instance.WeatherController.SkipCurrentWeather();
            return;
        }

        // Taking index 0 and re-appending repeatables makes the list cycle: with [A repeatable, B]
        // the quests run A, B, A, A, and so on.
        CurrentQuest = quests[0].GetCopy();
        quests.RemoveAt(0);
        if (CurrentQuest.IsRepeatable)
            quests.Add(CurrentQuest.GetCopy());
        weatherIndicator.ChangeQuestSprite(CurrentQuest.questGiverSprite);
        quickQuestBubble.SetQuestToShow(CurrentQuest);
        isQuestActive = true;
    }

    public void QuestButtonActivate()
    {
        // Does nothing unless a quest is shown and the player holds enough of its required
        // resources.
        if (!isQuestActive || !IsQuestCanBeMade()) return;
        game.CLevelController.Instance.PayPrice(CurrentQuest.requiredResources);
        game.CLevelController.Instance.AddResources(CurrentQuest.rewardResources, quickQuestBubble.transform.position);
        isQuestActive = false;
        game.CLevelController.Instance.WeatherController.SkipCurrentWeather();
    }

    public bool IsQuestCanBeMade()
    {
        return game.CLevelController.Instance.EnoughResources(CurrentQuest.requiredResources);
    }
}
