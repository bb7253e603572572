/*
 * Builds the lobby and battle scenes from plain GameObjects and the game's own components, and
 * fills serialised fields, private ones included, by reflection through Set. Make creates each
 * root object inactive, and Activate switches it on only after its fields and persistent listeners
 * are set, so Unity's Awake, OnEnable and Start see a complete object. Config, Submarine,
 * Battlefield and BattleRoom supply values shared by client and server. AddExtension gives the
 * server the "ready" and "shoot" behaviour the scripts request. BuildLobby is called first, and
 * BuildBattle runs when the lobby's transition loads "Battle".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CrazySub.Battle;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Requests.MMO;
using Sfs2X.Server;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game's scenes, which are not files here: builds the objects a scene
/// holds out of the real classes and wires them as the inspector would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These three constants feed the server in Main, the SFSConfig from Config and the login zone,
    /// so client and server always agree.
    /// </summary>
    public const string Host = "127.0.0.1";
    public const int Port = 9933;
    public const string Zone = "Sea";

    /// <summary>
    /// These are handles to the components of the single "Game" root, returned so the caller can
    /// add its own listeners to them.
    /// </summary>
    public class Lobby
    {
        public GameObject Game;
        public SmartfoxManager Manager;
        public ConnectionTrigger Connection;
        public LoginRequestTrigger Login;
        public GameManager Rooms;
        public JoinRoomRequestTrigger Join;
        public CharacterExtractor Character;
        public KeyList Keys;
    }

    /// <summary>
    /// These are handles to the battle scene's roots and components, for the caller to read state
    /// from. Fluid is kept as a GameObject because several of its components are used.
    /// </summary>
    public class Battle
    {
        public Camera Camera;
        public CameraFollow Follow;
        public UserInteractionManager Input;
        public BattleManager Manager;
        public PlayerController Player;
        public ProximityListUpdateListener Proximity;
        public IndicatorPool Indicators;
        public ExtensionRequestTrigger Shoot;
        public GameObject Fluid;
    }

    /// <summary>
    /// Sets a serialised field, private ones too, as the inspector does.
    /// </summary>
    public static T Set<T>(T target, string field, object value)
    {
        // GetField does not return private fields declared on base classes. The loop therefore
        // climbs BaseType until a type in the chain declares the field, or until it runs out of
        // types.
        Type type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        // If no type in the chain has a field of that name, info is still null here and this call
        // throws a NullReferenceException.
        info.SetValue(target, value);
        // Returning the target lets calls nest, as in KeyMethod and KeyValue below.
        return target;
    }

    /// <summary>
    /// Builds an entry that maps a variable key to a method named by a string on the given
    /// component. Property setters are named "set_Name", for example "set_CurHealthInInteger".
    /// </summary>
    public static KeyMethod KeyMethod(string key, Component component, string method)
    {
        var keyMethod = Set(Set(new KeyMethod(), "key", key), "methodComponent", component);
        return Set(keyMethod, "methodName", method);
    }

    /// <summary>
    /// Builds an entry whose value is read from the given component through the fieldNames path,
    /// for example "SelectedKey" on the KeyList or "position" on a transform.
    /// </summary>
    public static KeyValue KeyValue(string key, Component component, string path)
    {
        var keyValue = Set(Set(new KeyValue(), "key", key), "chosenComponent", component);
        return Set(keyValue, "fieldNames", path);
    }

    /// <summary>
    /// An object that gets its messages only once its root is activated, as a loading scene's
    /// objects do.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        // A child keeps its local transform (worldPositionStays is false) and stays active itself,
        // so it switches on and off with its root.
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        else
        {
            // Only roots are made inactive. Components added below then wait for Activate before
            // any of their messages run.
            go.SetActive(false);
        }
        foreach (var component in components)
        {
            go.AddComponent(component);
        }
        return go;
    }

    public static void Activate(params GameObject[] objects)
    {
        foreach (var go in objects)
        {
            go.SetActive(true);
        }
    }

    public static Sprite Sprite(float width, float height)
    {
        // The texture's pixel size is the world size times 100. With 100 pixels per unit below,
        // Sprite(2, 1) gives a 200×100 texture that is 2×1 units wide.
        var texture = new Texture2D((int)(width * 100), (int)(height * 100));
        return UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
    }

    public static SFSConfig Config()
    {
        // SFSConfig is a ScriptableObject, so it is created through CreateInstance rather than a
        // constructor.
        var config = ScriptableObject.CreateInstance<SFSConfig>();
        config.Host = Host;
        config.Port = Port;
        config.Zone = Zone;
        return config;
    }

    /// <summary>
    /// This is read both by the lobby's selection and by the server's "ready" handler. Its Key
    /// "yellow" is also the only key in Character's animator list.
    /// </summary>
    public static CharacterData Submarine()
    {
        var data = new CharacterData();
        data.Key = "yellow";
        data.Name = "Yellow";
        data.Description = "A small and quick submarine";
        data.Hp = 100;
        data.Force = 400;
        data.Range = 10;
        data.Depth = 30;
        data.RangePoints = new List<float> { 0, 0.5f, 1 };
        return data;
    }

    /// <summary>
    /// Each fluid channel lies in 0 to 1, as BattlefieldData requires, so this gives a blue, partly
    /// transparent fluid.
    /// </summary>
    public static BattlefieldData Battlefield()
    {
        var data = new BattlefieldData();
        data.Name = "Reef";
        data.FluidRed = 0.1f;
        data.FluidGreen = 0.2f;
        data.FluidBlue = 0.6f;
        data.FluidAlpha = 0.7f;
        return data;
    }

    /// <summary>
    /// A battle room as the server's zone holds it: an MMO game room of group "battle" whose "t"
    /// is the obstacles' full cooldown.
    /// </summary>
    public static RoomSettings BattleRoom(string name)
    {
        var settings = new MMORoomSettings(name);
        settings.GroupId = "battle";
        settings.IsGame = true;
        settings.MaxUsers = 4;
        // This is the area of interest. Users and items within it come to each client through
        // proximity updates, with their AOIEntryPoint set.
        settings.DefaultAOI = new Vec3D(20f, 15f);
        // The limits span 100×60 units around the origin. This matches the fluid's 100×60 scale
        // and contains the camera's ±40/±25 clamp.
        settings.MapLimits = new MapLimits(new Vec3D(-50f, -30f), new Vec3D(50f, 30f));
        settings.Variables = new List<RoomVariable> { new SFSRoomVariable("t", 10) };
        return settings;
    }

    /// <summary>
    /// What the game's server extension does for the scripts' requests, which is not rebuilt:
    /// "ready" gives the user its character, hit points and facing; "shoot" adds the user's bullet
    /// item where the user is.
    /// </summary>
    public static void AddExtension(SFSServer server)
    {
        // The handler takes the request's "c" as the character Key, but every other stat comes
        // from Submarine whatever key is sent. It sets exactly the "c", "hp" and "f" variables
        // that BattleManager.SpawnEnemies reads: "c" as JSON into CharacterData, "hp" as an int
        // and "f" as a bool.
        server.AddExtensionHandler("ready", call =>
        {
            var character = SFSObject.NewInstance();
            var data = Submarine();
            character.PutUtfString("Key", call.Params.GetUtfString("c"));
            // Hp is put as an int and the other stats as floats, matching CharacterData's field
            // types so that JsonUtility.FromJsonOverwrite can fill them.
            character.PutInt("Hp", data.Hp);
            character.PutFloat("Force", data.Force);
            character.PutFloat("Range", data.Range);
            character.PutFloat("Depth", data.Depth);
            server.SetUserVariables(call.Sender, new SFSUserVariable("c", character),
                                    new SFSUserVariable("hp", data.Hp), new SFSUserVariable("f", true));
        });
        // The new item carries "t" = "b", which SpawnEnemyBullets filters on, and "o" = the
        // sender's id, which lets the sender's own client skip its bullet. It also carries "d" =
        // 10, which BulletController reads as the explosion's damage.
        server.AddExtensionHandler("shoot", call =>
        {
            // "p" is expected to be an object with float "x" and "y". The item is placed at that
            // point.
            var position = call.Params.GetSFSObject("p");
            server.AddMMOItem(call.Room, new Vec3D(position.GetFloat("x"), position.GetFloat("y")),
                              new MMOItemVariable("t", "b"), new MMOItemVariable("o", call.Sender.Id),
                              new MMOItemVariable("d", 10));
        });
    }

    /// <summary>
    /// The first scene: the permanent game object with the connection, login, room choice, join
    /// and scene transition, wired to go from one to the next, and the chosen character and
    /// battlefield.
    /// </summary>
    public static Lobby BuildLobby(CharacterData chosen, BattlefieldData field)
    {
        var lobby = new Lobby();
        // The root is created inactive, so every component exists and is configured before any of
        // them runs.
        lobby.Game = Make("Game", null, typeof(Permanent), typeof(SmartfoxManager), typeof(TransitionManager),
                          typeof(TransitionTrigger), typeof(CharacterExtractor), typeof(BattlefieldExtractor),
                          typeof(ConnectionTrigger), typeof(LoginRequestTrigger), typeof(GameManager),
                          typeof(JoinRoomRequestTrigger), typeof(ExtensionRequestTrigger), typeof(KeyList));
        lobby.Manager = lobby.Game.GetComponent<SmartfoxManager>();
        lobby.Manager.sfsConfig = Config();
        lobby.Character = lobby.Game.GetComponent<CharacterExtractor>();
        lobby.Character.Data = chosen;
        lobby.Game.GetComponent<BattlefieldExtractor>().Data = field;
        lobby.Connection = lobby.Game.GetComponent<ConnectionTrigger>();
        lobby.Login = lobby.Game.GetComponent<LoginRequestTrigger>();
        lobby.Login.Zone = Zone;
        lobby.Keys = lobby.Game.GetComponent<KeyList>();
        // This adds one key entry, the chosen character's, marked true. The login and the "ready"
        // request both take their "c" from the KeyList's SelectedKey.
        var key = new KeyList.KeyBool();
        key.Key = chosen.Key;
        key.Status = true;
        lobby.Keys.List.Add(key);
        lobby.Login.KeyValueMap.Add(KeyValue("c", lobby.Keys, "SelectedKey"));
        lobby.Rooms = lobby.Game.GetComponent<GameManager>();
        lobby.Join = lobby.Game.GetComponent<JoinRoomRequestTrigger>();
        var ready = lobby.Game.GetComponent<ExtensionRequestTrigger>();
        ready.Command = "ready";
        // With LastJoinedRoom set, "ready" goes to whichever room the join just entered, whose
        // name is not known when this is wired.
        ready.LastJoinedRoom = true;
        ready.KeyValueMap.Add(KeyValue("c", lobby.Keys, "SelectedKey"));

        // The chain runs as follows. Connecting leads to Login, and a successful login leads to
        // GetRandomBattleRoom. The room name is then passed to the join trigger's RoomName setter
        // and afterwards to Send. Joining fires "ready" and then loads the "Battle" scene.
        // Persistent listeners run in the order they were added, so the name is set before the
        // join request is sent.
        lobby.Connection.Success.AddPersistentListener(lobby.Login, "Login");
        lobby.Login.Success.AddPersistentListener(lobby.Rooms, "GetRandomBattleRoom");
        lobby.Rooms.OnGetRandomBattleRoomName.AddPersistentListener(lobby.Join, "set_RoomName");
        lobby.Rooms.OnGetRandomBattleRoomName.AddPersistentListener(lobby.Join, "Send");
        lobby.Join.OnRoomJoinEvent.AddPersistentListener(ready, "Send");
        // The argument "Battle" must equal the name registered with Engine.RegisterScene, or the
        // battle is never built.
        lobby.Join.OnRoomJoinEvent.AddPersistentListener(lobby.Game.GetComponent<TransitionTrigger>(), "LoadScene", "Battle");
        Activate(lobby.Game);

        // The chosen character's card, as the selection's scroll view reports it.
        var card = Make(chosen.Key, null, typeof(CharacterInterface));
        Activate(card);
        card.GetComponent<CharacterInterface>().Data = chosen;
        lobby.Keys.CheckGameObjectName(card);
        lobby.Character.SetGameObject(card);
        return lobby;
    }

    /// <summary>
    /// The battle scene: camera, touch input, the player with its power panel and bullet, the
    /// battle manager with its pools of opponents, their bullets and damage numbers, the
    /// indicators, the fluid coloured by the battlefield, and the proximity listener that feeds
    /// them.
    /// </summary>
    public static Battle BuildBattle()
    {
        var battle = new Battle();
        // The "MainCamera" tag is what lets Camera.main in BattleManager.Start find this camera's
        // CameraFollow.
        var camera = Make("Main Camera", null, typeof(Camera), typeof(CameraFollow));
        camera.tag = "MainCamera";
        // At z = -10 the camera sits in front of the 2D objects at z = 0.
        camera.transform.position = new Vector3(0, 0, -10);
        battle.Camera = camera.GetComponent<Camera>();
        battle.Follow = camera.GetComponent<CameraFollow>();
        // The follow range is clamped to ±40 by ±25, which stays within the ±50 by ±30 map limits.
        battle.Follow.minXAndY = new Vector2(-40, -25);
        battle.Follow.maxXAndY = new Vector2(40, 25);

        var player = Character(Make("Player", null), typeof(PlayerController));
        player.tag = "Player";
        battle.Player = player.GetComponent<PlayerController>();
        battle.Player.Bullet = BulletPrefab();
        battle.Player.PowerPanel = PowerPanel(player.transform);
        // The gauge is its own root and starts full at 1. It is switched on with the other roots
        // at the end of this method.
        battle.Player.GaugeBar = Make("Gauge", null, typeof(Slider)).GetComponent<Slider>();
        battle.Player.GaugeBar.value = 1;
        // Every position update both moves the user's MMO position and sets the "p" variable from
        // transform.position. Other clients use the first for proximity and the second for
        // Enemy.MoveTo.
        var position = Make("Position", player.transform, typeof(PositionUpdater), typeof(SetUserPositionRequestTrigger),
                            typeof(SetUserVariablesRequestTrigger));
        var updater = position.GetComponent<PositionUpdater>();
        updater.OnPositionUpdate.AddPersistentListener(position.GetComponent<SetUserPositionRequestTrigger>(), "Send");
        updater.OnPositionUpdate.AddPersistentListener(position.GetComponent<SetUserVariablesRequestTrigger>(), "SetUserVariables");
        position.GetComponent<SetUserVariablesRequestTrigger>().Variables.Add(KeyValue("p", player.transform, "position"));

        var input = Make("Input", null, typeof(UserInteractionManager));
        battle.Input = input.GetComponent<UserInteractionManager>();
        // A drag arrives as pans that call Move, and releasing calls Stop. A rotation moves the
        // crosshair, and a tap calls Thrust.
        battle.Input.OnPan.AddPersistentListener(battle.Player, "Move");
        battle.Input.OnPanEnd.AddPersistentListener(battle.Player, "Stop");
        battle.Input.OnRotation.AddPersistentListener(battle.Player, "MoveCrosshair");
        battle.Input.OnTap.AddPersistentListener(battle.Player, "Thrust");

        // Each bullet the player creates sends "shoot" with the player's position. The server then
        // adds a bullet item, which comes back through OnItemsAdded.
        var shoot = Make("Shoot", null, typeof(ExtensionRequestTrigger));
        battle.Shoot = shoot.GetComponent<ExtensionRequestTrigger>();
        battle.Shoot.Command = "shoot";
        battle.Shoot.LastJoinedRoom = true;
        battle.Shoot.KeyValueMap.Add(KeyValue("p", player.transform, "position"));
        battle.Player.CreateBulletEvent.AddPersistentListener(battle.Shoot, "Send");

        var manager = Make("Battle", null, typeof(BattleManager), typeof(ProximityListUpdateListener));
        battle.Manager = manager.GetComponent<BattleManager>();
        battle.Manager.Player = battle.Player;
        // Each pool is given its prefab and a buffer amount of 2.
        battle.Manager.EnemyPool = Pool<EnemyPool, Enemy>("Enemies", EnemyPrefab(), 2);
        battle.Manager.EnemyBulletPool = Pool<EnemyBulletPool, EnemyBullet>("Enemy bullets", EnemyBulletPrefab(), 2);
        battle.Manager.DamageTextPool = Pool<DamageTextPool, NumberText>("Damage texts", NumberTextPrefab(), 2);
        battle.Indicators = Pool<IndicatorPool, Indicator>("Indicators", IndicatorPrefab(), 2);
        // SpawnEnemies uses this pool to show and hide each enemy's indicator as it leaves and
        // re-enters the view.
        battle.Player.IndicatorPool = battle.Indicators;

        battle.Proximity = manager.GetComponent<ProximityListUpdateListener>();
        // A user entering the area of interest first gets an enemy and then an indicator, in the
        // order these listeners are added.
        battle.Proximity.OnUserAdded.AddPersistentListener(battle.Manager, "SpawnEnemies");
        battle.Proximity.OnUserAdded.AddPersistentListener(battle.Indicators, "SpawnIndicators");
        battle.Proximity.OnUserRemoved.AddPersistentListener(battle.Indicators, "DisableIndicators");
        battle.Proximity.OnItemsAdded.AddPersistentListener(battle.Player, "OnItemsAdded");
        // Every added item reaches both the player and SpawnEnemyBullets. The latter keeps only
        // "b" items owned by other users.
        battle.Proximity.OnItemsAdded.AddPersistentListener(battle.Manager, "SpawnEnemyBullets");

        battle.Fluid = Make("Fluid", null, typeof(SpriteRenderer), typeof(BuoyancyEffector2D), typeof(BoxCollider2D),
                            typeof(FluidController), typeof(BattlefieldInterface));
        // Colour changes from the battlefield data are passed to the FluidController's SetColor.
        battle.Fluid.GetComponent<BattlefieldInterface>().OnFluidColorChange
            .AddPersistentListener(battle.Fluid.GetComponent<FluidController>(), "SetColor");
        battle.Fluid.layer = LayerMask.NameToLayer("Fluid");
        battle.Fluid.GetComponent<BuoyancyEffector2D>().linearDrag = 2;
        // A scale of 100×60 makes the fluid cover the whole map area given in BattleRoom.
        battle.Fluid.transform.localScale = new Vector3(100, 60, 1);

        // All roots are switched on together only after the wiring is done, and child objects come
        // on with their parents. BattleManager's Start still runs before the player's because of
        // its execution order.
        Activate(camera, input, battle.Fluid, player, battle.Player.GaugeBar.gameObject, shoot, manager,
                 battle.Manager.EnemyPool.gameObject, battle.Manager.EnemyBulletPool.gameObject,
                 battle.Manager.DamageTextPool.gameObject, battle.Indicators.gameObject);
        return battle;
    }

    /// <summary>
    /// A submarine's body: what Controller, CharacterHealth and CharacterPhysicContact fetch, and
    /// the animator and collider shape for the character "yellow".
    /// </summary>
    public static GameObject Character(GameObject go, Type controller)
    {
        // The controller type comes last, for example PlayerController or Enemy. It must derive
        // from Controller, because GetComponent<Controller> below looks it up.
        foreach (var type in new[] { typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(PolygonCollider2D),
                                     typeof(ConstantForce2D), typeof(CharacterHealth), typeof(CharacterPhysicContact), controller })
        {
            go.AddComponent(type);
        }
        // The single 2×1 sprite is used both by the renderer and by the "yellow" key entry.
        var sprite = Sprite(2, 1);
        go.GetComponent<SpriteRenderer>().sprite = sprite;
        go.GetComponent<Rigidbody2D>().drag = 2;
        var controllerComponent = go.GetComponent<Controller>();
        var key = new Controller.KeyController();
        key.Key = "yellow";
        key.AnimatorController = new RuntimeAnimatorController("yellow");
        key.Sprite = sprite;
        controllerComponent.KeyAnimatorControllers.Add(key);
        // The name label is a child, so it moves and activates with the body. SpawnEnemies writes
        // the user's name into it.
        controllerComponent.NameText = Make("Name", go.transform, typeof(Text)).GetComponent<Text>();
        return go;
    }

    static PowerPanel PowerPanel(Transform parent)
    {
        // The panel is a child of the player, so it follows the player and switches on with it.
        var panel = Make("Power panel", parent, typeof(PowerPanel)).GetComponent<PowerPanel>();
        panel.circle = Make("Circle", panel.transform, typeof(LineRenderer), typeof(Circle)).GetComponent<Circle>();
        panel.Pointer = Make("Pointer", panel.transform).transform;
        panel.Crosshair = Make("Crosshair", panel.Pointer, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        panel.curvedLineRenderer = Make("Line", panel.transform, typeof(LineRenderer), typeof(CurvedLineRenderer))
            .GetComponent<CurvedLineRenderer>();
        var point = Engine.Prefab("Point");
        point.AddComponent<CircleCollider2D>().radius = 0.5f;
        panel.curvedLineRenderer.PointPrefab = point.AddComponent<PointController>();
        panel.curvedLineRenderer.Amplitude = 1;
        panel.curvedLineRenderer.Length = 4;
        // Three line points are placed at local x 0, 2 and 4, spanning the Length of 4. The two
        // ends are fixed (i != 1) and only the middle point is free.
        for (int i = 0; i < 3; i++)
        {
            var linePoint = Make("Point " + i, panel.curvedLineRenderer.transform, typeof(CircleCollider2D), typeof(PointController));
            linePoint.transform.localPosition = new Vector3(2 * i, 0, 0);
            linePoint.GetComponent<PointController>().Fixed = i != 1;
            panel.curvedLineRenderer.LinePoints.Add(linePoint.GetComponent<PointController>());
        }
        return panel;
    }

    /// <summary>
    /// The prefab is set before the pool's root is activated, so the pool has it when it first
    /// fills its buffer of defaultBufferAmount objects.
    /// </summary>
    static TPool Pool<TPool, T>(string name, T prefab, int buffer) where TPool : ObjectPool<T> where T : ObjectId
    {
        var pool = Make(name, null, typeof(TPool)).GetComponent<TPool>();
        pool.objectPrefab = prefab;
        pool.defaultBufferAmount = buffer;
        return pool;
    }

    /// <summary>
    /// An explosion as the bullets make it: the damage carrying the bullet id, the carve, the blast
    /// trigger and the "Ripple" particles; it is gone once its particles have played for a second.
    /// </summary>
    static GameObject ExplosionPrefab()
    {
        var explosion = Engine.Prefab("Explosion");
        explosion.tag = "Explosion";
        explosion.AddComponent<Damage>();
        explosion.AddComponent<Destructible2D.D2dExplosion>();
        // A trigger collider reports overlaps without pushing bodies apart.
        explosion.AddComponent<CircleCollider2D>().isTrigger = true;
        var main = explosion.AddComponent<ParticleSystem>().main;
        main.loop = false;
        main.duration = 1;
        // With looping off, a one-second duration and the Destroy stop action, Unity removes the
        // explosion object once its particles finish.
        main.stopAction = ParticleSystemStopAction.Destroy;
        var ripple = new GameObject("Ripple");
        ripple.transform.SetParent(explosion.transform, false);
        ripple.AddComponent<ParticleSystem>();
        return explosion;
    }

    /// <summary>
    /// Each call makes new explosion and bubble prefabs, so the player's bullet and the enemy
    /// bullet do not share them.
    /// </summary>
    static void Explosive(Explosable explosable)
    {
        explosable.ExplosionPrefab = ExplosionPrefab();
        explosable.ExplosionBubblePrefab = Engine.Prefab("Bubbles");
        explosable.ExplosionBubblePrefab.AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// The player's rocket: it travels the aimed path through the fluid and explodes at its end,
    /// with the camera following, and is gone with its explosion.
    /// </summary>
    static GameObject BulletPrefab()
    {
        var bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<SpriteRenderer>();
        bullet.AddComponent<TravelToDestinations>();
        bullet.GetComponent<Rigidbody2D>().drag = 2;
        // BulletController requires an Explosable, so adding it brings the Explosable that is
        // fetched here.
        var explosable = bullet.AddComponent<BulletController>().GetComponent<Explosable>();
        Explosive(explosable);
        // Reaching the end of the aimed path calls Explode with true.
        bullet.GetComponent<TravelToDestinations>().OnDestinationReached.AddPersistentListener(explosable, "Explode", true);
        // The explosion then deactivates the bullet object.
        explosable.OnExplosion.AddPersistentListener(bullet, "SetActive", false);
        return bullet;
    }

    /// <summary>
    /// An opponent: it follows its user's "p", "f" and "hp" variables and leaves when its user
    /// leaves the area of interest.
    /// </summary>
    static Enemy EnemyPrefab()
    {
        var enemy = Character(Engine.Prefab("Enemy"), typeof(Enemy));
        enemy.tag = "Enemy";
        enemy.AddComponent<UserVarsUpdateListener>();
        enemy.AddComponent<ProximityListUpdateListener>();
        var listener = enemy.GetComponent<UserVarsUpdateListener>();
        // These keys match the variables the server sets on each user. "p" moves the enemy, "f"
        // flips it and "hp" sets its health through the CurHealthInInteger setter. SpawnEnemies
        // sets the listener's UserId so that only that user's updates apply.
        listener.KeyMethodMap.Add(KeyMethod("p", enemy.GetComponent<Enemy>(), "MoveTo"));
        listener.KeyMethodMap.Add(KeyMethod("f", enemy.GetComponent<Enemy>(), "Flip"));
        listener.KeyMethodMap.Add(KeyMethod("hp", enemy.GetComponent<CharacterHealth>(), "set_CurHealthInInteger"));
        // Each enemy has its own proximity listener and calls RemoveFromScene on itself when a
        // user leaves the area of interest.
        enemy.GetComponent<ProximityListUpdateListener>().OnUserRemoved.AddPersistentListener(enemy.GetComponent<Enemy>(), "RemoveFromScene");
        return enemy.GetComponent<Enemy>();
    }

    /// <summary>
    /// An opponent's rocket, moved and exploded by its item's variables.
    /// </summary>
    static EnemyBullet EnemyBulletPrefab()
    {
        var bullet = Engine.Prefab("Enemy bullet");
        var enemyBullet = bullet.AddComponent<EnemyBullet>();
        Explosive(bullet.GetComponent<Explosable>());
        // Updates to the item's variables drive the bullet, and removal of the item from the
        // proximity list ends it.
        bullet.AddComponent<MMOItemVariablesUpdateListener>().Event.AddPersistentListener(enemyBullet, "OnMMOItemVarsUpdate");
        bullet.AddComponent<ProximityListUpdateListener>().OnItemsRemoved.AddPersistentListener(enemyBullet, "OnMMOItemsRemoved");
        return enemyBullet;
    }

    static NumberText NumberTextPrefab()
    {
        var number = Engine.Prefab("Number");
        var digit = Engine.Prefab("Digit");
        digit.AddComponent<SpriteRenderer>().sprite = Sprite(0.5f, 0.5f);
        var digitText = digit.AddComponent<DigitText>();
        // The digit prefab gets ten sprites, one for each index 0 to 9, all of the same 0.5 by 0.5
        // size.
        for (int i = 0; i < 10; i++)
        {
            digitText.NumberSprites[i] = Sprite(0.5f, 0.5f);
        }
        var numberText = number.AddComponent<NumberText>();
        numberText.DigitText = digitText;
        return numberText;
    }

    static Indicator IndicatorPrefab()
    {
        var indicator = Engine.Prefab("Indicator");
        var pointer = new GameObject("Pointer");
        pointer.transform.SetParent(indicator.transform, false);
        var component = indicator.AddComponent<Indicator>();
        component.Pointer = pointer.AddComponent<SpriteRenderer>();
        var listener = indicator.AddComponent<UserVarsUpdateListener>();
        // The indicator follows its user's "p" variable through the Position setter.
        listener.KeyMethodMap.Add(KeyMethod("p", component, "set_Position"));
        return component;
    }
}
