using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the game: a fresh data folder, the server stand-in and the player.</summary>
public sealed class Session : IDisposable
{
    public readonly GameServer Server;
    public readonly Player Player;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Session(string scene = "main", string version = "1.2.2.0")
    {
        Server = new GameServer(GameServer.FreePort(), version, false);
        Player = new Player(Data, Server.HttpRoot);
        Player.Start(scene);
    }

    /// <summary>Types the commands and returns what `screen` shows after them.</summary>
    public string Do(params string[] commands)
    {
        foreach (string command in commands) Player.Run(command);
        return Player.Screen();
    }

    /// <summary>Enters the game and registers a bound account.</summary>
    public string Register(string user = "13812345678", string nick = "Nick")
    {
        return Do("click btn_enter", "click btn_login", "click btn_register", "type input_username " + user,
                  "type input_password pw", "type input_makesure pw", "type input_nickname " + nick,
                  "click btn_sure_sp", "click btn_sure");
    }

    /// <summary>From the card input screen, scans and enters a card.</summary>
    public string Enter(string code)
    {
        return Do("click btn_photo", "scan http://www.cardsite.example/?" + code, "click panel_cardinput/btn_sure", "click btn_sure");
    }

    public string DeviceId { get { return PlayerPrefs.GetString("lastDevideId", ""); } }

    public string CacheFile(string name) { return Path.Combine(Application.temporaryCachePath, ".save", name); }

    public void Dispose()
    {
        Server.Dispose();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
