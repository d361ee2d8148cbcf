/*
 * Tests the game's boot and scene flow: the game controller and its services across scene loads,
 * the scene navigation buttons, the award and credits panels, edition switches, the map road,
 * puzzle pieces, level objectives and award progress. Each test builds its objects with the
 * GameTest helpers such as Boot, Level, Play, Click and MakeObject, and drives the stub EngineLoop
 * by hand, so time passes only through Play and EngineLoop.Step. Scene changes go through Load,
 * because SceneManager.LoadScene only queues the load in EngineLoop.SceneLoad until the loop
 * steps.
 */
using System;
using System.Linq;
using game;
using Interactable;
using PathCreation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// The action only queues a scene load, so one Step is needed before the active scene name
    /// changes; the name returned is the scene after that step.
    /// </summary>
    private static string Load(Action load)
    {
        load();
        EngineLoop.Step();
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// A fresh nav object is made for each press; it is a root object not kept on load, so the load
    /// it starts destroys it again.
    /// </summary>
    private static string Press(Action<SceneNavAdapter> button) =>
        Load(() => button(new GameObject("nav").AddComponent<SceneNavAdapter>()));

    [Fact]
    public void B1_Boot_keeps_the_controller_and_its_services_across_scenes_and_locks_the_mouse_off_focus()
    {
        var game = Boot();
        var clip = new AudioClip();
        var sounds = ScriptableObject.CreateInstance<SoundManagerConfig>();
        sounds.SoundEffects.Add("worker_in", clip);
        Set(game.GetSoundManager(), "_config", sounds);
        game.Profile.SetFlag("seen");
        game.Config.GameCursor = new Texture2D(8, 8);

        // After the load the same controller is still the instance, the profile flag set before
        // the load is still there and the level number follows the scene name Level4.
        Load(() => SceneManager.LoadScene("Level4"));
        Assert.True(GameController.Instance == game && game.Profile.HasFlag("seen") && game.CurrentLevelNumber == 4);
        game.GetSoundManager().PlayOneShotSound("worker_in");
        // The clip registered under "worker_in" is recorded once on the controller's first
        // AudioSource, so the sound service survived the load with its config.
        Assert.Same(clip, game.GetComponents<AudioSource>()[0].PlayedClips.Single());
        Assert.Equal("Shepherd", game.GetTextReplaceController().GetTextByKey("award_sheep_name"));

        var events = new GameObject("events").AddComponent<EventSystem>();
        // Gaining focus and stepping once puts the configured game cursor in place.
        Load(() => EngineLoop.ApplicationFocus(true));
        Assert.Same(game.Config.GameCursor, Cursor.texture);
        // Losing focus clears the cursor back to the system one and disables the event system at
        // once.
        EngineLoop.ApplicationFocus(false);
        Assert.True(Cursor.texture == null && !events.enabled);
        EngineLoop.ApplicationFocus(true);
        // Regaining focus does not re-enable the event system straight away; only after the next
        // Step are both the cursor and the event system back.
        Assert.False(events.enabled);
        EngineLoop.Step();
        Assert.True(Cursor.texture == game.Config.GameCursor && events.enabled);
    }

    [Fact]
    public void B2_SceneNavAdapter_buttons_load_their_scenes()
    {
        Boot();
        var mapLoads = 0;
        // The builder counts MapScene loads: BackFromBonusScene and RestartCurrentScene each load
        // it, giving 2 when it is checked.
        SceneManager.RegisterScene("MapScene", () => mapLoads++);
        Assert.Equal("BonusScene", Press(n => n.MoveToBonusesScene()));
        Assert.Equal("MapScene", Press(n => n.BackFromBonusScene()));
        Assert.Equal("MapScene", Press(n => n.RestartCurrentScene()));
        Assert.Equal(2, mapLoads);
        Assert.Equal("AwardsScene", Press(n => n.MoveToAwardsScene()));
        Assert.Equal("CharactersScene", Press(n => n.MoveToCharactersScene()));
        Assert.Equal("AllCartoons", Press(n => n.MoveToAllCartoonsScene()));
        Assert.Equal("CEMapScene", Press(n => n.MoveToCeMapScene()));
        Assert.Equal("MapScene", Press(n => n.MoveToLatestMapScene()));
        Assert.Equal("MapScene", Press(n => n.ContinueToMapScene()));
        Assert.Equal("MainMenuScene", Press(n => n.MoveToMainMenuSceneExtras()));
        Assert.True(CMainMenuScene.OpenExtrasOnLoad);
        // After the main menu extras were opened, the same BackFromBonusScene button leads to
        // MainMenuScene instead of MapScene.
        Assert.Equal("BonusScene", Press(n => n.MoveToBonusesScene()));
        Assert.Equal("MainMenuScene", Press(n => n.BackFromBonusScene()));
    }

    [Fact]
    public void LevelResultContinue_goes_to_a_pending_bonus_then_the_cartoon_then_the_map()
    {
        var game = Boot();
        game.Profile.PendingBonus = true;
        game.GetSceneManager().AfterLevelCartoonScene = "Cartoon2";
        // A pending bonus comes first, even though a cartoon scene is also set.
        Assert.Equal("BonusScene", Press(n => n.LevelResultContinue()));
        game.Profile.PendingBonus = false;
        Assert.Equal("Cartoon2", Press(n => n.LevelResultContinue()));
        // With nothing else changed, the third press reaches MapScene, so the cartoon is not
        // offered again.
        Assert.Equal("MapScene", Press(n => n.LevelResultContinue()));
    }

    [Fact]
    public void B3_AwardPanel_shows_the_localized_award_and_fades_in_and_out()
    {
        var game = Boot();
        var panel = new GameObject("award").AddComponent<AwardPanel>();
        panel.AwardImage = new GameObject("image").AddComponent<Image>();
        panel.AwardTitle = new GameObject("title").AddComponent<Text>();
        panel.AwardDescription = new GameObject("text").AddComponent<Text>();
        panel.CanvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
        var info = ScriptableObject.CreateInstance<AwardInfo>();
        info.TranslationKey = "award_sheep";
        info.AwardSprite = Wood;
        panel.SetAward(info);
        // The title is the same "Shepherd" text that B1 reads for award_sheep_name.
        Assert.Equal(("Shepherd", "Catch the sheep"), (panel.AwardTitle.text, panel.AwardDescription.text));
        Assert.Same(Wood, panel.AwardImage.sprite);

        // The panel starts hidden and transparent, so Show has both to activate it and raise
        // alpha.
        panel.CanvasGroup.alpha = 0f;
        panel.gameObject.SetActive(false);
        Play(0.05f);
        // The coroutine runs on the controller, whose object stays active while the panel's object
        // is switched off.
        game.StartCoroutine(panel.Show());
        Play(0.05f);
        Assert.True(panel.CanvasGroup.alpha == 1f && panel.gameObject.activeSelf);
        game.StartCoroutine(panel.Hide());
        Play(0.05f);
        Assert.True(panel.CanvasGroup.alpha == 0f && !panel.gameObject.activeSelf);
    }

    [Fact]
    public void B4_CreditsPanel_makes_a_text_per_authors_string_and_rolls_them()
    {
        Boot();
        var roll = new GameObject("roll", typeof(RectTransform));
        var credits = new GameObject("credits").AddComponent<CreditsPanel>();
        credits.HeaderText = new GameObject("header").AddComponent<Text>();
        credits.BodyText = new GameObject("body").AddComponent<Text>();
        credits.HeaderText.transform.SetParent(roll.transform);
        credits.BodyText.transform.SetParent(roll.transform);
        Play(1f);
        var texts = roll.GetComponentsInChildren<Text>();
        // Seven texts in hierarchy order: each section header followed by its names, with the
        // extra texts added under the same roll.
        Assert.Equal("Producer,John Smith,Programming,Anna Brown,Peter White,Art,Mary Green",
            string.Join(",", texts.Select(t => t.text)));
        // The eighth-from-start entry "Art" (index 5) is a header, made as a clone of the header
        // text.
        Assert.Equal("header(Clone)", texts[5].name);
        Assert.Equal(-600f, texts[6].rectTransform.anchoredPosition.y);
        // After one second the roll sits at -500.
        Assert.Equal(-500f, roll.transform.localPosition.y, 2);
        Play(12f);
        // Twelve more seconds move it from -500 to 700, that is 1200 units or 100 per second.
        Assert.Equal(700f, roll.transform.localPosition.y, 2);
        Play(1f);
        // One more second gives -505 rather than 800, so the roll has gone back to its start and
        // moved on from there.
        Assert.Equal(-505f, roll.transform.localPosition.y, 2);
    }

    [Fact]
    public void B5_edition_switches_hide_what_is_not_for_the_edition()
    {
        var game = Boot();
        // With IsCollection false, SE_Disable switches its object off and CE_Disable leaves its
        // object on; the next lines show the reverse once IsCollection is true.
        Assert.False(new GameObject("ce").AddComponent<SE_Disable>().gameObject.activeSelf);
        Assert.True(new GameObject("se").AddComponent<CE_Disable>().gameObject.activeSelf);
        game.Config.IsCollection = true;
        Assert.True(new GameObject("ce").AddComponent<SE_Disable>().gameObject.activeSelf);
        Assert.False(new GameObject("se").AddComponent<CE_Disable>().gameObject.activeSelf);
    }

    [Fact]
    public void B6_MapRoad_places_a_dot_every_spacing_along_the_path_and_clears_them()
    {
        var road = new GameObject("map").AddComponent<MapRoad>();
        road.PathCreator = road.gameObject.AddComponent<PathCreator>();
        // Path of two legs: 10 units along x to (10,0), then 10 units up to (10,10).
        road.PathCreator.Points.AddRange(new[] {Vector3.zero, new Vector3(10f, 0f), new Vector3(10f, 10f)});
        road.RoadPointPrefab = EngineLoop.NewPrefab("dot");
        road.RoadPointsHolder = new GameObject("dots");
        var dots = road.RoadPointsHolder.transform;
        string Dots() => string.Join(" ", dots.Cast<Transform>().Select(d => d.position.x + "," + d.position.y));

        road.ShowToPoint(new Vector2(10f, 0f));
        // Dots every 3 units from the start up to (10,0): 0, 3, 6 and 9; a dot at 12 would lie
        // past the target.
        Assert.Equal("0,0 3,0 6,0 9,0", Dots());
        road.ClearRoadPoints();
        // Destroyed dots leave the holder only once a frame has run.
        Play(0.05f);
        Assert.Equal(0, dots.childCount);
        road.StartCoroutine(road.ShowFromPointToPoint(new Vector2(10f, 0f), new Vector2(10f, 10f)));
        // The first dot appears at once, counted from the start point: 3 units past (10,0) gives
        // (10,3), not (10,2) as multiples of 3 from the path's start would.
        Assert.Equal("10,3", Dots());
        Play(2f);
        // The remaining dots, 6 and 9 units past the start, appear over the following two seconds.
        Assert.Equal("10,3 10,6 10,9", Dots());
    }

    [Fact]
    public void B7_PuzzlePiece_click_sets_the_flag_plays_Collect_and_hides_for_good()
    {
        var game = Boot();
        PuzzlePiece piece = null;
        // The builder runs on every load of Level3, so after the reload piece refers to a newly
        // built object.
        SceneManager.RegisterScene("Level3", () => piece =
            new GameObject("piece", typeof(Animator), typeof(InteractionController)).AddComponent<PuzzlePiece>());
        Load(() => SceneManager.LoadScene("Level3"));
        Click(piece);
        // The flag name carries the level number 3 taken from the loaded scene.
        Assert.True(game.Profile.HasFlag("puzzle_piece_3") && piece.GetComponent<Animator>().GetBool("Collect"));
        Play(1.05f);
        Assert.False(piece.gameObject.activeSelf);
        Load(game.GetSceneManager().ReloadCurrentScene);
        // The rebuilt piece is inactive straight after the reload, since the profile flag stays
        // set.
        Assert.False(piece.gameObject.activeSelf);
    }

    [Fact]
    public void B8_objectives_complete_and_then_the_level_is_finished()
    {
        var level = Level();
        var finished = false;
        level.OnLevelFinished.AddListener(() => finished = true);
        InteractableObject Grower(float x)
        {
            // Sapling and tree each last 1 second as timed states, so a grower enters tree at 1 s
            // and finishes it at 2 s.
            StateData sapling = State("sapling", 1f), tree = State("tree", 1f);
            sapling.TimeState = tree.TimeState = true;
            return MakeObject("tree", new Vector3(x, 2f), sapling, tree, State("stump", 1f));
        }

        var grow = new GameObject("grow").AddComponent<CObjective>().gameObject.AddComponent<CSubObjectiveStateFinished>();
        grow.TargetStateName = "tree";
        grow.TargetObjects.AddRange(new[] {Grower(2f), Grower(4f)});
        var crew = new GameObject("crew").AddComponent<CObjective>().gameObject.AddComponent<CSubObjectiveWorkers>();
        crew.TargetPeopleType = E_PEOPLE_TYPE.E_WORKER;
        crew.RequiredWorkersCount = 1;
        Play(1.5f);
        // At 1.5 s both growers are in tree but have not finished it yet.
        Assert.False(grow.IsCompleted);
        Play(1f);
        // At 2.5 s both have finished tree; the worker objective still has no worker, so the level
        // is not finished.
        Assert.True(grow.IsCompleted && !crew.IsCompleted && !finished);
        Worker<Worker>(Vector3.zero);
        Play(1.5f);
        // With the one required worker present, every objective is complete and OnLevelFinished
        // fires.
        Assert.True(crew.IsCompleted && finished);
    }

    [Fact]
    public void B8_with_rollback_only_a_finished_state_entered_again_counts_again()
    {
        Level();
        InteractableObject Tree() => MakeObject("tree", Vector3.zero, State("seed", 1f), State("tree", 1f), State("stump", 1f));
        InteractableObject a = Tree(), b = Tree();
        var goal = new GameObject("goal").AddComponent<CObjective>().gameObject.AddComponent<CSubObjectiveStateFinished>();
        goal.TargetStateName = "tree";
        goal.CanRollback = true;
        goal.TargetObjects.AddRange(new[] {a, b});
        Play(0.1f);
        void Finish(InteractableObject io, int states = 1)
        {
            for (var i = 0; i < states; i++) io.StatesApi.AddCurrentTransitionProgress(1f);
        }

        // Two transitions take a from seed through tree to stump, so a has finished tree once.
        Finish(a, 2);
        // Putting a back into tree withdraws its earlier finish when rollback is on.
        a.StatesApi.SetStateByName("tree");
        Finish(b, 2);
        // Only b's finish counts now, so the goal is not yet complete.
        Assert.False(goal.IsCompleted);
        Finish(a);
        // a finishing tree a second time restores its count and completes the goal.
        Assert.True(goal.IsCompleted);
    }

    [Fact]
    public void Award_progress_completes_the_award_once_it_reaches_its_amount()
    {
        var game = Boot();
        var sheep = ScriptableObject.CreateInstance<AwardInfo>();
        sheep.Name = AwardType.COLLECTABLE;
        sheep.AwardCollectableType = AwardCollectableType.CATCH_X_SHEEP;
        sheep.CollectableAmount = 3;
        var config = ScriptableObject.CreateInstance<AwardsConfig>();
        config.Awards.Add(sheep);
        Set(game, "_awardsConfig", config);
        var awards = game.GetAwardsController();
        // Two of the three sheep are counted.
        awards.AddAwardCollectableProgress(AwardCollectableType.CATCH_X_SHEEP, 2);
        // Progress for another collectable type does not count toward the sheep award.
        awards.AddAwardCollectableProgress(AwardCollectableType.ESCORT_X_CARAVANS);
        Assert.False(awards.IsAwardCompleted(AwardType.COLLECTABLE));
        // The third sheep makes 3 of 3, which completes the award.
        awards.AddAwardCollectableProgress(AwardCollectableType.CATCH_X_SHEEP);
        Assert.True(awards.IsAwardCompleted(AwardType.COLLECTABLE));
    }
}
