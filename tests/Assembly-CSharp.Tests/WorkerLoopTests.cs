/*
 * These tests drive the game through simulated time to check how workers move between states, what
 * resource counts they produce and what state the clicked objects end in. Each test builds a
 * level, places workers and interactable objects, calls Play to advance time, and asserts on the
 * resulting worker state, resource count or object state. The delays between clicks and assertions
 * are timed to land a worker inside a particular state, such as walking, working or blocked.
 */
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class WorkerLoopTests : GameTest
{
    /// <summary>
    /// Places a tree at height 0.5. It has a "tree" state that carries a list of 5 Wood and the
    /// optional price, then a "stump" state. Tests count Wood to see whether those 5 arrived and
    /// check the state name for "stump".
    /// </summary>
    private InteractableObject Tree(float x, ResourceList price = null) =>
        MakeObject("tree", new Vector3(x, 0.5f), State("tree", 2f, new ResourceList {{Wood, 5}}, price), State("stump", 10f));

    [Fact]
    public void W1_workers_start_up_and_go_home_a_hero_strolls_first()
    {
        Level(6);
        var worker = Worker<Worker>(Vector3.zero);
        var hero = Worker<BaseHero>(new Vector3(6f, 0f), E_PEOPLE_TYPE.E_HERO);
        // The opening 1.5 seconds let the workers settle before anything is asserted or clicked.
        // Most tests in this class start the same way.
        Play(1.5f);

        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));
        Assert.True(worker.IsFree());
        Assert.Equal(typeof(IdleState), StateOf(hero.CharacterController));
        Assert.Contains(hero, CUnitController.Instance.GetWorkers());
        // A long run gives the hero time to finish its stroll and return to the door point.
        Play(50f);

        Assert.Equal(typeof(HomeIdleState), StateOf(hero.CharacterController));
        Assert.Equal(CUnitController.Instance.DoorPoint, hero.CharacterController.CurrentRoadPoint);
    }

    [Fact]
    public void W2_a_click_sends_the_worker_who_brings_the_income_home_once()
    {
        Level();
        var worker = Worker<Worker>(Vector3.zero);
        var tree = Tree(8f);
        Play(1.5f);

        Click(tree);
        Play(1f);
        Assert.Equal(typeof(MovingToWorkState), StateOf(worker.CharacterController));
        Play(3f);
        Assert.Equal(typeof(WorkingState), StateOf(worker.CharacterController));
        Play(15f);

        // Exactly 5 Wood shows the tree's income was added once, not once per visit or state
        // change.
        Assert.Equal(5, Count(Wood));
        Assert.Equal("stump", tree.CurrentStateData.StateName);
        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));
        Assert.Equal(worker.HomePoint, worker.CharacterController.CurrentRoadPoint);
        // Destroying the waypoint object and stepping the loop once should leave the tree with no
        // road point.
        Object.Destroy(CWaypoints.Instance.gameObject);
        EngineLoop.Step();
        Assert.Null(tree.RoadPoint);
    }

    [Fact]
    public void W2_a_dangerous_road_cancels_the_order_and_gives_the_price_back()
    {
        var level = Level();
        level.Resources.AddResource(Gold, 2);
        var worker = Worker<Worker>(Vector3.zero);
        var tree = Tree(8f, new ResourceList {{Gold, 2}});
        // The bear at x=4 lies between the worker at 0 and the tree at 8, so the road to the tree
        // carries danger weight.
        MakeObject("bear", new Vector3(4f, 0f), State("bear", 1f)).DangerWeight = 1;
        Play(1.5f);

        Click(tree);
        Play(3f);

        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));
        // The gold goes back to 2 after the 2 Gold price, so the price was refunded when the order
        // was cancelled.
        Assert.Equal(2, Count(Gold));
        Assert.True(tree.IsInteractionAllowed());
    }

    [Fact]
    public void W2_a_cancel_while_walking_or_working_sends_the_worker_home_without_income()
    {
        Level();
        var worker = Worker<Worker>(Vector3.zero);
        var tree = Tree(8f);
        Play(1.5f);

        Click(tree);
        Play(1f);
        // Cancelling one second after the click catches the worker while it walks. The worker
        // should drop to IdleState within 0.2 seconds.
        tree.CancelInteraction();
        Play(0.2f);
        Assert.Equal(typeof(IdleState), StateOf(worker.CharacterController));

        Click(tree);
        Play(2f);
        Assert.Equal(typeof(WorkingState), StateOf(worker.CharacterController));
        // Cancelling during WorkingState should give no Wood, keep the tree in its "tree" state
        // and stop its transition, even after 25 seconds.
        tree.CancelInteraction();
        Play(25f);

        Assert.Equal(0, Count(Wood));
        Assert.Equal("tree", tree.CurrentStateData.StateName);
        Assert.False(tree.CurrentStateData.Transition.InProgress);
        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));

        // A second worker is added, and the near tree at x=2 is clicked first. The remaining
        // clicks, cancel and re-click then test that the tree still reaches "stump" while ScareMe
        // is called on the new worker.
        var called = Worker<Worker>(Vector3.zero);
        Play(1.5f);
        Click(Tree(2f));
        Click(tree);
        Play(1f);
        tree.CancelInteraction();
        Play(4f);
        Click(tree);
        Assert.True(called.ScareMe());
        Play(15f);
        Assert.Equal("stump", tree.CurrentStateData.StateName);
    }

    [Fact]
    public void W2_orders_wait_for_a_free_worker_and_an_unaffordable_click_does_nothing()
    {
        Level();
        Worker<Worker>(Vector3.zero);
        var first = Tree(4f);
        var second = Tree(8f);
        var dear = Tree(6f, new ResourceList {{Gold, 1}});
        Play(1.5f);

        Click(first);
        Click(second);
        Click(dear);
        Play(30f);

        // 10 Wood is the 5 from each of the two cheap trees. The level holds no Gold, so the click
        // on the dear tree does nothing and that tree stays "tree" and clickable.
        Assert.Equal(10, Count(Wood));
        Assert.Equal("stump", second.CurrentStateData.StateName);
        Assert.Equal("tree", dear.CurrentStateData.StateName);
        Assert.True(dear.IsInteractionAllowed());
    }

    [Fact]
    public void W3_a_blocked_worker_teleports_to_its_idle_point_an_axeman_waits_for_the_road()
    {
        var level = Level();
        var teleport = EngineLoop.NewPrefab("teleport");
        teleport.AddComponent<Animator>();
        level.WorkerTeleportPrefab = teleport;
        var worker = Worker<Worker>(Vector3.zero);
        var axeman = Worker<Worker>(new Vector3(8f, 0f), E_PEOPLE_TYPE.E_AXEMAN);
        var bubble = new GameObject("worker_bubble");
        bubble.transform.SetParent(axeman.transform);
        var tree = Tree(8f);
        Play(1.5f);
        Click(tree);
        Play(3f);
        // The rock is added after the axeman sets off, at x=4 between the axeman and the worker's
        // start. With danger weight 1 it blocks the road, and the axeman's bubble should show.
        var rock = MakeObject("rock", new Vector3(4f, 0f), State("rock", 1f));
        rock.DangerWeight = 1;
        Play(0.2f);
        Assert.Equal(typeof(BlockedState), StateOf(axeman.CharacterController));
        Assert.True(bubble.activeSelf);
        Play(3f);

        // The worker ends at its start position after being teleported, and the tree's 5 Wood
        // still arrives.
        Assert.Equal(Vector3.zero, worker.transform.position);
        Assert.Equal(5, Count(Wood));
        Assert.Equal(typeof(BlockedState), StateOf(axeman.CharacterController));
        // Clearing the danger lets the axeman leave BlockedState and hides its bubble.
        rock.DangerWeight = 0;
        Play(3f);
        Assert.NotEqual(typeof(BlockedState), StateOf(axeman.CharacterController));
        Assert.False(bubble.activeSelf);
    }

    [Fact]
    public void W16_at_the_level_finish_visible_workers_are_happy()
    {
        var level = Level();
        var walker = Worker<Worker>(new Vector3(8f, 0f));
        var atHome = Worker<Worker>(Vector3.zero);
        Play(1.5f);

        // Invoking the finish event directly makes the visible walker play its happy animation,
        // while the worker at home stays in HomeIdleState.
        level.OnLevelFinished.Invoke();

        Assert.Equal(typeof(HappyAnimationState), StateOf(walker.CharacterController));
        Assert.Equal(typeof(HomeIdleState), StateOf(atHome.CharacterController));
    }

    [Fact]
    public void W17_a_worker_in_the_building_multiplies_each_dropped_bag_and_adds_a_periodic_bonus()
    {
        Level();
        var building = MakeObject("building", new Vector3(4f, 0f), State("building", 1f));
        var workplace = MakeObject("workplace", new Vector3(6f, 0f), State("work", 20f));
        var yankeeGo = new GameObject("yankee");
        // The object stays inactive while its components and private fields are set up, so the
        // building sees them once it is activated.
        yankeeGo.SetActive(false);
        yankeeGo.transform.SetParent(building.transform);
        new GameObject("timebar", typeof(CProgressBar)).transform.SetParent(yankeeGo.transform);
        var yankee = yankeeGo.AddComponent<YankeeBuilding>();
        yankee.BonusResourceSprite = Wood;
        yankee.WorkCycleLength = 2f;
        yankee.BonusCycleLength = 100f;
        yankee.BonusResourcesCount = 1;
        Set(yankee, "_workplace", workplace.gameObject.AddComponent<BuildingWorkerController>());
        Set(yankee, "_buildingIO", building);
        yankeeGo.SetActive(true);
        var inside = Worker<Worker>(Vector3.zero);
        Worker<Worker>(Vector3.zero);
        var tree = Tree(8f);
        Play(1.5f);

        Click(workplace);
        Click(tree);
        Play(2f);
        Assert.False(inside.CharacterController.IsVisible);
        Play(3.5f);
        Assert.Equal(0, Count(Wood));
        Play(2.5f);
        // No Wood is counted at 5.5 seconds, but 8 is counted by 8 seconds. This is the value the
        // building is expected to turn the dropped bag into.
        Assert.Equal(8, Count(Wood));

        // Shortening the bonus cycle to 1 second gives the one bonus Wood (BonusResourcesCount is
        // 1) within half a second.
        yankee.BonusCycleLength = 1f;
        Play(0.5f);
        Assert.Equal(9, Count(Wood));
    }

    [Fact]
    public void W20_a_spawned_worker_stands_on_the_nearest_free_point_with_its_home_and_idle_points()
    {
        Level();
        var prefab = EngineLoop.NewPrefab("worker");
        prefab.AddComponent<Animator>();
        prefab.AddComponent<Worker>();
        var spawnGo = new GameObject("spawn") {transform = {position = new Vector3(6f, 0f)}};
        // The spawn point stays inactive until its prefab field is set.
        spawnGo.SetActive(false);
        var spawn = spawnGo.AddComponent<WorkerSpawnPoint>();
        Set(spawn, "_characterToSpawn", prefab);
        spawnGo.SetActive(true);
        var road = CWaypoints.Instance;
        // The well sits on point 3, the worker's home point. The assertions below expect its idle
        // point to be a different point, and the worker to be placed at that idle point.
        MakeObject("well", road.Points[3].Position, State("well", 1f));

        spawn.Spawn();
        var worker = Object.FindObjectOfType<Worker>();

        Assert.Equal(road.Points[3], worker.HomePoint);
        Assert.NotEqual(road.Points[3], worker.StayIdlePoint);
        Assert.Equal(worker.StayIdlePoint.Position, worker.transform.position);
        Play(8f);
        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));
        Assert.Contains(worker, CUnitController.Instance.GetWorkers());
    }
}
