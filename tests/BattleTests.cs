/*
 * Drives the battle scene through simulated touches, server-side changes and physics triggers,
 * then checks what the player, camera, pools and networked objects do. Most tests start from
 * InBattle, which leaves Ann in room Reef with the scene built; Opponent adds Bob as a second
 * client in the same room. Touches are given in screen pixels, so At maps world points through the
 * battle camera before Pan or Tap sends them. A server change such as a new MMO item or variable
 * is checked only after Engine.Frames or Engine.Run has stepped the engine.
 */
using System;
using System.Collections.Generic;
using CrazySub.Battle;
using Destructible2D;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests : GameTest
{
    /// <summary>
    /// Converts a world point to the screen position that TouchKit expects, through the battle
    /// camera; the Vector3 result is narrowed to x and y by the implicit conversion.
    /// </summary>
    static Vector2 At(Scenes.Battle b, Vector3 world)
    {
        return b.Camera.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Simulates one finger dragging from the player's on-screen position to the target. It makes
    /// five moves along the straight line, each followed by a frame, then holds for 0.5 s of engine
    /// time before the release and one more frame.
    /// </summary>
    static void Pan(Scenes.Battle b, Vector3 to)
    {
        Vector2 from = At(b, b.Player.transform.position), end = At(b, to);
        TouchKit.TouchBegan(0, from);
        // i / 5f gives 0.2, 0.4 … 1.0, so the last move lands exactly on the end point.
        for (int i = 1; i <= 5; i++)
        {
            TouchKit.TouchMoved(0, Vector2.Lerp(from, end, i / 5f));
            Engine.Frame();
        }
        Engine.Run(0.5f);
        TouchKit.TouchEnded(0, end);
        Engine.Frame();
    }

    /// <summary>
    /// Begins and ends at the same point with no frame between, then steps three frames so the
    /// scene can react before the caller asserts.
    /// </summary>
    static void Tap(Scenes.Battle b, Vector3 world)
    {
        TouchKit.TouchBegan(0, At(b, world));
        TouchKit.TouchEnded(0, At(b, world));
        Engine.Frames(3);
    }

    /// <summary>
    /// Builds the {x, y} float object that the tests send as the "p" position variable of users and
    /// MMO items.
    /// </summary>
    static SFSObject P(float x, float y)
    {
        var p = SFSObject.NewInstance();
        p.PutFloat("x", x);
        p.PutFloat("y", y);
        return p;
    }

    /// <summary>
    /// Adds an MMO item to room Reef at (x, 0) with the caller's variables plus "t" holding the
    /// item type. Two frames are then stepped so the item's arrival can reach the scene.
    /// </summary>
    IMMOItem Item(float x, string type, params MMOItemVariable[] vars)
    {
        var all = new List<IMMOItemVariable>(vars) { new MMOItemVariable("t", type) };
        var item = Server.AddMMOItem(Server.GetRoom("Reef"), new Vec3D(x, 0f), all.ToArray());
        Engine.Frames(2);
        return item;
    }

    /// <summary>
    /// Bob's bullet is a type "b" item at x = 4 whose "o" variable is Bob's user id and whose "d"
    /// is 10.
    /// </summary>
    IMMOItem BobsBullet(SmartFox bob)
    {
        return Item(4, "b", new MMOItemVariable("o", bob.MySelf.Id), new MMOItemVariable("d", 10));
    }

    [Fact]
    public void TouchSteersAimsAndThrustsThePlayerOnlyWhileInteractable()
    {
        var b = InBattle();
        var player = b.Player.transform;
        // With input switched off, the whole drag must leave the player at the origin.
        b.Input.IsInteractable = false;
        Pan(b, new Vector3(20, 2));
        Assert.Equal(Vector3.zero, player.position);
        b.Input.IsInteractable = true;
        Pan(b, new Vector3(20, 2));
        // The 20-unit target is not reached. The player only has to end between x = 4 and 18,
        // facing right, with the camera between x = 2 and the player.
        Assert.InRange(player.position.x, 4, 18);
        Assert.True(b.Player.FacingRight);
        Assert.InRange(b.Camera.transform.position.x, 2, player.position.x);

        // Two fingers: the second is pressed 100 px above the first, dragged to 100 px right and
        // 200 px above it, and released before the first. After 3 s of charging, the power
        // pointer's z rotation must round to 30 degrees.
        Vector2 at = At(b, player.position);
        TouchKit.TouchBegan(0, at);
        TouchKit.TouchBegan(1, at + new Vector2(0, 100));
        TouchKit.TouchMoved(1, at + new Vector2(100, 200));
        TouchKit.TouchEnded(1, at);
        TouchKit.TouchEnded(0, at);
        b.Player.PowerPanel.Charging = true;
        Engine.Run(3);
        Assert.Equal(30, b.Player.PowerPanel.Pointer.localRotation.eulerAngles.z, 0);

        // A tap one unit left of the player thrusts it left at more than 10 units/s, turns it to
        // face left and empties the gauge. The gauge reads 0.5 after 2.5 s (to one decimal) and is
        // exactly full after 3 s more.
        Tap(b, player.position + Vector3.left);
        Assert.True(b.Player.GetComponent<Rigidbody2D>().velocity.x < -10);
        Assert.False(b.Player.FacingRight);
        Assert.Equal(0, b.Player.GaugeBar.value, 1);
        Engine.Run(2.5f);
        Assert.Equal(0.5f, b.Player.GaugeBar.value, 1);
        Engine.Run(3);
        Assert.Equal(1, b.Player.GaugeBar.value);
    }

    [Fact]
    public void TutorialPanDragsTheMovableToItsPlaceOnce()
    {
        // Built without InBattle: only a tagged main camera, the input manager, and a Movable
        // whose Move is wired persistently to OnPan.
        Add<Camera>("Main Camera").tag = "MainCamera";
        var input = Add<UserInteractionManager>();
        var movable = Add<Movable>();
        movable.Horizontal = true;
        movable.Scale = 1;
        movable.MaxX = 2;
        movable.Position = new Vector3(2, 0, 0);
        input.OnPan.AddPersistentListener(movable, "Move");
        int reached = 0;
        movable.OnPositionReached.AddListener(() => reached++);
        // Dragging 100 px right takes the Movable from its start at MaxX 2 to x = 1. Dragging on
        // to 400 px and back to 300 px returns it to 2 (three decimals), and by then
        // OnPositionReached has fired exactly once.
        TouchKit.TouchBegan(0, new Vector2(100, 100));
        TouchKit.TouchMoved(0, new Vector2(200, 100));
        Assert.Equal(1, movable.transform.position.x, 3);
        TouchKit.TouchMoved(0, new Vector2(400, 100));
        TouchKit.TouchMoved(0, new Vector2(300, 100));
        Assert.Equal(2, movable.transform.position.x, 3);
        Assert.Equal(1, reached);
    }

    [Fact]
    public void ShotTravelsThroughTheFluidAndExplodesWithItsItemIdWhileTheCameraFollows()
    {
        var b = InBattle();
        var panel = b.Player.PowerPanel;
        // The aim circle's line starts 5 units wide.
        Assert.Equal(5, panel.circle.GetComponent<LineRenderer>().startWidth);
        panel.Charging = true;
        // 1.5 s of charging yields power 0.6 (two decimals). Creating the bullet locks input at
        // once, and two frames later the bullet exists and the power is back to 0.
        Engine.Run(1.5f);
        panel.Charging = false;
        Assert.Equal(0.6f, panel.Power, 2);
        b.Player.CreateBullet();
        Assert.False(b.Input.IsInteractable);
        Engine.Frames(2);
        var bullet = Object.FindObjectOfType<BulletController>();
        Assert.Equal(0, panel.Power);
        Damage explosion = null;
        // The Damage object is looked up inside the OnExplosion listener, so it is captured at the
        // moment of the explosion.
        bullet.GetComponent<Explosable>().OnExplosion.AddListener(() => explosion = Object.FindObjectOfType<Damage>());
        // The bullet is triggered against the fluid, and after 2 s of travel the camera must sit
        // between the bullet's x and one unit ahead of it.
        Engine.Trigger(bullet.gameObject, b.Fluid);
        Engine.Run(2);
        Assert.InRange(b.Camera.transform.position.x, bullet.transform.position.x, bullet.transform.position.x + 1);
        // Waits up to 300 frames for the explosion. If none comes, explosion stays null and the
        // next line throws on explosion.Value.
        for (int i = 0; i < 300 && explosion == null; i++)
        {
            Engine.Frame();
        }
        // The explosion carries the id of the room's first MMO item. Its stamp is 3 by 3 with a
        // collider radius of 1.5, and it lies left of x = -10.
        Assert.Equal(((MMORoom)SmartfoxManager.Instance.LastJoinedRoom).GetMMOItems()[0].Id, explosion.Value);
        Assert.Equal((new Vector2(3, 3), 1.5f), (explosion.GetComponent<D2dExplosion>().StampSize, explosion.GetComponent<CircleCollider2D>().radius));
        Assert.True(explosion.transform.position.x < -10);
        // 0.9 s later the camera has reached the explosion's x (to the nearest unit) while input
        // stays locked. After 0.5 s more, the Damage is gone, the bullet is inactive and input is
        // unlocked again.
        Engine.Run(0.9f);
        Assert.Equal(explosion.transform.position.x, b.Camera.transform.position.x, 0);
        Assert.False(b.Input.IsInteractable);
        Engine.Run(0.5f);
        Assert.True(explosion == null && !bullet.gameObject.activeSelf && b.Input.IsInteractable);
        // No exception may have been recorded by the engine during the whole sequence.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OpponentInRangeShowsAnEnemyThatFollowsItsUserAndLeavesWithIt()
    {
        var b = InBattle();
        // Bob enters Reef at (6, 2). Two frames let his enemy and its indicator appear; both are
        // looked up by his user id.
        var bob = Opponent(6, 2);
        Engine.Frames(2);
        var enemy = b.Manager.EnemyPool.GetActiveObject(bob.MySelf.Id);
        var indicator = b.Indicators.GetActiveObject(bob.MySelf.Id);
        // Name and character key come from Bob's login name and the "yellow" he sent with ready;
        // his health starts at 100.
        Assert.Equal("Bob", enemy.NameText.text);
        Assert.Equal("yellow", enemy.Character.Key);
        Assert.Equal(new Vector3(6, 2, 0), enemy.transform.position);
        Assert.Equal(100, enemy.GetComponent<CharacterHealth>().CurHealth);
        // The indicator's pointer shows (alpha 0.8) only while the enemy is not visible.
        Engine.SetVisible(enemy.gameObject, false);
        Assert.Equal(0.8f, indicator.Pointer.color.a);
        Engine.SetVisible(enemy.gameObject, true);
        Assert.Equal(0f, indicator.Pointer.color.a);
        // A new "p" variable moves the enemy toward (9, 4) over time, so after 2 s it is checked
        // to one decimal, while the indicator takes the position exactly.
        Server.SetUserVariables(Server.GetUser("Bob"), new SFSUserVariable("p", P(9, 4)));
        Engine.Run(2);
        Assert.Equal(9, enemy.transform.position.x, 1);
        Assert.Equal(4, enemy.transform.position.y, 1);
        Assert.Equal(new Vector2(9, 4), indicator.Position);
        // Moving Bob to x = 45 takes him out of Ann's proximity; two frames later the enemy and
        // the indicator are both inactive.
        Server.SetUserPosition(Server.GetUser("Bob"), new Vec3D(45f, 2f));
        Engine.Frames(2);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(indicator.gameObject.activeSelf);
    }

    [Fact]
    public void OpponentsBulletItemMovesAndExplodesBackIntoThePool()
    {
        var b = InBattle();
        // The enemy bullet is placed at the item's (4, 0) and looked up by item id.
        var item = BobsBullet(Opponent(6, 2));
        var bullet = b.Manager.EnemyBulletPool.GetActiveObject(item.Id);
        Assert.Equal(new Vector3(4, 0, 0), bullet.transform.position);
        // A "p" update moves the bullet toward (8, 2); after 3 s its x is checked to one decimal.
        Server.SetMMOItemVariables(item, new MMOItemVariable("p", P(8, 2)));
        Engine.Run(3);
        Assert.Equal(8, bullet.transform.position.x, 1);
        // Setting "ex" produces an explosion whose Damage carries the item id, and deactivates the
        // bullet.
        Server.SetMMOItemVariables(item, new MMOItemVariable("ex", true));
        Engine.Frames(2);
        Assert.Equal(item.Id, Object.FindObjectOfType<Damage>().Value);
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void HitsShowDamagePushAndReportTheEnemyOrBullet()
    {
        var b = InBattle();
        var bob = Opponent(3, 0);
        Engine.Frames(2);
        var enemy = b.Manager.EnemyPool.GetActiveObject(bob.MySelf.Id);
        // Bob's hp falls from 100 to 70, a damage of 30: two digit children, the first drawing
        // sprite 3 and tinted red.
        Server.SetUserVariables(Server.GetUser("Bob"), new SFSUserVariable("hp", 70));
        Engine.Frames(2);
        var text = b.Manager.DamageTextPool.GetActiveObjects()[0];
        Assert.Equal(2, text.transform.childCount);
        var digit = text.transform.GetChild(0).GetComponent<DigitText>();
        Assert.Same(digit.NumberSprites[3], digit.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Color.red, digit.GetComponent<SpriteRenderer>().color);

        var contact = b.Player.GetComponent<CharacterPhysicContact>();
        int hits = 0;
        // Enemy hits add 1 and missile hits add 10, so the total tells which events fired: 1 after
        // the collision, 11 after the explosion.
        contact.OnHitByEnemy.AddListener(() => hits++);
        contact.OnHitByMissle.AddListener(() => hits += 10);
        // The player is pushed right by a constant force of 10; a collision with the enemy along
        // Vector2.left must still leave it moving left.
        b.Player.GetComponent<ConstantForce2D>().force = new Vector2(10, 0);
        Engine.Collide(b.Player.gameObject, enemy.gameObject, Vector2.left);
        Engine.Frames(2);
        Assert.Equal(1, hits);
        Assert.Equal(bob.MySelf.Id, contact.EnemyUserId);
        Assert.True(b.Player.GetComponent<Rigidbody2D>().velocity.x < 0);

        // Bob's bullet explodes, and its Damage is triggered against the player. This counts as a
        // missile hit, records the item id as BulletId and starts the camera shake.
        var item = BobsBullet(bob);
        Server.SetMMOItemVariables(item, new MMOItemVariable("ex", true));
        Engine.Frames(2);
        Engine.Trigger(b.Player.gameObject, Object.FindObjectOfType<Damage>().gameObject);
        Assert.Equal(11, hits);
        Assert.Equal(item.Id, contact.BulletId);
        Assert.True(b.Follow.shakeDuration > 0);

        int picked = 0;
        b.Player.OnPowerUpPickedEvent.AddListener(() => picked++);
        // Two score updates of 1 raise the power-up event only once.
        b.Player.UpdateScore(1);
        b.Player.UpdateScore(1);
        Assert.Equal(1, picked);
    }

    [Fact]
    public void ObstacleItemsBecomeTilesWhoseShapeAndRecoveryFollowTheirVariables()
    {
        var b = InBattle();
        // Assembles the obstacle prefab: a destructible; a Tile with two sprites and a "Recover"
        // child renderer; and a listener that hands item-variable updates to the tile. The
        // ObstacleManager spawns tiles from the items that the proximity listener adds.
        var prefab = Engine.Prefab("Obstacle");
        prefab.AddComponent<D2dDestructible>();
        var tile = prefab.AddComponent<Tile>();
        tile.Sprites.AddRange(new[] { Scenes.Sprite(1, 1), Scenes.Sprite(2, 1) });
        var recover = new GameObject("Recover");
        recover.transform.SetParent(prefab.transform, false);
        tile.RecoverSprite = recover.AddComponent<SpriteRenderer>();
        prefab.AddComponent<MMOItemVariablesUpdateListener>().Event.AddPersistentListener(tile, "OnItemVarUpdate");
        var manager = Add<ObstacleManager>();
        manager.ObstaclePrefab = prefab;
        b.Proximity.OnItemsAdded.AddPersistentListener(manager, "SpawnFromMMOItems");
        // "ad" carries the destructible's alpha data as an int array; the tile must expose it as
        // bytes.
        var alpha = SFSArray.NewInstance();
        alpha.AddIntArray(new[] { 255, 0 });
        // An "o" item at x = 3 with i = 1 and cd = 4 gives a tile at (3, 0). Its recover sprite is
        // Sprites[1], and its recover alpha is 0.6 (three decimals).
        var item = Item(3, "o", new MMOItemVariable("i", 1), new MMOItemVariable("cd", 4), new MMOItemVariable("ad", alpha));
        var shown = manager.GetComponentInChildren<Tile>();
        Assert.Equal(new Vector3(3, 0, 0), shown.transform.position);
        Assert.Same(tile.Sprites[1], shown.RecoverSprite.sprite);
        Assert.Equal(new byte[] { 255, 0 }, shown.GetComponent<D2dDestructible>().AlphaData);
        Assert.Equal(0.6f, shown.RecoverSprite.color.a, 3);
        alpha = SFSArray.NewInstance();
        alpha.AddIntArray(new[] { 0, 0 });
        // A cooldown of 0 clears the recover alpha, and the new alpha data replaces the old.
        Server.SetMMOItemVariables(item, new MMOItemVariable("cd", 0), new MMOItemVariable("ad", alpha));
        Engine.Frames(2);
        Assert.Equal(0, shown.RecoverSprite.color.a);
        Assert.Equal(new byte[] { 0, 0 }, shown.GetComponent<D2dDestructible>().AlphaData);
    }

    [Fact]
    public void PowerUpItemsComeAndGoAndReportThePlayersTouch()
    {
        var b = InBattle();
        var pool = Add<PowerUpPool>();
        pool.objectPrefab = Engine.Prefab("Power-up").AddComponent<PowerUp>();
        pool.objectPrefab.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        // The pool spawns and removes power-ups as the proximity listener reports items added and
        // removed.
        b.Proximity.OnItemsAdded.AddPersistentListener(pool, "SpawnPowerUps");
        b.Proximity.OnItemsRemoved.AddPersistentListener(pool, "RemovePowerUps");
        var item = Item(2, "p");
        var powerUp = pool.GetActiveObject(item.Id);
        Assert.Equal(new Vector3(2, 0, 0), powerUp.transform.position);
        int touched = 0;
        powerUp.OnPlayerInteract.AddListener(() => touched++);
        // Touching the fluid does not count; touching the player counts once.
        Engine.Trigger(powerUp.gameObject, b.Fluid);
        Engine.Trigger(powerUp.gameObject, b.Player.gameObject);
        Assert.Equal(1, touched);
        // Removing the item on the server deactivates the power-up after two frames.
        Server.RemoveMMOItem(item);
        Engine.Frames(2);
        Assert.False(powerUp.gameObject.activeSelf);
    }

    [Fact]
    public void HealthFiresAtEachFallToZeroAndAShorterNumberHidesOldDigits()
    {
        var b = InBattle();
        var health = b.Player.GetComponent<CharacterHealth>();
        int zero = 0;
        health.OnZeroHealth.AddListener(() => zero++);
        // The drop to zero fires once. After 1.1 s, a rise to 50 and a second drop fire again, for
        // two calls in all.
        health.CurHealth = 0;
        Engine.Run(1.1f);
        health.CurHealth = 50;
        health.CurHealth = 0;
        // The first active damage text has three digit children with the third hidden, as after a
        // three-digit amount (100) followed by a two-digit one (50).
        var text = b.Manager.DamageTextPool.GetActiveObjects()[0];
        Assert.Equal(2, zero);
        Assert.Equal(3, text.transform.childCount);
        Assert.False(text.transform.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void PoolGrowsOnlyWhenAskedAndHandsOutEachObjectOnce()
    {
        var pool = Add<PowerUpPool>();
        pool.objectPrefab = Engine.Prefab("Power-up").AddComponent<PowerUp>();
        // One object is buffered, and one frame runs before the first request.
        pool.defaultBufferAmount = 1;
        Engine.Frame();
        // GetObject(true) hands out the buffered object once and then gives null. GetObject(false)
        // creates a new object on each call, each different from the one before.
        var first = pool.GetObject(true);
        Assert.True(first.gameObject.activeSelf);
        Assert.Null(pool.GetObject(true));
        var grown = pool.GetObject(false);
        Assert.True(grown.gameObject.activeSelf);
        Assert.NotSame(first, grown);
        Assert.NotSame(grown, pool.GetObject(false));
    }

    [Fact]
    public void PlayerIgnoresTouchesWhenDeadOrFrozenThrustsOnAFullGaugeStopsAtEdgesAndNeedsAKnownCharacter()
    {
        var b = InBattle();
        var player = b.Player.transform;
        // The gauge is only half full, so this tap must not thrust; the position check after the
        // frozen pan would catch any movement.
        b.Player.GaugeBar.value = 0.5f;
        Tap(b, Vector3.left);
        // Frozen, then dead: each pan leaves the player at the origin.
        b.Player.Freeze();
        Pan(b, new Vector3(3, 0));
        Assert.Equal(Vector3.zero, player.position);
        b.Player.UnFreeze();
        b.Player.GetComponent<CharacterHealth>().CurHealth = 0;
        Pan(b, new Vector3(3, 0));
        Assert.Equal(Vector3.zero, player.position);
        b.Player.GetComponent<CharacterHealth>().CurHealth = 100;
        // At x = 49.5, a pan toward (52, 2) leaves x unchanged, yet the player still rises above y
        // = 1.
        player.position = new Vector3(49.5f, 0);
        Pan(b, new Vector3(52, 2));
        Assert.Equal(49.5f, player.position.x);
        Assert.True(player.position.y > 1);
        // Setting a character whose key the player does not know throws.
        Assert.Throws<NullReferenceException>(() => b.Player.Character = new CharacterData { Key = "red" });
    }
}
