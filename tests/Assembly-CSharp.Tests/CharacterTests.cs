/*
 * Tests character movement to points, the order in which the character state machine calls its
 * states and its change event, and road path finding around dangerous points. Character<T> builds
 * an object at (x, 0), gives it a Graph when points are passed, and adds the component under test.
 * Probe writes each of its callbacks into a shared list, so a test can compare the order of calls
 * against an expected list.
 */
using System.Collections;
using System.Collections.Generic;
using game;
using Interactable;
using UnityEngine;
using Xunit;
using CharacterController = game.CharacterController;

public class CharacterTests : GameTest
{
    private static T Character<T>(float x, params Vector3[] graph) where T : Component
    {
        var go = new GameObject(typeof(T).Name) {transform = {position = new Vector3(x, 0f)}};
        // Without points no Graph component is added at all. The Graph is added before T, so its
        // points already exist when T is added.
        if (graph.Length > 0)
        {
            var points = go.AddComponent<Graph>().Points;
            foreach (var p in graph) points.Add(new GraphPoint {Point = p});
        }

        return go.AddComponent<T>();
    }

    [Fact]
    public void N4_simple_characters_walk_or_fly_to_their_points()
    {
        Level(6);
        var target = new GameObject("target") {transform = {position = new Vector3(8f, 0f)}}.transform;
        var simple = Character<SimpleCharacter>(0f);
        var flyer = Character<SimpleCharacter>(2f);
        // The armor walks its own graph and is told to move with no target. The golem is never
        // commanded, yet it ends at its only graph point, x 4.
        var armor = Character<LivingArmor>(4f, new Vector3(2f, 0f), new Vector3(6f, 0f));
        var golem = Character<PaperGolem>(0f, new Vector3(4f, 0f));
        var mover = new GameObject("mover", typeof(InteractableObject)).AddComponent<Mover>();
        mover.TargetPoint = target.gameObject;
        var runner = Character<CharacterController>(10f);
        var run = runner.gameObject.AddComponent<RunByEvent>();
        // Set assigns the private field pointsToRun, so Run has the target as its one point.
        Set(run, "pointsToRun", new List<Transform> {target});
        // A short play before any command lets the new components start first.
        Play(0.1f);

        simple.MoveToPoint(target);
        flyer.FlyToPoint(target);
        armor.MoveToPoint();
        mover.Move();
        run.Run();
        Play(0.5f);
        // Half a second in, the armor is still on its way, so it must still be in
        // MoveToPointState.
        Assert.Equal(typeof(MoveToPointState), StateOf(armor));
        Play(6f);

        // The armor and the golem follow their graphs instead of the target, so they are checked
        // apart from this loop.
        foreach (var character in new CharacterController[] {simple, flyer, mover, runner})
        {
            Assert.Equal(target.position, character.transform.position);
        }

        Assert.Equal(new Vector3(10f, 0f), armor.transform.position);
        Assert.Equal(new Vector3(4f, 0f), golem.transform.position);
        Assert.Equal(typeof(StandIdleState), StateOf(simple));
        // The walker settles in StandIdleState, while the flyer ends in EmptyState.
        Assert.Equal(typeof(EmptyState), StateOf(flyer));
        Assert.Equal(typeof(StandIdleState), StateOf(golem));
    }

    /// <summary>
    /// Probe is a state that logs "name.enter", "name.tick" and "name.exit" to the shared list.
    /// When Redirect is set, OnStateEnter calls SetState on Machine from inside the machine's own
    /// SetState. Machine must then be set as well, since it is used without a null check.
    /// </summary>
    private class Probe : BaseState
    {
        private readonly List<string> _log;
        private readonly string _name;
        public BaseState Redirect;
        public CharacterStateMachine Machine;

        public Probe(string name, List<string> log)
        {
            _name = name;
            _log = log;
        }

        public override IEnumerator Tick()
        {
            _log.Add(_name + ".tick");
            // The tick logs once and then ends at once.
            yield break;
        }

        public override void OnStateEnter()
        {
            _log.Add(_name + ".enter");
            if (Redirect != null) Machine.SetState(Redirect);
        }

        public override void OnStateExit() => _log.Add(_name + ".exit");
    }

    [Fact]
    public void SetState_exits_the_old_state_before_entering_and_a_redirect_from_OnStateEnter_wins()
    {
        var machine = new GameObject("m").AddComponent<CharacterStateMachine>();
        var log = new List<string>();
        machine.OnStateChanged.AddListener(() => log.Add("changed"));
        machine.SetState(new Probe("a", log));
        var last = new Probe("c", log);
        machine.SetState(new Probe("b", log) {Redirect = last, Machine = machine});

        // Traced: "a" enters, ticks once, and only then is "changed" raised. Setting "b" exits "a"
        // and enters "b". The redirect in "b" exits "b" at once and enters "c". So "b" never ticks
        // and gets no "changed" event, and the one "changed" after "c.tick" belongs to "c".
        Assert.Equal(new[] {"a.enter", "a.tick", "changed", "a.exit", "b.enter", "b.exit", "c.enter", "c.tick", "changed"},
            log);
        Assert.Same(last, machine.CurrentState);
    }

    [Fact]
    public void A_path_goes_around_a_dangerous_point_and_only_a_road_without_one_is_dangerous()
    {
        Level(4);
        var road = CWaypoints.Instance;
        // This adds a link from point 3 back to point 0, which opens a second road from 0 to 2.
        road.Points[3].Links.Add(0);
        MakeObject("rock", road.Points[1].Position, State("rock", 1f)).DangerWeight = 1;

        // The path runs 0 to 3 to 2 and steps around point 1, which holds the rock. No point is
        // reported as dangerous, because a road without one exists.
        Assert.Equal(new[] {road.Points[0], road.Points[3], road.Points[2]}, road.GetPath(road.Points[0], road.Points[2]));
        Assert.Null(road.GetRoadDangerousPoint(road.Points[0], road.Points[2]));

        // With point 3's links cleared, every road from 0 to 2 passes point 1. Point 1 becomes the
        // dangerous point, and the path still goes through it.
        road.Points[3].Links.Clear();
        Assert.Equal(road.Points[1], road.GetRoadDangerousPoint(road.Points[0], road.Points[2]));
        Assert.Equal(new[] {road.Points[0], road.Points[1], road.Points[2]}, road.GetPath(road.Points[0], road.Points[2]));
    }
}
