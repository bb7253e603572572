/*
 * Runs a local server with one MMO battle room and the scripted "ready" and "shoot" handlers,
 * builds the lobby, and steps frames until the lobby's listener chain has connected, logged in,
 * joined a room and loaded the battle. A second client in the same process then logs in, joins the
 * same room, sends "ready" and a position so the proximity update spawns an enemy, and later
 * changes its "p" variable to move that enemy. A scripted touch drag then moves the player. The
 * one shared piece of state is the local battle, which stays null until the "Battle" scene
 * callback fills it.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.MMO;
using Sfs2X.Server;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: the server stand-in with one battle room, the first
/// scene, then frames until the battle is on, an opponent comes into range and the player moves by
/// touch. Prints what happens and ends by itself.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Engine.Reset is called at both ends of Main, so each run starts with an empty set of
        // scenes and objects.
        Engine.Reset();
        var server = new SFSServer(Scenes.Host, Scenes.Port, Scenes.Zone);
        server.CreateRoom(Scenes.Zone, Scenes.BattleRoom("Reef"));
        Scenes.AddExtension(server);

        // This is assigned only inside the "Battle" scene callback, and it is read right after the
        // first Engine.Run. The connect, login, room, join and scene-load chain must therefore
        // finish within those frames.
        Scenes.Battle battle = null;
        Engine.RegisterScene("Loading", () => Console.WriteLine("Loading scene"));
        Engine.RegisterScene("Battle", () => battle = Scenes.BuildBattle());

        // BuildLobby only wires and activates the objects. Nothing is sent until Connect is called
        // below, which is why the extra listeners can be added first.
        var lobby = Scenes.BuildLobby(Scenes.Submarine(), Scenes.Battlefield());
        lobby.Connection.Success.AddListener(() => Console.WriteLine("Connected"));
        lobby.Connection.Failure.AddListener(reason => Console.WriteLine("Not connected: " + reason));
        lobby.Login.Success.AddListener(evt => Console.WriteLine("Logged in as " + ((User)evt.Params["user"]).Name));
        lobby.Rooms.OnGetRandomBattleRoomName.AddListener(name => Console.WriteLine("Random battle room: " + name));
        lobby.Join.OnRoomJoinEvent.AddListener(room => Console.WriteLine("Joined " + room.Name));
        lobby.Manager.OnConnectionLost.AddListener(evt => Console.WriteLine("Connection lost"));
        // The name must be set before Connect, because the connection's Success listener calls
        // Login directly.
        lobby.Login.Username = "Ann";
        lobby.Connection.Connect();
        Engine.Run(3);

        var player = battle.Player;
        Console.WriteLine("Battle on: " + player.Character.Name + " for user " + player.Id + ", health "
                          + player.GetComponent<CharacterHealth>().CurHealth + ", at " + player.transform.position
                          + ", fluid colour " + battle.Fluid.GetComponent<SpriteRenderer>().color);

        // Another player is a second client in the same process.
        var other = new SmartFox();
        // This uses the same host, port and zone as the lobby's manager, so Bob reaches the same
        // server and zone.
        other.Connect(Scenes.Config().ToConfigData());
        other.Send(new LoginRequest("Bob", "", Scenes.Zone));
        other.Send(new JoinRoomRequest("Reef"));
        // Dispatching the queued events completes the join, so LastJoinedRoom is set before the
        // "ready" request below targets it.
        other.ProcessEvents();
        var character = SFSObject.NewInstance();
        // The "ready" handler copies "c" into the character's Key. "yellow" matches the only key
        // controller the enemy body has.
        character.PutUtfString("c", "yellow");
        other.Send(new ExtensionRequest("ready", character, other.LastJoinedRoom));
        other.Send(new SetUserPositionRequest(new Vec3D(6f, 2f)));
        Engine.Run(1);
        // SpawnEnemies sets each enemy's Id to its user's id, so Bob's own id finds his enemy.
        var enemy = battle.Manager.EnemyPool.GetActiveObject(other.MySelf.Id);
        Console.WriteLine("Opponent " + enemy.NameText.text + " in range at " + enemy.transform.position
                          + ", health " + enemy.GetComponent<CharacterHealth>().CurHealth);

        // The "p" variable is an object with float "x" and "y", the shape the enemy's
        // UserVarsUpdateListener hands to Enemy.MoveTo.
        var position = SFSObject.NewInstance();
        position.PutFloat("x", 9f);
        position.PutFloat("y", 4f);
        other.Send(new SetUserVariablesRequest(new List<UserVariable> { new SFSUserVariable("p", position) }));
        Engine.Run(2);
        Console.WriteLine("Opponent moved to " + enemy.transform.position);

        // A finger drags from the player to the left.
        Vector2 start = battle.Camera.WorldToScreenPoint(player.transform.position);
        // Touch id 0 is kept for the whole drag, so the begin, move and end calls form one
        // gesture.
        TouchKit.TouchBegan(0, start);
        for (int i = 1; i <= 10; i++)
        {
            // There are ten steps of -30 screen pixels, ending 300 pixels left of the start. This
            // matches the end point passed to TouchEnded.
            TouchKit.TouchMoved(0, start + new Vector2(-30 * i, 0));
            Engine.Frame();
        }
        Engine.Run(1);
        Console.WriteLine("Player swam to " + player.transform.position + ", facing " + (player.FacingRight ? "right" : "left"));
        TouchKit.TouchEnded(0, start + new Vector2(-300, 0));
        Engine.Frame();

        // The extra frame after Stop gives listeners such as the OnConnectionLost one a chance to
        // run before Reset clears everything.
        server.Stop();
        Engine.Frame();
        Engine.Reset();
    }
}
