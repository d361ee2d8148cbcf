/*
 * Provides the base class shared by the game tests. It resets the engine loop before and after
 * each test and fails a test that left engine errors. Helpers boot the game controller, lay a
 * road, build a level, and add workers, interactable objects and states. Reflection helpers write
 * and read non-public fields, and Click and StateOf press and inspect objects the way the scene
 * would.
 */
using System;
using System.Reflection;
using game;
using Interactable;
using UnityEngine;
using Xunit;
using CharacterController = game.CharacterController;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine; helpers build what a level's scene holds.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Static sprites used as resource keys across tests; Count looks resources up by sprite.
    /// </summary>
    protected static readonly Sprite Wood = new Sprite {name = "wood"};
    protected static readonly Sprite Gold = new Sprite {name = "gold"};

    protected GameTest()
    {
        EngineLoop.Reset();
        // A fixed seed keeps random choices the same from run to run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        // Errors the engine logged during the test fail it here, with all messages joined into the
        // assertion text.
        Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));
        EngineLoop.Reset();
    }

    protected static void Play(float seconds) => EngineLoop.Play(seconds);

    protected static void Set(object target, string field, object value)
    {
        // The loop climbs base types because GetField with NonPublic does not return private
        // fields declared on a base class. A name found nowhere throws ArgumentException.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) continue;
            info.SetValue(target, value);
            return;
        }

        throw new ArgumentException(field);
    }

    protected static T Get<T>(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null) return (T) info.GetValue(target);
        }

        throw new ArgumentException(field);
    }

    /// <summary>Main.LoadMain as Unity runs it, with the "GameController" prefab registered.</summary>
    protected static GameController Boot()
    {
        var prefab = EngineLoop.NewPrefab("GameController");
        prefab.AddComponent<GameController>();
        // The prefab is registered under "GameController" before the load-time hooks run, so they
        // can load it from Resources.
        Resources.Register("GameController", prefab);
        EngineLoop.RunInitializeOnLoadMethods(typeof(GameController).Assembly);
        return GameController.Instance;
    }

    /// <summary>A straight road of points two units apart along x, linked in a line.</summary>
    protected static CWaypoints Road(int count)
    {
        var road = new GameObject("road").AddComponent<CWaypoints>();
        for (var i = 0; i < count; i++)
        {
            // Point i sits at x = 2i and lists index i + 1 as its link, so a six-point road spans
            // x 0 to 10.
            road.Points.Add(new Point {Position = new Vector3(i * 2f, 0f), Links = {i + 1}});
        }

        return road;
    }

    /// <summary>The game booted, a road and a level whose door is at the road's first point.</summary>
    protected static CLevelController Level(int roadPoints = 5)
    {
        Boot();
        Road(roadPoints);
        var level = new GameObject("level");
        var controller = level.AddComponent<CLevelController>();
        level.AddComponent<WeatherController>();
        level.AddComponent<CUnitController>();
        return controller;
    }

    protected static T Worker<T>(Vector3 position, E_PEOPLE_TYPE type = E_PEOPLE_TYPE.E_WORKER) where T : AbstractWorker
    {
        var go = new GameObject(typeof(T).Name, typeof(Animator), typeof(SphereCollider)) {transform = {position = position}};
        var worker = go.AddComponent<T>();
        worker.WorkerType = type;
        // Speed 4 means one 2-unit road step takes half a second.
        worker.CharacterController.Speed = 4f;
        return worker;
    }

    protected static InteractableObject MakeObject(string name, Vector3 position, params StateData[] states)
    {
        var go = new GameObject(name) {transform = {position = position}};
        var io = go.AddComponent<InteractableObject>();
        io.StatesApi.GetStates.AddRange(states);
        return io;
    }

    /// <summary>
    /// Null income or price becomes an empty ResourceList.
    /// </summary>
    protected static StateData State(string name, float workTime, ResourceList income = null, ResourceList price = null) =>
        new StateData
        {
            StateName = name, WorkTime = workTime, Income = {Resources = income ?? new ResourceList()},
            Price = {Resources = price ?? new ResourceList()}
        };

    /// <summary>
    /// Sends OnMouseDown, the message the engine delivers for a mouse press.
    /// </summary>
    protected static void Click(Component target) => target.gameObject.SendMessage("OnMouseDown");

    /// <summary>
    /// A resource never added counts as 0.
    /// </summary>
    protected static int Count(Sprite resource) =>
        CLevelController.Instance.Resources.TryGetValue(resource, out var count) ? count : 0;

    /// <summary>
    /// Null when the state machine has no current state.
    /// </summary>
    protected static Type StateOf(CharacterController character) => character.StateMachine.CurrentState?.GetType();
}
