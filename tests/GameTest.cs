using System;
using System.Collections.Generic;
using DigitalRuby.SoundManagerNamespace;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Requests.MMO;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine and a fresh server stand-in with the game's zone, and
/// builds the part of a scene it needs as the host would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly SFSServer Server;

    protected GameTest()
    {
        Engine.Reset();
        SFSServer.StopAll();
        TouchKit.Reset();
        SoundManager.Reset();
        Server = new SFSServer(Scenes.Host, Scenes.Port, Scenes.Zone);
    }

    public void Dispose()
    {
        Engine.Reset();
        SFSServer.StopAll();
    }

    protected static T Add<T>(string name = "Object") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// The SmartfoxManager, connected and logged in as the given user.
    /// </summary>
    protected static SmartfoxManager LoggedIn(string name = "Ann")
    {
        var manager = Add<SmartfoxManager>("Smartfox");
        manager.sfsConfig = Scenes.Config();
        manager.Connect();
        manager.Login(name, "", Scenes.Zone);
        Engine.Frames(2);
        return manager;
    }

    /// <summary>
    /// Another player: a second client in the same process, logged in and, when given, in a room.
    /// </summary>
    protected static SmartFox Other(string name = "Bob", string room = null)
    {
        var other = new SmartFox();
        other.Connect(Scenes.Config().ToConfigData());
        other.Send(new LoginRequest(name, "", Scenes.Zone));
        if (room != null)
        {
            other.Send(new JoinRoomRequest(room));
        }
        other.ProcessEvents();
        return other;
    }

    /// <summary>
    /// Ann in the battle room "Reef" with her character, the battle scene built and started.
    /// </summary>
    protected Scenes.Battle InBattle()
    {
        Server.CreateRoom(Scenes.Zone, Scenes.BattleRoom("Reef"));
        Scenes.AddExtension(Server);
        var manager = LoggedIn();
        var chosen = Add<CharacterExtractor>("Chosen");
        chosen.Data = Scenes.Submarine();
        Add<BattlefieldExtractor>("Field").Data = Scenes.Battlefield();
        manager.SendJoinRoomRequest("Reef");
        var ready = SFSObject.NewInstance();
        ready.PutUtfString("c", "yellow");
        manager.SendExtensionRequest("ready", ready);
        Engine.Frames(2);
        var battle = Scenes.BuildBattle();
        Engine.Frames(2);
        return battle;
    }

    /// <summary>
    /// Bob, in the battle room with his character, at the given position.
    /// </summary>
    protected static SmartFox Opponent(float x, float y)
    {
        var other = Other("Bob", "Reef");
        var ready = SFSObject.NewInstance();
        ready.PutUtfString("c", "yellow");
        other.Send(new ExtensionRequest("ready", ready, other.LastJoinedRoom));
        other.Send(new SetUserPositionRequest(new Vec3D(x, y)));
        Engine.Frames(2);
        return other;
    }

    protected static List<T> Record<T>(UnityEngine.Events.UnityEvent<T> evt)
    {
        var calls = new List<T>();
        evt.AddListener(calls.Add);
        return calls;
    }
}
