/*
 * Exercises the networking components against the in-process SFSServer: connecting and logging in;
 * creating, listing, joining and leaving rooms; extension calls and public messages; room and user
 * variables; proximity updates; and leaderboards. Components are added to bare GameObjects and
 * configured through their public fields. Scenes.KeyValue and Scenes.KeyMethod pair a variable key
 * with a component property to read or a method to call. Server answers reach the components as
 * frames are stepped, so each action is followed by Engine.Frame or Engine.Frames before the
 * asserts. Bob is a bare SmartFox from Other, whose events are dispatched when his ProcessEvents
 * is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.MMO;
using Sfs2X.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : GameTest
{
    [Fact]
    public void ConnectsDisconnectsAndReportsALostConnection()
    {
        var manager = Manager();
        var connection = Add<ConnectionTrigger>();
        // Lost-connection reports and successful connects are recorded separately from the start.
        var lost = Record(manager.OnConnectionLost);
        var connected = Count(connection.Success);
        connection.Connect();
        manager.Login("Ann");
        Engine.Frame();
        Assert.Single(Server.Users);
        // Disconnecting through the trigger removes Ann from the server at once, without a frame.
        Add<DisconnectionTrigger>().Disconnect();
        Assert.Empty(Server.Users);
        connection.Connect();
        Engine.Frame();
        // Only this server stop counts as a lost connection. The earlier disconnect by request is
        // not reported, so there are two connects but one loss.
        Server.Stop();
        Engine.Frame();
        Assert.Equal(2, connected());
        Assert.Single(lost);
    }

    [Fact]
    public void LogsInWithTheMappedParametersAndLogsOut()
    {
        ISFSObject sent = null;
        // Captures the parameters the server receives with the login.
        Server.UserLogin += (user, data) => sent = data;
        var manager = Manager();
        manager.Connect();
        manager.transform.position = new Vector3(1, 2, 3);
        var login = Add<LoginRequestTrigger>();
        login.Zone = Scenes.Zone;
        login.Username = "Ann";
        // The login sends the manager's position under key "p". The Vector3 arrives as an object
        // of floats, so y reads back as 2.
        login.KeyValueMap.Add(Scenes.KeyValue("p", manager.transform, "position"));
        var success = Record(login.Success);
        login.Login();
        Engine.Frame();
        Assert.Single(success);
        Assert.Equal(2f, sent.GetSFSObject("p").GetFloat("y"));
        var logout = Add<LogoutRequestTrigger>();
        var done = Record(logout.Success);
        // Logout reports success once and leaves no user on the server.
        logout.Logout();
        Engine.Frame();
        Assert.Single(done);
        Assert.Empty(Server.Users);
    }

    [Fact]
    public void CreatesAndJoinsARoomFromTheInspectorSettings()
    {
        var manager = LoggedIn();
        var create = Add<CreateRoomRequestTrigger>();
        create.RoomName = "Lagoon";
        create.GroupId = "battle";
        // IsGame and AutoJoin are set together; with AutoJoin on, Ann ends up in Lagoon and the
        // add-or-join event fires once.
        create.IsGame = create.AutoJoin = true;
        create.MaxUsers = 2;
        create.Password = "pw";
        var done = Count(create.OnRoomAddOrJoin);
        create.CreateRoom();
        Engine.Frame();
        var room = Server.GetRoom("Lagoon");
        Assert.Equal(1, done());
        Assert.Equal("Lagoon", manager.LastJoinedRoom.Name);
        // The room must carry the group, user limit, game flag and password from the trigger's
        // fields.
        Assert.Equal(("battle", 2, true, true), (room.GroupId, room.MaxUsers, room.IsGame, room.IsPasswordProtected));
    }

    [Fact]
    public void ListsTheBattleRoomsAndPicksOneAtRandom()
    {
        LoggedIn();
        var rooms = Add<GameManager>();
        var names = Record(rooms.OnGetRandomBattleRoomName);
        // With no rooms yet, asking for a random battle room reports nothing.
        rooms.GetRandomBattleRoom();
        Assert.Empty(names);
        Server.CreateRoom(Scenes.Zone, Scenes.BattleRoom("Reef"));
        // Bar only shares the "battle" group, while Reef is built by Scenes.BattleRoom.
        Server.CreateRoom(Scenes.Zone, new RoomSettings("Bar") { GroupId = "battle" });
        Engine.Frame();
        // The list-item prefab is a join trigger with a Text child for the room name.
        var item = Engine.Prefab("Item");
        item.AddComponent<JoinRoomRequestTrigger>();
        new GameObject("Label", typeof(Text)).transform.SetParent(item.transform, false);
        var panel = Scenes.Make("Panel", null, typeof(BattleRoomListPanel));
        var content = Scenes.Make("Content", panel.transform, typeof(RectTransform)).transform;
        panel.GetComponent<ScrollRect>().content = (RectTransform)content;
        panel.GetComponent<BattleRoomListPanel>().BattleRoomListItemPrefab = item;
        Scenes.Activate(panel);
        // Only Reef gets a list item, and that item's trigger joins Reef.
        var shown = content.Cast<Transform>().Single();
        Assert.Equal("Reef", shown.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("Reef", shown.GetComponent<JoinRoomRequestTrigger>().RoomName);
        // Thirty random picks must name both rooms. If each pick is even between two rooms, the
        // chance of missing one is 2 × 0.5^30, about 2 in a billion.
        Enumerable.Range(0, 30).ToList().ForEach(i => rooms.GetRandomBattleRoom());
        Assert.Equal(new[] { "Bar", "Reef" }, names.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void JoinsARoomAndHandsItsVariablesOn()
    {
        var field = SFSObject.NewInstance();
        field.PutUtfString("Name", "Kelp");
        var settings = Scenes.BattleRoom("Reef");
        // Room variable "b" holds an object with Name Kelp, and "cd" holds 4.
        settings.Variables.Add(new SFSRoomVariable("b", field));
        settings.Variables.Add(new SFSRoomVariable("cd", 4));
        Server.CreateRoom(Scenes.Zone, settings);
        LoggedIn();
        var battlefield = Add<BattlefieldInterface>();
        var names = Record(battlefield.OnNameChange);
        var tile = Add<Tile>();
        tile.RecoverSprite = tile.gameObject.AddComponent<SpriteRenderer>();
        var join = Add<JoinRoomRequestTrigger>();
        join.RoomName = "Reef";
        // "b" maps to SetData and "cd" to SetCooldown; "none" names no room variable.
        join.KeyMethods.Add(Scenes.KeyMethod("b", battlefield, "SetData"));
        join.KeyMethods.Add(Scenes.KeyMethod("none", tile, "SetCooldown"));
        join.KeyMethods.Add(Scenes.KeyMethod("cd", tile, "SetCooldown"));
        join.Send();
        Engine.Frame();
        // The battlefield reports the name once, and a cooldown of 4 sets the recover alpha to
        // 0.6, as for obstacle tiles.
        Assert.Equal("Kelp", Assert.Single(names));
        Assert.Equal(0.6f, tile.RecoverSprite.color.a, 3);
    }

    [Fact]
    public void LeavesARoomAndFollowsUsersComingAndGoing()
    {
        InRoom("Bar");
        var seen = new List<string>();
        // Both listeners log into one list, so the assert checks order as well as content.
        Add<UserEnterRoomListener>().OnUserEnterRoomEvent.AddListener((u, r) => seen.Add("+" + u.Name + r.Name));
        Add<UserExitRoomListener>().OnUserExitRoomEvent.AddListener((u, r) => seen.Add("-" + u.Name + r.Name));
        var bob = Other("Bob", "Bar");
        Engine.Frame();
        var leave = Add<LeaveRoomRequestTrigger>();
        leave.OnLeaveRoomEvent.AddListener(() => seen.Add("left"));
        // Bob leaves first, then Ann. The log must show Bob's entry and exit, then Ann's own exit
        // through the same listener, and only after that the trigger's leave event.
        bob.Send(new LeaveRoomRequest());
        leave.Send();
        Engine.Frame();
        Assert.Equal(new[] { "+BobBar", "-BobBar", "-AnnBar", "left" }, seen);
        Assert.Equal(0, Server.GetRoom("Bar").UserCount);
    }

    [Fact]
    public void CallsTheServerExtensionAndSendsPublicMessages()
    {
        // The "hit" handler answers with r = room name, a colon and p.x, so Ann at x = 3 in Bar
        // gets "Bar:3".
        Server.AddExtensionHandler("hit", call => call.Respond(
            Obj("r", call.Room.Name + ":" + call.Params.GetSFSObject("p").GetFloat("x"))));
        var manager = InRoom("Bar");
        var bob = Other("Bob", "Bar");
        var messages = new List<BaseEvent>();
        bob.AddEventListener(SFSEvent.PUBLIC_MESSAGE, messages.Add);
        manager.transform.position = new Vector3(3, 4, 0);
        var position = Scenes.KeyValue("p", manager.transform, "position");
        var hit = Add<ExtensionRequestTrigger>();
        hit.Command = "hit";
        // LastJoinedRoom sends the request to Bar, whose name the handler reads from call.Room.
        hit.LastJoinedRoom = true;
        hit.KeyValueMap.Add(position);
        var label = Add<Text>();
        var listener = Add<ExtensionRequestListener>();
        listener.Command = "hit";
        // The answer's "r" goes to the label through the property setter, named as its accessor
        // set_text.
        listener.KeyMethodMap.Add(Scenes.KeyMethod("r", label, "set_text"));
        var answers = Count(listener.OnServerExtensionRequest);
        // Error messages from extension calls are recorded; no handler exists for the "miss"
        // command sent below.
        var errors = Record(Add<SfsExtensionRequestErrorTrigger>().OnErrorMessage);
        // The builder turns the same position mapping into the object sent as the public message's
        // data.
        var builder = Add<SFSObjectBuilder>();
        builder.KeyValues.Add(position);
        Engine.Frame();
        hit.Send();
        var miss = Add<ExtensionRequestTrigger>();
        miss.Command = "miss";
        miss.Send();
        manager.SendPublicMessageRequest("hi", builder.Result);
        Engine.Frame();
        // Bob's events, including the public message, are dispatched by his own ProcessEvents
        // call.
        bob.ProcessEvents();
        Assert.Equal("Bar:3", label.text);
        Assert.Equal(1, answers());
        // The error text names the failing command in quotes.
        Assert.Contains("'miss'", Assert.Single(errors));
        var message = Assert.Single(messages);
        Assert.Equal("hi", message.Params["message"]);
        // The message data keeps the position object, with y = 4.
        Assert.Equal(4f, ((ISFSObject)message.Params["data"]).GetSFSObject("p").GetFloat("y"));
    }

    [Fact]
    public void SetsRoomVariablesAndHandsTheChangesOn()
    {
        InRoom("Bar");
        var coral = Add<Transform>("Coral");
        coral.position = new Vector3(5, 6, 0);
        var set = Add<SetRoomVariablesRequestTrigger>();
        set.Variables.Add(Scenes.KeyValue("p", coral, "position"));
        // "q" reads the coral's parent, which is null for a root object; "p" must still get
        // through.
        set.Variables.Add(Scenes.KeyValue("q", coral, "parent"));
        var indicator = Add<Indicator>();
        var listener = Add<RoomVarsUpdateListener>();
        // The listener calls the Indicator's Position setter with the "p" value, and Vector3 (5,
        // 6, 0) must come out as Vector2 (5, 6).
        listener.KeyMethodMap.Add(Scenes.KeyMethod("p", indicator, "set_Position"));
        set.SetRoomVariables();
        Engine.Frame();
        Assert.Equal(new Vector2(5, 6), indicator.Position);
    }

    [Fact]
    public void SetsUserVariablesAndHandsTheChangesOn()
    {
        LoggedIn();
        var player = Add<Transform>("p");
        player.position = new Vector3(7, 8, 0);
        var set = Add<SetUserVariablesRequestTrigger>();
        set.Variables.Add(Scenes.KeyValue("p", player, "position"));
        set.Variables.Add(Scenes.KeyValue("q", player, "parent"));
        var indicator = Add<Indicator>();
        var listener = Add<UserVarsUpdateListener>();
        // JustMe limits the listener to Ann's own variables.
        listener.JustMe = true;
        // The key is null, keyComponent is the player and propertyName is "name". The player's
        // name is "p", the key the position is sent under.
        var keyMethod = Scenes.Set(Scenes.KeyMethod(null, indicator, "set_Position"), "keyComponent", player);
        listener.KeyMethodMap.Add(Scenes.Set(keyMethod, "propertyName", "name"));
        set.SetUserVariables();
        Engine.Frame();
        Assert.Equal(new Vector2(7, 8), indicator.Position);
    }

    [Fact]
    public void SendsThePositionAndFollowsWhoAndWhatIsNear()
    {
        var room = Server.CreateRoom(Scenes.Zone, Scenes.BattleRoom("Reef"));
        LoggedIn().SendJoinRoomRequest("Reef");
        // Bob stands at (5, 5) in Reef before Ann's player starts sending positions.
        Other("Bob", "Reef").Send(new SetUserPositionRequest(new Vec3D(5f, 5f)));
        var player = Scenes.Make("Player", null, typeof(PositionUpdater), typeof(SetUserPositionRequestTrigger),
                                 typeof(ProximityListUpdateListener), typeof(MMOItemVariablesUpdateListener));
        // Each position update from the PositionUpdater is sent to the server through the
        // trigger's Send.
        player.GetComponent<PositionUpdater>().OnPositionUpdate.AddPersistentListener(
            player.GetComponent<SetUserPositionRequestTrigger>(), "Send");
        var proximity = player.GetComponent<ProximityListUpdateListener>();
        var added = Record(proximity.OnUserAdded);
        var removed = Record(proximity.OnUserRemoved);
        var items = Record(proximity.OnItemsAdded);
        var changed = new List<string>();
        player.GetComponent<MMOItemVariablesUpdateListener>().Event.AddListener((i, vars) => changed.AddRange(vars));
        Scenes.Activate(player);
        Engine.Frames(2);
        // A type "b" item at (1, 1) followed by setting its "ex" variable must yield one added
        // item and one change naming "ex".
        var item = Server.AddMMOItem(room, new Vec3D(1f, 1f), new MMOItemVariable("t", "b"));
        Server.SetMMOItemVariables(item, new MMOItemVariable("ex", true));
        // Moving the player to x = 40 and running 0.2 s takes Bob out of range. He must have been
        // added once and removed once.
        player.transform.position = new Vector3(40, 0, 0);
        Engine.Run(0.2f);
        // Each recorded call carries a list, so the lists are flattened before Single.
        Assert.Equal("Bob", added.SelectMany(u => u).Single().Name);
        Assert.Equal(item.Id, items.SelectMany(i => i).Single().Id);
        Assert.Equal(new[] { "ex" }, changed);
        Assert.Equal("Bob", removed.SelectMany(u => u).Single().Name);
    }

    [Fact]
    public void FillsTheLeaderboardsFromTheServerShowsMyKillsAndHidesEmptyRows()
    {
        // "l" lists kills under key "k" for Ann 3 and Bob 7; "a" lists scores under "s" for Cid
        // 90.
        Server.AddExtensionHandler("top", call =>
        {
            var response = SFSObject.NewInstance();
            response.PutSFSArray("l", Entries("k", "Ann", 3, "Bob", 7));
            response.PutSFSArray("a", Entries("s", "Cid", 90));
            call.Respond(response);
        });
        var manager = LoggedIn();
        // Ann's own kills are the user variable k = 3.
        Server.SetUserVariables(Server.GetUser("Ann"), new SFSUserVariable("k", 3));
        var board = Add<Leaderboard>();
        // Each board has a single row, so only one entry of each list can be shown.
        var row = new Leaderboard.PlayerScore { NameText = Add<Text>(), KillsText = Add<Text>() };
        board.PlayerScores.Add(row);
        board.MyScore.NameText = Add<Text>();
        board.MyScore.KillsText = Add<Text>();
        var allTime = Add<AllTimeLeaderboard>();
        var best = new AllTimeLeaderboard.UserScore { NameText = Add<Text>(), ScoreText = Add<Text>() };
        allTime.UserScores.Add(best);
        var listener = Add<ExtensionRequestListener>();
        listener.Command = "top";
        listener.KeyMethodMap.Add(Scenes.KeyMethod("l", board, "OnLeaderboardResponse"));
        listener.KeyMethodMap.Add(Scenes.KeyMethod("a", allTime, "OnLeaderboardResponse"));
        manager.SendExtensionRequest("top", SFSObject.NewInstance());
        // While the board is inactive, 1.1 s pass and My Score stays empty.
        Engine.Run(1.1f);
        Assert.Equal("", board.MyScore.NameText.text);
        board.Active = true;
        Engine.Run(1.1f);
        // Once active, the row shows Ann 3, the all-time row Cid 90, and My Score Ann 3.
        Assert.Equal(new[] { "Ann", "3", "Cid", "90", "Ann", "3" }, new[] { row.NameText, row.KillsText, best.NameText,
            best.ScoreText, board.MyScore.NameText, board.MyScore.KillsText }.Select(t => t.text));
        // Empty responses hide the row texts of both boards.
        board.OnLeaderboardResponse(new List<Leaderboard.PlayerScoreData>());
        allTime.OnLeaderboardResponse(new List<AllTimeLeaderboard.UserScoreData>());
        Assert.False(row.NameText.gameObject.activeSelf || best.NameText.gameObject.activeSelf
                     || best.ScoreText.gameObject.activeSelf);
    }

    [Fact]
    public void AFailedRoomCreationLeavesNothingListening()
    {
        Server.CreateRoom(Scenes.Zone, new RoomSettings("Bar"));
        LoggedIn();
        var create = Add<CreateRoomRequestTrigger>();
        create.MaxUsers = 4;
        var done = Count(create.OnRoomAddOrJoin);
        // "Bar" already exists, so the first creation fails and only "Deck" counts.
        foreach (var name in new[] { "Bar", "Deck" })
        {
            create.RoomName = name;
            create.CreateRoom();
            Engine.Frame();
        }
        Assert.Equal(1, done());
        // A room added later by the server must not reach the trigger, so the count stays 1.
        Server.CreateRoom(Scenes.Zone, new RoomSettings("Hall"));
        Engine.Frame();
        Assert.Equal(1, done());
    }

    [Fact]
    public void ConnectionAndLoginFailuresAreReportedAndRequestsWaitUntilTheyCanGo()
    {
        // The server is down before the manager is even created.
        Server.Stop();
        var manager = Manager();
        var connection = Add<ConnectionTrigger>();
        var failures = Record(connection.Failure);
        var login = Add<LoginRequestTrigger>();
        var success = Record(login.Success);
        var refused = Record(login.Failure);
        connection.Connect();
        // A join and a login for the wrong zone "Sky" are issued while the connection attempt is
        // pending, and that attempt then fails.
        manager.SendJoinRoomRequest("Bar");
        login.Zone = "Sky";
        login.Login();
        Engine.Frames(2);
        // The failed connect reports the server's maintenance message once.
        Assert.Equal("Server in maintenance", Assert.Single(failures));
        new SFSServer(Scenes.Host, Scenes.Port, Scenes.Zone).CreateRoom(Scenes.Zone, new RoomSettings("Bar"));
        // A fresh server with Bar is started, and a second client takes the name Ann.
        Other("Ann");
        connection.Connect();
        Engine.Frames(2);
        login.Zone = Scenes.Zone;
        // The Sky login and Ann's taken name give two refusals; Cid then logs in, and the join for
        // Bar issued at the start is carried out.
        foreach (var name in new[] { "Ann", "Cid" })
        {
            login.Username = name;
            login.Login();
            Engine.Frames(2);
        }
        Assert.Equal(2, refused.Count);
        Assert.Single(success);
        Assert.Equal("Bar", manager.LastJoinedRoom.Name);
    }

    [Fact]
    public void JoiningAFullRoomOrWithAWrongPasswordFails()
    {
        Server.CreateRoom(Scenes.Zone, new RoomSettings("Cell") { MaxUsers = 1 });
        Server.CreateRoom(Scenes.Zone, new RoomSettings("Vault") { Password = "pw" });
        Other("Bob", "Cell");
        LoggedIn();
        var join = Add<JoinRoomRequestTrigger>();
        var joined = Record(join.OnRoomJoinEvent);
        var errors = Count(join.OnRoomJoinErrorEvent);
        // Cell is full with Bob in it, and Vault needs "pw". The first two attempts fail, and the
        // third joins Vault.
        foreach (var (room, password) in new[] { ("Cell", ""), ("Vault", "no"), ("Vault", "pw") })
        {
            join.RoomName = room;
            join.Passsword = password;
            join.Send();
            Engine.Frame();
        }
        Assert.Equal(2, errors());
        Assert.Equal("Vault", Assert.Single(joined).Name);
    }

    [Fact]
    public void VariableListenersKeepToTheirRoomsAndUsers()
    {
        var reef = Scenes.BattleRoom("Reef");
        reef.Variables.Add(new SFSRoomVariable("n", "reef"));
        Server.CreateRoom(Scenes.Zone, reef);
        var manager = InRoom("Bar");
        var bob = Other("Bob", "Bar");
        // Four labels, each with its own listener on key "n": game rooms only, Ann's last joined
        // room, Ann's own user, and Bob's user.
        var texts = new[] { Label<RoomVarsUpdateListener>(l => l.IsGame = true),
                            Label<RoomVarsUpdateListener>(l => l.IsLastJoinedRoom = true),
                            Label<UserVarsUpdateListener>(l => l.JustMe = true),
                            Label<UserVarsUpdateListener>(l => l.UserId = bob.MySelf.Id) };
        // Bob changes Bar's "n" and his own. Bar is not a game room, so only the last-joined label
        // takes "bar", and only the label for Bob takes "bob".
        bob.Send(new SetRoomVariablesRequest(new List<RoomVariable> { new SFSRoomVariable("n", "bar") }));
        bob.Send(new SetUserVariablesRequest(new List<UserVariable> { new SFSUserVariable("n", "bob") }));
        Engine.Frame();
        Assert.Equal(",bar,,bob", string.Join(",", texts.Select(t => t.text)));
        // Ann's own change reaches the JustMe label.
        manager.SendSetUserVariablesRequest(new List<UserVariable> { new SFSUserVariable("n", "ann") });
        Engine.Frame();
        // The stand-in allows one room at a time: another room's update is handed in.
        manager.OnRoomVarsUpdate.Invoke(new SFSEvent(SFSEvent.ROOM_VARIABLES_UPDATE, new EventParams
        {
            ["room"] = manager.RoomManager.GetRoomByName("Reef"), ["changedVars"] = new ArrayList { "n" }
        }));
        // Reef's update reaches only the game-room label, which shows "reef"; the last-joined
        // label keeps "bar".
        Assert.Equal("reef,bar,ann,bob", string.Join(",", texts.Select(t => t.text)));
    }

    /// <summary>
    /// Returns a reader of a counter that each invocation of the event increments. Reading it later
    /// gives the total so far, e.g. 2 after two invocations.
    /// </summary>
    static System.Func<int> Count(UnityEngine.Events.UnityEvent evt)
    {
        int count = 0;
        evt.AddListener(() => count++);
        return () => count;
    }

    /// <summary>
    /// A manager with the test config that has not connected yet.
    /// </summary>
    static SmartfoxManager Manager()
    {
        var manager = Add<SmartfoxManager>("Smartfox");
        manager.sfsConfig = Scenes.Config();
        return manager;
    }

    /// <summary>
    /// Creates a plain room, logs Ann in and joins it, with one frame for the join to land.
    /// </summary>
    SmartfoxManager InRoom(string room)
    {
        Server.CreateRoom(Scenes.Zone, new RoomSettings(room));
        var manager = LoggedIn();
        manager.SendJoinRoomRequest(room);
        Engine.Frame();
        return manager;
    }

    /// <summary>
    /// Adds the listener beside the label and lets the caller set it up. It then maps "n" to the
    /// label's text setter through the public KeyMethodMap field, found by reflection so both
    /// listener types share this helper. A T without that field makes GetValue throw
    /// NullReferenceException.
    /// </summary>
    static Text Label<T>(System.Action<T> setUp) where T : Component
    {
        var label = Add<Text>();
        var listener = label.gameObject.AddComponent<T>();
        setUp(listener);
        ((List<KeyMethod>)typeof(T).GetField("KeyMethodMap").GetValue(listener)).Add(Scenes.KeyMethod("n", label, "set_text"));
        return label;
    }

    /// <summary>
    /// A one-string SFSObject, used for the extension's answer and for leaderboard entries.
    /// </summary>
    static SFSObject Obj(string key, string value)
    {
        var obj = SFSObject.NewInstance();
        obj.PutUtfString(key, value);
        return obj;
    }

    /// <summary>
    /// Turns name-value pairs into leaderboard entries: Entries("k", "Ann", 3, "Bob", 7) gives [{n:
    /// Ann, k: 3}, {n: Bob, k: 7}]. Arguments must come in pairs, each a string name followed by an
    /// int value.
    /// </summary>
    static SFSArray Entries(string score, params object[] pairs)
    {
        var list = SFSArray.NewInstance();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            var entry = Obj("n", (string)pairs[i]);
            entry.PutInt(score, (int)pairs[i + 1]);
            list.AddSFSObject(entry);
        }
        return list;
    }
}
