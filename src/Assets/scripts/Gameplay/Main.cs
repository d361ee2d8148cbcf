/*
 * Before the first scene loads, instantiates the "GameController" resource and a MouseLocker
 * object, both kept across scene loads.
 */
using UnityEngine;

public class Main
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void LoadMain()
    {
        var gameController = Object.Instantiate(Resources.Load("GameController")) as GameObject;
        var mouseBlocker = new GameObject("MouseLocker");
        mouseBlocker.AddComponent<MouseLocker>();
        Object.DontDestroyOnLoad(gameController);
        
    }
}
