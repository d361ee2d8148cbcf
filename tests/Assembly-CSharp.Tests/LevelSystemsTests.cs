/*
 * Checks level systems driven by the weather cycle and the level UI: scheduling, skipping and
 * removing weathers, weather-driven events and debuffs, event triggers, tooltips and the quick
 * quest bubble. Weather boots a level whose config already holds the cycle before the
 * WeatherController is added. Make creates a named component, optionally under a parent. The tests
 * wire private fields with Set and advance time with Play.
 */
using System.Collections.Generic;
using game;
using Interactable;
using UI.LevelUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class LevelSystemsTests : GameTest
{
    /// <summary>
    /// Length defaults to 1, which these tests treat as one second of play.
    /// </summary>
    private static WeatherData W(WeatherTypes type, int length = 1) =>
        new WeatherData {Type = type, WeatherCycleLength = length, ActivationEvents = new WeatherActivationEvents()};

    /// <summary>A level whose config holds a weather cycle, as the scene has it before WeatherController.Awake.</summary>
    private static WeatherController Weather(params WeatherData[] cycle)
    {
        Boot();
        Road(5);
        var level = new GameObject("level");
        // The config is filled before the WeatherController is added, so the cycle is already
        // there when it wakes.
        level.AddComponent<CLevelController>().GetLevelConfig().WeatherCycles.AddRange(cycle);
        level.AddComponent<CUnitController>();
        return level.AddComponent<WeatherController>();
    }

    private static T Make<T>(Component parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    [Fact]
    public void L1_WeatherController_CyclesOnScheduleSkipsAndRemoves()
    {
        // With one-second weathers, day holds at 0.9 s and moon by 1.2 s. Skipping moon brings
        // break, and removing break leaves day and moon for the rest of the 3.6 s, giving day,
        // moon, break, day, moon, day.
        var weather = Weather(W(WeatherTypes.DAY), W(WeatherTypes.MOON), W(WeatherTypes.BREAK));
        var seen = new List<WeatherTypes>();
        weather.OnWeatherChange.AddListener(seen.Add);
        Play(0.9f);
        Assert.Equal(WeatherTypes.DAY, weather.ActiveWeather);
        Play(0.3f);
        Assert.Equal(WeatherTypes.MOON, weather.ActiveWeather);
        weather.SkipCurrentWeather();
        Play(0.1f);
        weather.RemoveBreakWeather();
        Play(2.3f);
        Assert.Equal(new[] {WeatherTypes.DAY, WeatherTypes.MOON, WeatherTypes.BREAK, WeatherTypes.DAY, WeatherTypes.MOON,
            WeatherTypes.DAY}, seen);
    }

    [Fact]
    public void L1_OneWeather_StaysUntilDayWeatherIsSet()
    {
        // With a single weather the cycle never moves on. Only SetDayWeather ends moon, firing its
        // OnDisable once.
        var moon = W(WeatherTypes.MOON);
        var weather = Weather(moon);
        var ended = 0;
        moon.ActivationEvents.OnDisable.AddListener(() => ended++);
        Play(5f);
        Assert.Equal(WeatherTypes.MOON, weather.ActiveWeather);
        weather.SetDayWeather();
        Assert.Equal((WeatherTypes.DAY, 1), (weather.ActiveWeather, ended));
    }

    [Fact]
    public void L1_RemovingTheActiveWeather_KeepsTheCycleOrder_AndTheOnlyOneEndsForDay()
    {
        var weather = Weather(W(WeatherTypes.BREAK), W(WeatherTypes.DAY), W(WeatherTypes.MOON));
        var seen = new List<WeatherTypes>();
        weather.OnWeatherChange.AddListener(seen.Add);
        Play(0.5f);
        // Break is removed while it is active, and the cycle goes on in listed order with day and
        // then moon.
        weather.RemoveBreakWeather();
        Play(1.5f);
        Assert.Equal(new[] {WeatherTypes.BREAK, WeatherTypes.DAY, WeatherTypes.MOON}, seen);

        var drought = W(WeatherTypes.DROUGHT);
        weather = Weather(drought);
        var ended = 0;
        drought.ActivationEvents.OnDisable.AddListener(() => ended++);
        Play(0.5f);
        // A lone drought, once removed, ends with day as the weather and one OnDisable.
        weather.RemoveDroughtWeather();
        Play(0.5f);
        Assert.Equal((WeatherTypes.DAY, 1), (weather.ActiveWeather, ended));
    }

    [Fact]
    public void L2_WeatherActivationProcessor_TogglesItsEventsWithTheWeather()
    {
        // Two moons in a row then day. The moon-to-moon change disables and re-enables the events,
        // so 3.5 s log +, then -+, then -, then + for the next moon.
        Weather(W(WeatherTypes.MOON), W(WeatherTypes.MOON), W(WeatherTypes.DAY));
        var processor = Make<WeatherActivationProcessor>();
        var events = new WeatherActivationEvents();
        var log = "";
        events.OnEnable.AddListener(() => log += "+");
        events.OnDisable.AddListener(() => log += "-");
        // TargetWeather and the events are private, so they are written by reflection.
        Set(processor, "TargetWeather", WeatherTypes.MOON);
        Set(processor, "_activationEvents", events);
        Play(3.5f);
        Assert.Equal("+-+-+", log);
    }

    [Fact]
    public void L3_WeatherBuildingDebuff_SlowsTheBarOrBlocksOnBreak()
    {
        Weather(W(WeatherTypes.MOON), W(WeatherTypes.BREAK));
        var house = MakeObject("house", new Vector3(4, 0));
        var work = MakeObject("work", new Vector3(6, 0));
        // The house stays inactive until the building's bar, workplace and IO are set.
        house.gameObject.SetActive(false);
        var building = Make<YankeeBuilding>(house);
        var bar = Make<Image>(Make<CProgressBar>(building));
        Set(bar.GetComponentInParent<CProgressBar>(), "_bar", bar);
        bar.color = Color.green;
        Set(building, "_workplace", work.gameObject.AddComponent<BuildingWorkerController>());
        Set(building, "_buildingIO", house);
        house.gameObject.SetActive(true);

        // Each debuff is an interactable with a one-second init state and a MainImage, set to the
        // weather type it reacts to.
        WeatherBuildingDebuff Debuff(WeatherTypes type)
        {
            var io = MakeObject("debuff", Vector3.zero, State("init", 1));
            io.gameObject.AddComponent<MainImage>();
            var debuff = io.gameObject.AddComponent<WeatherBuildingDebuff>();
            debuff.TargetBuilding = building;
            Set(debuff, "_weatherType", type);
            return debuff;
        }

        var slow = Debuff(WeatherTypes.MOON);
        var block = Debuff(WeatherTypes.BREAK);
        Play(0.2f);
        // At 0.2 s, during moon, only the moon debuff is shown.
        Assert.True(slow.gameObject.activeSelf && !block.gameObject.activeSelf);
        slow.Activate();
        // Activating the slow debuff turns the 5 s work cycle into 10 and the bar red. A second
        // later the debuff is gone and both are back.
        Assert.Equal((10f, Color.red), (building.WorkCycleLength, bar.color));
        Play(1f);
        Assert.False(slow.gameObject.activeSelf);
        Assert.Equal((5f, Color.green), (building.WorkCycleLength, bar.color));
        block.Activate();
        Play(1f);
        // The break debuff blocks the building and disables interaction with the house.
        Assert.True(block.gameObject.activeSelf && building.IsBlocked && house.MouseEvents.IsInteractionDisabled);
    }

    [Fact]
    public void L4_Drought_LengthensTheFieldCooldownDuringDrought()
    {
        Weather(W(WeatherTypes.DROUGHT), W(WeatherTypes.DAY));
        var field = MakeObject("field", Vector3.zero, State("cooldown", 5));
        // The field is tagged Field and the drought object is made its child.
        field.gameObject.tag = "Field";
        var drought = MakeObject("drought", Vector3.zero, State("init", 1)).gameObject.AddComponent<Drought>();
        drought.transform.SetParent(field.transform);
        Play(0.2f);
        Assert.True(drought.gameObject.activeSelf);
        drought.Activate();
        // During drought the 5 s cooldown state reads 15; once the drought object has deactivated
        // it reads 5 again.
        Assert.Equal(15f, field.StatesApi.GetStateByName("cooldown").WorkTime);
        Play(1f);
        Assert.False(drought.gameObject.activeSelf);
        Assert.Equal(5f, field.StatesApi.GetStateByName("cooldown").WorkTime);
    }

    [Fact]
    public void L5_GameEventListener_RelaysAnyTrigger()
    {
        var timed = Make<GameEventTrigger>();
        timed.Delay = 1f;
        var manual = Make<GameEventTrigger>();
        var go = new GameObject("listener");
        // The listener is kept inactive while its subscriptions and OnTrigger are set, so it wakes
        // with them in place.
        go.SetActive(false);
        var listener = go.AddComponent<GameEventListener>();
        listener.Subscribtions = new List<GameEventTrigger> {timed, manual};
        listener.OnTrigger = new UnityEvent();
        var count = 0;
        listener.OnTrigger.AddListener(() => count++);
        go.SetActive(true);
        // The manual trigger fires at once. The timed one, with Delay 1, fires within 1.2 s,
        // bringing the count to 2.
        manual.Activate();
        Assert.Equal(1, count);
        Play(1.2f);
        Assert.Equal(2, count);
    }

    [Fact]
    public void L6_Tooltip_ShowsTheBubbleOnHoverAndManually()
    {
        var level = Level();
        var bubble = Make<BubbleController>();
        var title = Make<Text>(bubble);
        Set(bubble, "_bubble", title.gameObject);
        Set(bubble, "_title", title);
        // The bubble, its title and the level's link to the bubble are private fields, wired by
        // reflection.
        Set(level, "_bubble", bubble);
        var tip = new GameObject("tip", typeof(MouseEvents)) {transform = {position = new Vector3(3, 1)}};
        Set(tip.AddComponent<Tooltip>(), "tooltipTitle", "Well");
        tip.SendMessage("OnMouseEnter");
        // Hover shows the title with the text "Well" at the tip's position (3, 1); exit hides it.
        Assert.Equal((true, "Well", new Vector3(3, 1)), (title.gameObject.activeSelf, title.text, title.transform.position));
        tip.SendMessage("OnMouseExit");
        Assert.False(title.gameObject.activeSelf);
        // ShowManually(1) shows the bubble; 1.2 s later it is hidden again.
        tip.GetComponent<Tooltip>().ShowManually(1f);
        Assert.True(title.gameObject.activeSelf);
        Play(1.2f);
        Assert.False(title.gameObject.activeSelf);
    }

    private static GameObject Row()
    {
        // A row holds a label Text and a slot with an Image and a Text. Depth-first order makes
        // index 1 of the row's Text components the slot text.
        var row = new GameObject("row");
        Make<Text>(row.transform);
        var slot = new GameObject("slot").transform;
        slot.SetParent(row.transform);
        Make<Image>(slot);
        Make<Text>(slot);
        return row;
    }

    [Fact]
    public void L7_QuickQuest_ShowsRowsAndTheButtonPaysRewardsAndSkipsTheWeather()
    {
        // Sixty-second weathers, so no change happens on its own during the test and any switch
        // comes from the quest.
        var weather = Weather(W(WeatherTypes.DAY, 60), W(WeatherTypes.MOON, 60));
        var bubble = new GameObject("bubble", typeof(MouseEvents), typeof(BoxCollider2D)).AddComponent<QuickQuestBubble>();
        bubble.SelfCollider = bubble.GetComponent<BoxCollider2D>();
        bubble.BubbleHolder = new GameObject("holder", typeof(MouseEvents));
        bubble.ImageHolder = new GameObject("images");
        bubble.SelfImage = Make<Image>(bubble);
        bubble.ExclamationImage = Make<Image>(bubble);
        bubble.CompleteButton = Make<Button>(bubble);
        (bubble.NeedRow, bubble.IncomeRow) = (Row(), Row());
        var quests = Make<QuickQuestController>();
        var indicator = Make<WeatherIndicator>();
        Set(indicator, "_questImage", Make<Image>(indicator));
        Set(quests, "weatherIndicator", indicator);
        Set(quests, "quickQuestBubble", bubble);
        // One quest: it needs 3 wood, rewards 5 gold and shows gold as its giver sprite.
        Set(quests, "quests", new List<QuestData>
        {
            new QuestData {questGiverSprite = Gold, requiredResources = new ResourceList {{Wood, 3}}, rewardResources = new ResourceList {{Gold, 5}}}
        });
        Play(0.2f);
        quests.StartNewQuest();
        bubble.BubbleHolder.SendMessage("OnMouseEnter");
        var need = bubble.NeedRow.GetComponentsInChildren<Text>()[1];
        var reward = bubble.IncomeRow.GetComponentsInChildren<Text>()[1];
        // With no wood the need text reads 3 in red and the reward reads 5; the weather indicator
        // shows the quest giver sprite.
        Assert.Equal((true, "3", Color.red, "5"), (bubble.ImageHolder.activeSelf, need.text, need.color, reward.text));
        Assert.Equal(Gold, indicator.GetComponentInChildren<Image>().sprite);
        // Pressing while the quest is unaffordable leaves the button disabled and the exclamation
        // hidden.
        quests.QuestButtonActivate();
        Assert.False(bubble.CompleteButton.interactable || bubble.ExclamationImage.gameObject.activeSelf);
        // Adding the 3 wood enables the button, shows the exclamation and turns the need text
        // white.
        CLevelController.Instance.AddResources(new ResourceList {{Wood, 3}});
        Assert.True(bubble.CompleteButton.interactable && bubble.ExclamationImage.gameObject.activeSelf);
        Assert.Equal(Color.white, need.color);
        // Completing takes the 3 wood, pays 5 gold and skips day to moon.
        quests.QuestButtonActivate();
        Play(0.1f);
        Assert.Equal((0, 5, WeatherTypes.MOON), (Count(Wood), Count(Gold), weather.ActiveWeather));
        // The second StartNewQuest leaves no quest active, with day back as the weather.
        quests.StartNewQuest();
        Play(0.1f);
        Assert.Equal((false, WeatherTypes.DAY), (quests.isQuestActive, weather.ActiveWeather));
    }
}
