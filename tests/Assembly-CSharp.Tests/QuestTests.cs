/*
 * Tests the quest and minigame components on bare objects. Obj builds objects whose states each
 * last one second, New builds components, and Set and Get reach private fields. Each test drives a
 * quest with NextState, Roll, Click or Play and asserts on states, events, sprites and results.
 * Faces supplies six die sprites; a sprite's index in that list plus one is its pip count. Holder
 * builds footprint chain hierarchies, while Pose, Battle and Pick set up and play the dancing
 * battle minigame, whose intro dialog and help panel are closed before play starts.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Game.Tweens;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests : GameTest
{
    /// <summary>
    /// The first state name is also the object's name, so an object's starting state is the first
    /// name passed.
    /// </summary>
    static InteractableObject Obj(params string[] states) =>
        MakeObject(states[0], Vector3.zero, states.Select(s => State(s, 1f)).ToArray());

    /// <summary>
    /// Parenting comes after placement. SetParent keeps world position by default, so the component
    /// stays at (x, 0) under any parent, and a null parent leaves it at the root.
    /// </summary>
    static T New<T>(Transform parent = null, float x = 0f) where T : Component
    {
        var c = new GameObject(typeof(T).Name, typeof(T)) {transform = {position = new Vector3(x, 0f)}}.GetComponent<T>();
        c.transform.SetParent(parent);
        return c;
    }

    static List<Sprite> Faces() => Enumerable.Range(1, 6).Select(i => new Sprite {name = "" + i}).ToList();

    [Fact]
    public void Q1_DucksQuest_moves_on_the_ducks_of_the_called_colour()
    {
        var red = Obj("red", "swim");
        var green = Obj("green", "swim");
        var quest = New<DucksQuest>();
        quest.Ducks.AddRange(new[] {red, green});

        // Only the red duck moves from its first state "red" to "swim"; the green one keeps
        // "green".
        quest.Activate("red");
        Assert.Equal("swim", red.CurrentStateData.StateName);
        Assert.Equal("green", green.CurrentStateData.StateName);
    }

    [Fact]
    public void Q2_LampsQuest_completes_when_the_lamps_show_the_required_colours()
    {
        var lamps = new[] {Obj("off", "red", "green"), Obj("off", "red", "green")};
        var quest = New<LampsQuest>();
        quest.Lamps.AddRange(lamps);
        quest.RequiredColors.AddRange(new[] {LampsQuest.LampColors.Green, LampsQuest.LampColors.Red});
        var done = 0;
        quest.OnQuestCompleted.AddListener(() => done++);
        Play(0.1f);

        // After one step each, both lamps show red, which must not complete the quest. One more
        // step turns the second lamp green, and red and green match the required colours, so
        // completion fires once.
        lamps[0].StatesApi.NextState();
        lamps[1].StatesApi.NextState();
        Assert.Equal(0, done);
        lamps[1].StatesApi.NextState();
        Assert.Equal(1, done);
    }

    [Fact]
    public void Q3_SingleDiceQuest_rolls_the_sixth_face_and_its_award()
    {
        Boot();
        var dice = Obj("roll");
        var quest = dice.gameObject.AddComponent<SingleDiceQuest>();
        var award = ScriptableObject.CreateInstance<AwardInfo>();
        award.Name = AwardType.COLLECTABLE;
        dice.gameObject.AddComponent<AwardsInterface>().Award = award;
        var faces = Faces();
        var face = dice.gameObject.AddComponent<SpriteRenderer>();
        Set(quest, "diceSprites", faces);
        Set(quest, "spriteChangeRenderer", face);
        Set(quest, "requiredNumber", 6);
        Set(quest, "deadlineCount", 100);
        var rolled = false;
        quest.OnRequiredNumberRolled.AddListener(() => rolled = true);
        Play(0.1f);

        // Rolls are repeated until the required 6 comes up, at most 50 times. The test then checks
        // face index 5, the completed COLLECTABLE award and disabled interaction.
        for (var i = 0; i < 50 && !rolled; i++) quest.Roll();
        Assert.True(rolled);
        Assert.Same(faces[5], face.sprite);
        Assert.True(GameController.Instance.GetAwardsController().IsAwardCompleted(AwardType.COLLECTABLE));
        Assert.True(dice.MouseEvents.IsInteractionDisabled);
    }

    [Fact]
    public void Q4_GongsQuest_resets_gongs_rung_out_of_order_and_opens_on_the_right_order()
    {
        var door = Obj("shut", "open");
        door.CurrentStateData.ManualTimeState = true;
        var quest = door.gameObject.AddComponent<GongsQuest>();
        var gongs = new[] {Obj("rest", "rung"), Obj("rest", "rung")};
        gongs[0].StatesApi.GetStates[1].ManualTimeState = gongs[1].StatesApi.GetStates[1].ManualTimeState = true;
        quest.QuestInteractions.AddRange(gongs);
        Play(0.1f);

        // The gongs are rung out of order, second before first. After 1.5 seconds both are
        // expected to have no current state, and the door stays shut.
        gongs[1].StatesApi.NextState();
        gongs[0].StatesApi.NextState();
        Play(1.5f);
        Assert.All(gongs, g => Assert.Null(g.CurrentStateData));
        Assert.Equal("shut", door.CurrentStateData.StateName);

        foreach (var gong in gongs) gong.ResetMe();
        gongs[0].StatesApi.NextState();
        gongs[1].StatesApi.NextState();
        Play(1.5f);
        Assert.Equal("open", door.CurrentStateData.StateName);

        // Ringing a gong again after the door opened must not change the door.
        gongs[0].ResetMe();
        gongs[0].StatesApi.NextState();
        Assert.Equal("open", door.CurrentStateData.StateName);
    }

    [Fact]
    public void Q5_DiceBattleQuest_the_player_wins_with_more_pips_at_the_deadline()
    {
        // New<InteractionController> gives the quest the InteractionController that the test later
        // checks for disabled interaction.
        var quest = New<InteractionController>().gameObject.AddComponent<DiceBattleQuest>();
        var faces = Faces();
        SpriteChanger Die()
        {
            var die = New<SpriteRenderer>().gameObject.AddComponent<SpriteChanger>();
            Set(die, "sprites", faces);
            return die;
        }

        var dice = new[] {Die(), Die(), Die(), Die()};
        var light = New<SpriteRenderer>();
        light.color = Color.clear;
        // The first two dice belong to the player and the last two to the enemy. The single
        // highlight starts fully transparent, so an alpha of 1 shows the win was displayed.
        Set(quest, "playerDices", dice.Take(2).ToList());
        Set(quest, "enemyDices", dice.Skip(2).ToList());
        Set(quest, "playerHighlights", new List<SpriteRenderer> {light});
        Set(quest, "animationTime", 0.5f);
        var wins = 0;
        quest.OnPlayerWins.AddListener(() => wins++);
        Play(0.1f);

        quest.Roll();
        Play(2f);
        // Sums pips as list index + 1. For example, faces 6 and 3 give 6 + 3 = 9.
        int Pips(IEnumerable<SpriteChanger> d) => d.Sum(x => faces.IndexOf(x.GetComponent<SpriteRenderer>().sprite) + 1);
        Assert.Equal(1, wins);
        Assert.True(Pips(dice.Take(2)) > Pips(dice.Skip(2)));
        Assert.Equal(1f, light.color.a);
        Assert.True(quest.GetComponent<InteractionController>().IsInteractionDisabled);
        var sixes = 0;
        // The loop's increment step runs Play(1f) after each of 20 rolls. Over those rolls at
        // least one six must come up on some die.
        for (var i = 0; i < 20; i++, Play(1f))
        {
            quest.Roll();
            sixes += dice.Count(d => d.GetComponent<SpriteRenderer>().sprite == faces[5]);
        }

        Assert.True(sixes > 0);
    }

    /// <summary>
    /// Builds a holder under the activator with the given number of chains. Each chain has one
    /// "walk" state and a FadeInTween with two sprite targets, plus Footprint and FootprintsChain
    /// components.
    /// </summary>
    static FootprintsChainsHolder Holder(Transform activator, int chains)
    {
        var holder = New<FootprintsChainsHolder>(activator);
        for (var i = 0; i < chains; i++)
        {
            var chain = New<StateController>(holder.transform);
            chain.GetStates.Add(State("walk", 1f));
            var tween = New<FadeInTween>(chain.transform);
            tween.TargetObjects.AddRange(new[] {New<SpriteRenderer>(tween.transform).gameObject, New<SpriteRenderer>(tween.transform).gameObject});
            tween.gameObject.AddComponent<Footprint>();
            chain.gameObject.AddComponent<FootprintsChain>();
        }

        return holder;
    }

    [Fact]
    public void Q6_Footprints_show_chain_after_chain_and_the_next_holder_only_when_one_is_done()
    {
        var activator = New<FootprintHoldersActivator>();
        var holders = new[] {Holder(activator.transform, 2), Holder(activator.transform, 1)};
        // Chains are collected in hierarchy order, including inactive ones. Indexes 0 and 1 belong
        // to the first holder and index 2 to the second.
        var chains = activator.GetComponentsInChildren<StateController>(true);
        Play(0.1f);
        Assert.All(chains, c => Assert.False(c.gameObject.activeSelf));

        activator.ActivateNewChain();
        Play(1f);
        var print = chains[0].GetComponentInChildren<FadeInTween>().TargetObjects[0];
        Assert.True(print.activeSelf);
        Assert.Equal(1f, print.GetComponent<SpriteRenderer>().color.a);

        // Ending the first chain's only state shows the second chain while the second holder is
        // still inactive. Only ending the first holder's last chain activates the next holder.
        chains[0].NextState();
        Assert.True(chains[1].gameObject.activeSelf);
        Assert.False(holders[1].IsActive);

        chains[1].NextState();
        Assert.True(holders[1].IsActive);
        Assert.True(chains[2].gameObject.activeSelf);
    }

    [Fact]
    public void Q7_PrefabSpawner_spawns_a_hidden_copy_at_its_place_and_shows_it()
    {
        var spawner = New<PrefabSpawner>(null, 3f);
        Set(spawner, "prefab", EngineLoop.NewPrefab("bush"));

        // The spawned copy is the spawner's first child. It starts hidden at the spawner's
        // position, x = 3, until ActivateCurrentPrefab shows it.
        spawner.SpawnNewPrefab();
        var bush = spawner.transform.GetChild(0).gameObject;
        Assert.False(bush.activeSelf);
        Assert.Equal(spawner.transform.position, bush.transform.position);
        spawner.ActivateCurrentPrefab();
        Assert.True(bush.activeSelf);
    }

    static Pose Pose(string name)
    {
        var pose = ScriptableObject.CreateInstance<Pose>();
        // The active sprite's name adds "!", so a correctly matched card turns a target's name
        // from "a" into "a!".
        pose.inactiveSprite = new Sprite {name = name};
        pose.activeSprite = new Sprite {name = name + "!"};
        return pose;
    }

    static DancingBattleController Battle(float duration)
    {
        Boot();
        var battle = New<DancingBattleController>();
        New<Transform>(battle.transform).name = "fireworks";
        var belt = New<Transform>();
        var card = EngineLoop.NewPrefab("card");
        card.AddComponent<BoxCollider2D>();
        card.AddComponent<FlyingCard>().DancerImage = card.AddComponent<Image>();
        // The settings object is reached by reflection. Each of the two stages awards 10 points
        // and has RoundLenth 2. The first stage draws only pose a, and the second draws from a and
        // b.
        var settings = Get<object>(battle, "settings");
        Set(settings, "GameDuration", duration);
        Set(settings, "PointsPerStage", 10);
        Set(settings, "DistanceBetweenCards", 2f);
        Set(settings, "CardsToTargetSpeed", 0.2f);
        var a = Pose("a");
        DancingBattleGameStage Stage(params Pose[] pool) =>
            new DancingBattleGameStage {PosesPool = pool.ToList(), RoundLenth = 2, CardsConveyourSpeed = 4f};
        Get<List<DancingBattleGameStage>>(settings, "Stages").AddRange(new[] {Stage(a), Stage(a, Pose("b"))});
        Set(battle, "targetCardsUImages", new List<Image> {New<Image>(New<Transform>()), New<Image>(New<Transform>())});
        Set(battle, "RoundNumberText", New<TMPro.TextMeshProUGUI>());
        Set(battle, "cardStartFlyingTransform", New<Transform>(belt, 5f));
        Set(battle, "cardEndFlyingTransform", New<Transform>(belt, 25f));
        Set(battle, "flyingCardPrefab", card.GetComponent<FlyingCard>());
        Set(battle, "resultPanel", New<MinigameResult>());
        Set(battle, "timerImage", New<Image>());
        Set(battle, "inGameDialog", New<InGameDialog>());
        Set(battle, "helpPanel", New<Panel>());
        // Time is expected to stay stopped while the intro dialog is open. The dialog and then the
        // help panel are closed, each followed by a short Play.
        Play(0.1f);
        Assert.Equal(0f, Time.timeScale);
        Get<InGameDialog>(battle, "inGameDialog").CloseDialog();
        Play(0.1f);
        Get<Panel>(battle, "helpPanel").Close();
        Play(0.1f);
        return battle;
    }

    /// <summary>
    /// Polls every 0.05 seconds, up to 100 times, for a card whose collider is enabled and whose
    /// dancer sprite matches the target, or does not match it when right is false. It then clicks
    /// that card and lets 0.5 seconds pass.
    /// </summary>
    static void Pick(Image target, bool right)
    {
        FlyingCard card = null;
        for (var i = 0; i < 100 && card == null; i++)
        {
            Play(0.05f);
            card = Object.FindObjectsOfType<FlyingCard>()
                .FirstOrDefault(c => c.GetComponent<BoxCollider2D>().enabled && (c.DancerImage.sprite == target.sprite) == right);
        }

        Click(card);
        Play(0.5f);
    }

    [Fact]
    public void Q8_DancingBattle_right_cards_pass_all_stages_a_wrong_one_clears_and_the_results_show_once()
    {
        var battle = Battle(60f);
        var targets = Get<List<Image>>(battle, "targetCardsUImages");
        var result = Get<MinigameResult>(battle, "resultPanel");

        // Two right picks finish the first stage. In the second stage, a wrong pick replaces the
        // first target's sprite, and two more right picks finish the stage. That gives a score of
        // 2 × 10 = 20 with medal 3.
        Pick(targets[0], true);
        Assert.Equal("a!", targets[0].sprite.name);
        Pick(targets[1], true);
        Play(0.2f);
        Pick(targets[0], true);
        var first = targets[0].sprite;
        Pick(targets[1], false);
        Assert.NotSame(first, targets[0].sprite);
        Pick(targets[0], true);
        Pick(targets[1], true);
        Play(2f);

        Assert.True(result.gameObject.activeSelf);
        Assert.Equal(20, result.Data.Score);
        Assert.Equal((3, MINIGAME_TYPE.MG_DANCING_BATTLE), (result.Data.Medal, result.Data.Type));
        // After the panel is hidden, 3 more seconds must not show it again.
        result.gameObject.SetActive(false);
        Play(3f);
        Assert.False(result.gameObject.activeSelf);
    }

    [Fact]
    public void Q8_DancingBattle_time_running_out_ends_the_game_with_the_results()
    {
        var battle = Battle(2f);
        // With a 2 second game the timer image drains to about 0. After 1.5 more seconds the
        // result holds a Counter1 of 0, since no card was picked.
        Play(2f);
        Assert.Equal(0f, Get<Image>(battle, "timerImage").fillAmount, 1);
        Play(1.5f);
        Assert.Equal(0, Get<MinigameResult>(battle, "resultPanel").Data.Counter1);
    }
}
