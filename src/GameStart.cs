using UnityEngine;
using mygame.framework;

/// <summary>
/// Held by the main scene: starts the game, and on the return from the AR scene shows the main
/// screen again.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        Model<ShareModel>.Instance.InitShareConf();
        Controller<WelcomeController>.Instance.Init();
    }
}
