/*
 * Drives each NPC kind through its scripted behaviour on a booted level. This covers road
 * caravans, the dragon, golden animals, the doe, farm animals and paddocks, pegasus, knight and
 * squirrel caravans, blockers, the rhinoceros and cutscene characters. Npc builds a character with
 * an interactable object, the given states and a graph; Wolf adds a wolf; Mark gives bare target
 * transforms. Tests click, change states and advance Play, then check road x positions, states and
 * award progress.
 */
using System.Collections.Generic;
using game;
using Interactable;
using UnityEngine;
using Xunit;
using CharacterController = game.CharacterController;

public class NpcTests : GameTest
{
    private static Vector3 At(float x) => new Vector3(x, 0f);

    /// <summary>An NPC at x with an object of the given states and a graph of road x positions.</summary>
    private static T Npc<T>(float x, float[] graph = null, params StateData[] states) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(Animator), typeof(SphereCollider)) {transform = {position = At(x)}};
        go.AddComponent<InteractableObject>().StatesApi.GetStates.AddRange(states);
        var points = go.AddComponent<Graph>().Points;
        // Graph points are stored relative to the NPC, so g - x turns each road x into an offset;
        // a null graph adds none.
        foreach (var g in graph ?? new float[0]) points.Add(new GraphPoint {Point = At(g - x)});
        return go.AddComponent<T>();
    }

    private static Wolf Wolf(float x)
    {
        var wolf = new GameObject("wolf", typeof(Animator)) {transform = {position = At(x)}}.AddComponent<Wolf>();
        wolf.Config.Type = EnemyType.WOLF;
        // The wolf's one patrol waypoint is the road point CWaypoints.GetNearPoint returns for its
        // x.
        wolf.PatrolWaypoints.Add(CWaypoints.Instance.GetNearPoint(At(x)));
        return wolf;
    }

    private static Transform Mark(float x, float y = 0f) => new GameObject("mark") {transform = {position = new Vector3(x, y)}}.transform;

    private static NpcMoveSettings Moves(NpcMoveType type) => new NpcMoveSettings {MoveType = type, PauseTimer = 0.5f};

    private static int Progress(AwardCollectableType type) => GameController.Instance.GetAwardsController().GetProgress(type);

    [Fact]
    public void N1_an_escorted_camel_rests_before_danger_runs_home_from_a_wolf_and_counts_the_escort()
    {
        Level(6);
        Worker<Worker>(At(0f));
        // Camel at x 2 with road targets x 6 and 10 and three 2 s states. Its rest waypoint at x 4
        // lies before the dangerous rock at x 8.
        var camel = Npc<CamelRoad>(2f, new[] {6f, 10f}, State("a", 2f), State("b", 2f), State("c", 2f));
        camel.RestWaypoints.Add(At(4f));
        var rock = MakeObject("rock", At(8f), State("rock", 1f));
        rock.gameObject.AddComponent<MainImage>();
        rock.DangerWeight = 1;
        Play(1.5f);

        Click(camel);
        Play(8f);
        // Escorted while the rock is dangerous, the camel stops at the rest point x 4.
        Assert.Equal(At(4f), camel.transform.position);
        rock.DangerWeight = 0;
        // With a wolf at x 7, the next escort sends the camel back to x 2 and resets its waypoint
        // index to 0.
        var wolf = Wolf(7f);
        Click(camel);
        Play(4f);
        Assert.Equal(At(2f), camel.transform.position);
        Assert.Equal(0, camel.CurrentWaypointIndex);

        // With the wolf destroyed, a third click completes the escort: award progress reads 1 and
        // the camel turns invisible.
        Object.Destroy(wolf.gameObject);
        Click(camel);
        Play(12f);
        Assert.Equal(1, Progress(AwardCollectableType.ESCORT_X_CARAVANS));
        Assert.Equal(typeof(InvisibleDisabledState), StateOf(camel));
    }

    [Fact]
    public void N2_a_caravan_walks_to_its_endpoint_robbed_it_runs_there_and_is_gone()
    {
        Level(6);
        var caravan = Npc<CamelCaravan>(0f);
        // Once robbed, the caravan is at x 10 within 1.6 s and invisible, and its Speed then reads
        // 2.
        Set(caravan, "_caravanEndpoint", Mark(10f));
        Play(2f);
        Assert.Equal(typeof(CamelCaravanState), StateOf(caravan));
        caravan.SetCamelCaravanRobbedState();
        Play(1.6f);

        Assert.Equal(At(10f), caravan.transform.position);
        Assert.Equal(typeof(InvisibleDisabledState), StateOf(caravan));
        Assert.Equal(2f, caravan.Speed);
    }

    [Fact]
    public void N3_a_dragon_flies_to_its_destination_drops_its_boxes_and_falls_asleep()
    {
        Level();
        var dragon = Npc<Dragon>(0f);
        dragon.Type = Dragon.DragonType.DROP_BOXES;
        dragon.SleepOnArrived = true;
        dragon.BoxesHolder = Mark(0f);
        // The boxes start hidden. Flying at y 5 from x 0 to x 10, the dragon shows them by 3.2 s;
        // by 7.2 s it is at the destination in EmptyState with taming_reverse playing.
        dragon.BoxesHolder.gameObject.SetActive(false);
        Set(dragon, "_startPoint", Mark(0f, 5f));
        Set(dragon, "_destinationPoint", Mark(10f, 5f));
        Play(0.1f);

        dragon.Fly();
        Play(3.2f);
        Assert.True(dragon.BoxesHolder.gameObject.activeSelf);
        Play(4f);
        Assert.Equal(new Vector3(10f, 5f), dragon.transform.position);
        Assert.Equal(typeof(EmptyState), StateOf(dragon));
        Assert.True(dragon.Animator.GetCurrentAnimatorStateInfo(0).IsName("taming_reverse"));
    }

    [Fact]
    public void N5_a_golden_sheep_moves_on_per_finished_state_and_hides_a_golden_bull_eats_and_leaves()
    {
        Level(6);
        // Sheep at x 2 heading for x 6; bull at x 4 with waypoints x 8 and 10. Each has two
        // states.
        var sheep = Npc<GoldenSheep>(2f, new[] {6f}, State("a", 1f), State("b", 1f));
        var bull = Npc<GoldenBull>(4f, null, State("a", 1f), State("b", 1f));
        Set(bull, "firstWaypoint", Mark(8f));
        Set(bull, "secondWaypoint", Mark(10f));
        Play(0.1f);

        // Finishing the first state moves the sheep to x 6, where it stands idle, and the bull to
        // x 8.
        sheep.InteractableObject.StatesApi.NextState();
        bull.InteractableObject.StatesApi.NextState();
        Play(4f);
        Assert.Equal(At(6f), sheep.transform.position);
        Assert.Equal(typeof(StandIdleState), StateOf(sheep));
        Assert.Equal(At(8f), bull.transform.position);

        sheep.InteractableObject.StatesApi.NextState();
        bull.InteractableObject.StatesApi.NextState();
        // After the second state the bull is still at x 8 at 4.9 s and at x 10 by 6.1 s. The sheep
        // ends at x 0, invisible.
        Play(4.9f);
        Assert.Equal(At(8f), bull.transform.position);
        Play(1.2f);
        Assert.Equal(At(10f), bull.transform.position);
        Assert.Equal(At(0f), sheep.transform.position);
        Assert.Equal(typeof(InvisibleDisabledState), StateOf(sheep));
    }

    [Fact]
    public void N6_the_doe_raids_a_field_flees_a_worker_and_is_captured_at_last()
    {
        Level(6);
        Worker<Worker>(At(0f), E_PEOPLE_TYPE.E_AXEMAN);
        // The field at (4, 0.5) has two states, field and then blocked.
        var field = MakeObject("field", new Vector3(4f, 0.5f), State("field", 1f), State("blocked", 1f));
        var doe = Npc<KireneanDoe>(10f, null, State("a", 1f), State("b", 1f));
        doe.gameObject.AddComponent<KirenianDoeWorkerController>();
        // The doe's interactable requires an axeman, the kind of worker placed at x 0.
        Set(doe.GetComponent<InteractableObject>(), "_requiredWorkerType", E_PEOPLE_TYPE.E_AXEMAN);
        doe.ThreatZoneCollider = doe.Collider;
        var config = new KireneanDoePointConfig {TargetField = field, TargetWaitPosition = Mark(6f), TargetSpawnPosition = Mark(10f)};
        // The same point config is listed twice.
        doe.PointsConfig.AddRange(new[] {config, config});
        Play(4f);
        // By 4 s the doe stands at the field's x of 4 and the field is interaction-locked.
        Assert.Equal(At(4f), doe.transform.position);
        Assert.True(field.MouseEvents.InteractionLock);

        Click(doe);
        Play(2.5f);
        // 2.5 s after the click the doe is moving back and the field has moved to its blocked
        // state.
        Assert.Equal(typeof(KireneanDoeMoveBackState), StateOf(doe));
        Assert.Equal("blocked", field.CurrentStateData.StateName);
        Play(10f);
        // A second click, after another 10 s, and a further 10 s complete the PUMPKIN_COACH award
        // and hide the doe.
        Click(doe);
        Play(10f);
        Assert.True(GameController.Instance.GetAwardsController().IsAwardCompleted(AwardType.PUMPKIN_COACH));
        Assert.Equal(typeof(InvisibleDisabledState), StateOf(doe));
    }

    [Fact]
    public void N7_farm_animals_ping_pong_circle_or_stand_and_stop_when_clicked()
    {
        Level(6);
        var pig = Npc<Pig>(4f, new[] {2f, 6f}, State("pig", 1f));
        // Pig at x 4 ping-pongs between 2 and 6, the sheep circles 2, 6, 10 from x 0, and the idle
        // pig stays at x 8.
        pig.MoveSettings = Moves(NpcMoveType.PING_PONG);
        var sheep = Npc<Sheep>(0f, new[] {2f, 6f, 10f});
        sheep.MoveSettings = Moves(NpcMoveType.CIRCLE);
        var idle = Npc<Pig>(8f, new[] {10f});
        idle.MoveSettings = Moves(NpcMoveType.IDLE);
        Play(3.6f);
        // At 3.6 s the pig and the sheep are both at x 6. The pig is back at x 2 by 6.2 s, and the
        // sheep, having gone round, reaches x 2 by 10.6 s.
        Assert.Equal(At(6f), pig.transform.position);
        Assert.Equal(At(6f), sheep.transform.position);
        Assert.Equal(typeof(StandIdleState), StateOf(idle));
        Play(2.6f);
        Assert.Equal(At(2f), pig.transform.position);
        Play(4.4f);
        Assert.Equal(At(2f), sheep.transform.position);

        Click(pig);
        // Clicking stops the pig in place; cancelling the interaction restarts its waypoint
        // behaviour.
        Assert.Equal(typeof(StandIdleState), StateOf(pig));
        pig.InteractableObject.CancelInteraction();
        Assert.Equal(typeof(NpcWaypointsMoveBehavior), StateOf(pig));
        var handlers = pig.InteractableObject.HandleInteractionDelegates.Count;
        // Reset must not register the interaction handlers again, and the move waypoint list still
        // holds the two graph points.
        pig.Reset();
        Assert.Equal(handlers, pig.InteractableObject.HandleInteractionDelegates.Count);
        Assert.Equal(2, Get<List<Point>>(pig, "_moveWaypoints").Count);
    }

    [Fact]
    public void N8_a_caught_sheep_goes_to_a_free_paddock_and_a_wolf_chases_it_out()
    {
        Level(6);
        Worker<Worker>(At(0f));
        var herd = new GameObject("herd");
        var site = MakeObject("site", At(8f), State("build", 1f));
        site.transform.SetParent(herd.transform);
        var hit = site.gameObject.AddComponent<HitImage>();
        hit.gameObject.AddComponent<Animator>();
        // The live paddock at x 10 sits under the herd; a second one under the build site stays
        // inactive.
        var paddock = Paddock(herd.transform, 10f);
        Paddock(site.transform, 8f).gameObject.SetActive(false);
        herd.AddComponent<SheepsController>();
        var sheep = Npc<Sheep>(2f, new[] {2f, 4f}, State("paddock", 1f), State("in", 1f));
        var other = Npc<Sheep>(4f, new[] {2f, 4f}, State("paddock", 1f));
        sheep.transform.SetParent(herd.transform);
        other.transform.SetParent(herd.transform);
        sheep.MoveSettings = other.MoveSettings = Moves(NpcMoveType.PING_PONG);
        Play(0.1f);

        // The sheep is clicked and, 3 s later, sent toward the paddock. Five seconds on it is in
        // SheepPaddockState at the paddock's sheep mark (10, 1), the paddock is occupied and the
        // catch award reads 1.
        Click(sheep);
        Play(3f);
        sheep.SetState(nameof(SheepMoveToPaddockState));
        Play(5f);
        Assert.Equal(typeof(SheepPaddockState), StateOf(sheep));
        // The cast to Vector2 drops z, so only x and y are compared.
        Assert.Equal(new Vector2(10f, 1f), (Vector2) sheep.transform.position);
        Assert.True(paddock.IsOccupied);
        Assert.Equal(1, Progress(AwardCollectableType.CATCH_X_SHEEP));
        // Clicking the other sheep plays click on the build site's hit image animator.
        Click(other);
        Assert.True(hit.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("click"));

        // Within 0.5 s, a wolf at the paddock sends the sheep back to moving with its state reset
        // to paddock, and frees the paddock.
        Wolf(10f);
        Play(0.5f);
        Assert.Equal(typeof(NpcWaypointsMoveBehavior), StateOf(sheep));
        Assert.Equal("paddock", sheep.InteractableObject.CurrentStateData.StateName);
        Assert.False(paddock.IsOccupied);
    }

    private static SheepPaddock Paddock(Transform parent, float x)
    {
        var go = new GameObject("paddock", typeof(MouseEvents), typeof(BoxCollider2D)) {transform = {position = At(x)}};
        go.transform.SetParent(parent);
        var paddock = go.AddComponent<SheepPaddock>();
        paddock.SheepPosTransform = Mark(x, 1f);
        paddock.WolfsRadar = go.AddComponent<SpriteRenderer>();
        // The wolf radar sprite covers 4 by 4 units around the paddock.
        paddock.WolfsRadar.size = new Vector2(4f, 4f);
        var circle = new GameObject("circle").AddComponent<Utils.HitCircle>();
        circle.transform.SetParent(go.transform);
        // The HitCircle's private _circle gets a renderer on the same object.
        Set(circle, "_circle", circle.gameObject.AddComponent<SpriteRenderer>());
        return paddock;
    }

    [Fact]
    public void N9_pegasus_scares_workers_until_fed_twice_then_pays_and_fights_a_wolf()
    {
        Level(6);
        Worker<Worker>(At(0f));
        var tree = MakeObject("tree", At(10f), State("tree", 10f));
        var feeder = MakeObject("feeder", new Vector3(2f, 0.5f), State("empty", 1f), State("full", 1f), State("empty", 1f),
            State("full", 1f), State("empty", 1f));
        // Only the full states are manual-time; the empty states run on their timers.
        feeder.StatesApi.GetStates.ForEach(s => s.ManualTimeState = s.StateName == "full");
        // Pegasus at x 8 with road targets x 6 and 10, fed twice for one second each.
        var pegasus = Npc<Pegasus>(8f, new[] {6f, 10f});
        pegasus.gameObject.AddComponent<FightingWeapon>();
        pegasus.Feeder = feeder;
        pegasus.TimesToFeed = 2;
        pegasus.FeedTime = 1f;
        pegasus.ResSprite = Gold;
        Play(1.5f);
        Click(tree);
        Play(3f);
        // Three seconds after the click the tree is still open to interaction.
        Assert.True(tree.IsInteractionAllowed());

        for (var i = 0; i < 2; i++)
        {
            // Two feed rounds of a click and six seconds each meet TimesToFeed 2. Then 1 gold is
            // paid and the feeder is disabled.
            Click(feeder);
            Play(6f);
        }

        Assert.Equal(1, Count(Gold));
        Assert.True(feeder.MouseEvents.IsInteractionDisabled);
        var wolf = Wolf(10f);
        // Within 8 s the wolf at x 10 is destroyed and pegasus is patrolling again.
        Play(8f);
        Assert.True(wolf == null);
        Assert.Equal(typeof(PegasusPatrolState), StateOf(pegasus));
    }

    [Fact]
    public void N10_a_knight_repeats_its_trip_a_squirrel_caravan_stopped_by_a_worker_flees_robbed_and_comes_again()
    {
        Level(6);
        Worker<Worker>(At(0f));
        var knight = Npc<KnightRoad>(0f, null, State("knight", 1f));
        var squirrel = Npc<SquirrelCaravan>(0f, null, State("squirrel", 1f));
        var image = new GameObject("image");
        image.transform.SetParent(squirrel.transform);
        foreach (Component c in new Component[] {knight, squirrel})
        {
            // Both caravans share endpoint x 10, two trips and a 1 s timeout through private
            // fields.
            Set(c, "_caravanEndpoint", Mark(10f));
            Set(c, "_caravansCount", 2);
            Set(c, "_caravanTimeout", 1f);
        }

        Play(1.5f);
        Click(squirrel);
        // Clicked with a worker at hand, the squirrel halts in EmptyState.
        Assert.Equal(typeof(EmptyState), StateOf(squirrel));
        Play(2f);
        squirrel.SetSquirelCaravanRobbedState();
        Play(1f);
        // Robbed, it is back at x 0 with its image hidden; two seconds later the image shows and
        // it is moving again.
        Assert.Equal(At(0f), squirrel.transform.position);
        Assert.False(image.activeSelf);
        Play(2f);
        Assert.True(image.activeSelf);
        Assert.Equal(typeof(MoveToPointState), StateOf(squirrel));
        // Unity's Vector3 == compares approximately, unlike Assert.Equal's exact Equals, so the
        // knight's x of 1 is checked this way.
        Assert.True(knight.transform.position == At(1f));
        Play(20f);
        // After 20 more seconds the knight is invisible.
        Assert.Equal(typeof(InvisibleDisabledState), StateOf(knight));
    }

    [Fact]
    public void N11_a_sphinx_and_a_cow_hop_one_waypoint_per_state_a_white_elephant_runs_once_the_road_clears()
    {
        Level(6);
        var sphinx = Npc<Sphinx>(4f, new[] {8f, 10f}, State("a", 1f), State("b", 1f));
        var cow = Npc<CowBlocker>(8f, new[] {10f}, State("a", 1f), State("b", 1f));
        // The cow walks to x 10 and, with invisibleOnArrive set, turns invisible there.
        Set(cow, "invisibleOnArrive", true);
        var elephant = Npc<WhiteElephant>(0f);
        Set(elephant, "pointToRun", Mark(6f));
        var activated = 0;
        elephant.OnActivate.AddListener(() => activated++);
        Play(0.1f);
        sphinx.InteractableObject.DangerWeight = 1;

        // TryToRunAway while the dangerous sphinx sits at x 4 leaves the elephant waiting.
        // OnActivate stays at 0 even after the sphinx moves to x 8.
        elephant.TryToRunAway();
        sphinx.InteractableObject.StatesApi.NextState();
        cow.InteractableObject.StatesApi.NextState();
        Play(3f);
        Assert.Equal(At(8f), sphinx.transform.position);
        Assert.Equal(typeof(StandIdleState), StateOf(sphinx));
        Assert.Equal(typeof(InvisibleDisabledState), StateOf(cow));
        Assert.Equal(0, activated);

        sphinx.InteractableObject.StatesApi.NextState();
        // Once the sphinx's next state takes it to x 10, the elephant runs to x 6 and activates
        // once.
        Play(3.5f);
        Assert.Equal(At(10f), sphinx.transform.position);
        Assert.Equal(At(6f), elephant.transform.position);
        Assert.Equal(1, activated);
    }

    [Fact]
    public void N12_a_rhinoceros_runs_at_the_third_gong()
    {
        Level(6);
        var rhino = Npc<Rhinoceros>(0f);
        Set(rhino, "pointToRun", Mark(6f));
        var activated = 0;
        rhino.OnActivate.AddListener(() => activated++);
        Play(0.1f);

        // After two gongs and a second of play the rhino has not moved. The third gong starts its
        // run to x 6 within 3.1 s, with one activation.
        rhino.GongActivated();
        rhino.GongActivated();
        Play(1f);
        Assert.Equal(At(0f), rhino.transform.position);
        rhino.GongActivated();
        Play(3.1f);
        Assert.Equal(At(6f), rhino.transform.position);
        Assert.Equal(1, activated);
    }

    [Fact]
    public void N13_a_cutscene_character_walks_and_casts_mary_casts_by_cycles_with_alternating_abilities()
    {
        Level(6);
        var go = new GameObject("cutscene", typeof(Animator), typeof(CharacterController));
        var fadeIn = new GameObject("in").AddComponent<SpriteRenderer>();
        var shown = new GameObject("shown");
        shown.SetActive(false);
        var moover = go.AddComponent<CutsceneCharMoover>();
        // The cutscene character walks to x 4, then fades in its renderer list and enables its
        // object list.
        Set(moover, "moveToObject", Mark(4f));
        Set(moover, "objectsToFadeIn", new List<SpriteRenderer> {fadeIn});
        Set(moover, "objectsToEnable", new List<GameObject> {shown});

        var mary = new GameObject("mary", typeof(Animator), typeof(CharacterController)).AddComponent<MaryRunAndCast>();
        var image = new GameObject("image");
        Set(mary, "startPoint", Mark(0f));
        Set(mary, "castPoint", Mark(4f));
        Set(mary, "image", image);
        var quest = MakeObject("castle", At(10f), State("castle", 1f));
        quest.gameObject.AddComponent<QuestWorkerController>();
        var castle = quest.gameObject.AddComponent<MarysCastleQuest>();
        Set(castle, "mary", mary);
        Set(castle, "timer", new GameObject("timer").AddComponent<CountDownTimer>());
        // Cycle of 3 s and animation time of 1 s for the castle quest.
        Set(castle, "timeToCycle", 3f);
        Set(castle, "animationTime", 1f);
        var abilities = "";
        castle.OnFirstAblilityActivated.AddListener(() => abilities += "1");
        castle.OnSecondAblilityActivated.AddListener(() => abilities += "2");

        Play(3.5f);
        // At 3.5 s the cutscene character stands idle, its enabled object is shown and Mary's
        // image is visible.
        Assert.Equal(typeof(StandIdleState), StateOf(go.GetComponent<CharacterController>()));
        Assert.True(shown.activeSelf);
        Assert.True(image.activeSelf);
        Play(1f);
        // By 4.5 s the first ability has fired and the cutscene object is inactive. By 8.5 s the
        // faded renderer is opaque and the second ability has followed.
        Assert.Equal("1", abilities);
        Assert.False(go.activeSelf);
        Play(4f);
        Assert.Equal(1f, fadeIn.color.a);
        Assert.Equal("12", abilities);
    }

    [Fact]
    public void N14_the_unicorn_coach_runs_to_its_quest_point()
    {
        Level(6);
        // Pegasus at x 2 with road target x 4 and a feeder already in its full state.
        var pegasus = Npc<Pegasus>(2f, new[] {4f});
        pegasus.Feeder = MakeObject("feeder", At(0f), State("full", 1f));
        pegasus.QuestPoint = Mark(10f);
        pegasus.QuestRotateTo = Mark(10f, 5f);
        Play(0.1f);

        // MoveToQuestPoint brings pegasus to x 10 within 2.2 s, ending in EmptyState with Speed 4.
        pegasus.MoveToQuestPoint();
        Play(2.2f);
        Assert.Equal(At(10f), pegasus.transform.position);
        Assert.Equal(typeof(EmptyState), StateOf(pegasus));
        Assert.Equal(4f, pegasus.Speed);
    }
}
