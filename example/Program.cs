// The host's part of a run: what Unity and the level's scene would do. It boots the game (Main.LoadMain, with the
// "GameController" prefab), builds one small level in code, clicks the tree and plays frames.
using System;
using game;
using Interactable;
using UnityEngine;
using CharacterController = game.CharacterController;

public static class Program
{
    public static void Main()
    {
        // Registration has to come before RunInitializeOnLoadMethods, because booting the game
        // looks the prefab up by this name.
        var gameControllerPrefab = EngineLoop.NewPrefab("GameController");
        gameControllerPrefab.AddComponent<GameController>();
        Resources.Register("GameController", gameControllerPrefab);
        EngineLoop.RunInitializeOnLoadMethods(typeof(GameController).Assembly);

        var wood = new Sprite {name = "wood"};
        var road = new GameObject("road").AddComponent<CWaypoints>();
        // Five road points are placed at x = 0, 2, 4, 6 and 8, and each one links to the index
        // after it.
        for (var i = 0; i < 5; i++)
        {
            road.Points.Add(new Point {Position = new Vector3(i * 2f, 0f), Links = {i + 1}});
        }

        var level = new GameObject("level");
        level.AddComponent<CLevelController>();
        level.AddComponent<CUnitController>();

        // Passing typeof(Animator) puts an Animator on the object before Worker is added.
        var worker = new GameObject("worker", typeof(Animator)).AddComponent<Worker>();
        worker.CharacterController.Speed = 4f;
        var tree = new GameObject("tree").AddComponent<InteractableObject>();
        // The tree is placed at x 8, which is the x of the last road point.
        tree.transform.position = new Vector3(8f, 0.5f);
        // In this state, a WorkTime of 2 yields an income of 5 wood.
        tree.StatesApi.GetStates.Add(new StateData {StateName = "tree", WorkTime = 2f, Income = {Resources = {{wood, 5}}}});
        tree.StatesApi.GetStates.Add(new StateData {StateName = "stump", WorkTime = 10f, TimeState = true});

        var states = worker.CharacterController.StateMachine;
        // Prints the time and the class name of the new state on every change.
        states.OnStateChanged.AddListener(() =>
            Console.WriteLine($"{Time.time,6:F2}s  worker: {states.CurrentState.GetType().Name}"));

        // One second of frames runs first, so that Start coroutines (such as the level's
        // one-frame-delayed OnLevelStarted) have run before the click.
        EngineLoop.Play(1f);
        Console.WriteLine($"wood before: {Count(wood)}");
        Console.WriteLine($"{Time.time,6:F2}s  click on the tree ({tree.CurrentStateData.StateName})");
        // SendMessage stands in for the mouse click on the tree.
        tree.gameObject.SendMessage("OnMouseDown");
        // Twelve seconds of frames give the worker time to take the order, walk and work.
        EngineLoop.Play(12f);
        Console.WriteLine($"wood after: {Count(wood)}; the tree is a {tree.CurrentStateData.StateName}; " +
                          $"the worker is at {worker.transform.position}");
    }

    /// <summary>
    /// Reads the level's stock, and returns 0 when the sprite has no entry.
    /// </summary>
    private static int Count(Sprite resource) =>
        CLevelController.Instance.Resources.TryGetValue(resource, out var count) ? count : 0;
}
