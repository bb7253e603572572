/*
 * Tests scene behaviour by building GameObject hierarchies in code, advancing a simulated engine
 * clock and asserting on the resulting component state. Each test assembles its own objects with
 * the New, Snapper and Settings helpers and the inherited Make, Add and Activate, then moves time
 * forward with Engine.Frame or Engine.Run. The tests cover card snapping and selection,
 * battlefield visuals, saved volumes across a restart, scene transitions, UI motions, ad banners,
 * dragging points on an aim line, persistent objects, and rotation at different frame rates.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DigitalRuby.SoundManagerNamespace;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class SceneTests : GameTest
{
    /// <summary>
    /// T is appended after the extra types, so New&lt;MusicPlayer&gt;(name, parent, VolumeControl,
    /// SoundPlayer) asks Make for VolumeControl, SoundPlayer and MusicPlayer in that order and
    /// returns the MusicPlayer.
    /// </summary>
    static T New<T>(string name, Transform parent, params Type[] more) where T : Component
    {
        return Make(name, parent, more.Append(typeof(T)).ToArray()).GetComponent<T>();
    }

    /// <summary>
    /// Builds an 800 by 600 snapping view whose content holds one card per name, each carrying the
    /// given card component. Card i sits at x = 400 + 800 * i, centred in page i, so for "yellow"
    /// and "red" the cards sit at 400 and 1200. Activation comes last, after the content is wired
    /// and the cards exist.
    /// </summary>
    static ScrollViewSnapper Snapper(Type card, params string[] names)
    {
        var view = New<ScrollViewSnapper>("View", null, typeof(RectTransform));
        ((RectTransform)view.transform).sizeDelta = new Vector2(800, 600);
        var content = Make("Content", view.transform, typeof(RectTransform)).transform;
        // Pointing content at the card parent lets the tests read the scroll offset from
        // content.anchoredPosition.
        view.GetComponent<ScrollRect>().content = (RectTransform)content;
        for (int i = 0; i < names.Length; i++)
        {
            Make(names[i], content, typeof(RectTransform), card).transform.localPosition = new Vector3(400 + 800 * i, 0, 0);
        }
        Activate(view.gameObject);
        return view;
    }

    /// <summary>
    /// Builds a settings object with Music and Sound prefs that default to 0.5 and two music tracks
    /// keyed menu and battle. Its root AudioSource carries a click clip. The volume test calls this
    /// twice, once for each simulated run, and one frame runs before returning.
    /// </summary>
    static MusicPlayer Settings()
    {
        var music = New<MusicPlayer>("Settings", null, typeof(VolumeControl), typeof(SoundPlayer));
        foreach (var key in new[] { "Music", "Sound" })
        {
            var pref = New<PlayerPrefFloat>(key, music.transform);
            (pref.Key, pref.Value) = (key, 0.5f);
            // The method name is a property setter built from the key, e.g. set_MusicVolume for
            // Music, so a loaded value is pushed into VolumeControl.
            pref.OnDataLoaded.AddPersistentListener(music.GetComponent<VolumeControl>(), "set_" + key + "Volume");
        }
        // The menu track is the one expected to be playing right after setup.
        music.PlayOnAwake = "menu";
        foreach (var key in new[] { "menu", "battle" })
        {
            var source = New<AudioSource>(key, music.transform);
            // A one-sample, one-channel clip at 1 Hz is the smallest clip AudioClip.Create
            // accepts, enough for the source to play.
            source.clip = AudioClip.Create(key, 1, 1, 1, false);
            music.Audios.Add(new MusicPlayer.KeyAudio { Key = key, Audio = source });
        }
        music.GetComponent<AudioSource>().clip = AudioClip.Create("click", 1, 1, 1, false);
        Activate(music.gameObject);
        Engine.Frame();
        return music;
    }

    [Fact]
    public void ScrollingCardsChoosesCharacterAndBattlefield()
    {
        // The first half scrolls the cards and checks the selection. The second half connects a
        // lobby with the chosen battlefield and checks the battle scene's fluid colour.
        var chosen = Add<CharacterExtractor>("Chosen");
        var field = Add<BattlefieldExtractor>("Field");
        var keys = Add<KeyList>("Keys");
        // Yellow starts selected and red does not; the status history recorded below is asserted
        // at the end.
        keys.List.Add(new KeyList.KeyBool { Key = "yellow", Status = true });
        keys.List.Add(new KeyList.KeyBool { Key = "red" });
        var status = Record(keys.OnStatusChange);
        var red = Scenes.Sprite(2, 1);
        Engine.RegisterResource("Character/red", red);
        var characters = Snapper(typeof(CharacterInterface), "yellow", "red");
        characters.OnValueChange.AddPersistentListener(keys, "CheckGameObjectName");
        characters.OnValueChange.AddPersistentListener(chosen, "SetGameObject");
        var content = characters.GetComponent<ScrollRect>().content;
        foreach (var card in content.GetComponentsInChildren<CharacterInterface>())
        {
            // Each card's character event drives a SpriteRenderer's sprite setter, so the red card
            // should show the sprite registered under Character/red.
            card.OnCharacterChange.AddPersistentListener(card.gameObject.AddComponent<SpriteRenderer>(), "set_sprite");
            card.Data = new CharacterData { Key = card.name };
        }
        var fields = Snapper(typeof(BattlefieldInterface), "Reef");
        fields.OnValueChange.AddPersistentListener(field, "SetGameObject");
        fields.GetComponentInChildren<BattlefieldInterface>().Data = Battlefield();
        Engine.Frame();
        // Each step gets 0.3 s to settle. With only two cards, two Next calls still end on red,
        // with content at x = -800, one 800-wide page left of the start.
        characters.Next();
        Engine.Run(0.3f);
        characters.Next();
        Engine.Run(0.3f);
        Assert.Equal((-800f, "red", "red", "Reef"), (content.anchoredPosition.x, keys.SelectedKey, chosen.Data.Key, field.Data.Name));
        Assert.Same(red, content.GetChild(1).GetComponent<SpriteRenderer>().sprite);
        // Previous goes back to page 0, content x = 0, and the selection returns to yellow.
        characters.Previous();
        Engine.Run(0.3f);
        Assert.Equal((0f, "yellow"), (content.anchoredPosition.x, keys.SelectedKey));
        Assert.Equal(new[] { true, false, true }, status);

        // The room is named Reef, the same name as the battlefield card, and the lobby is built
        // from field.Data, linking the scroll choice to the battle.
        Server.CreateRoom(Zone, BattleRoom("Reef"));
        AddExtension(Server);
        Battle battle = null;
        // The Loading scene builds nothing; only the Battle scene builds objects, and it captures
        // them in battle.
        Engine.RegisterScene("Loading", () => { });
        Engine.RegisterScene("Battle", () => battle = BuildBattle());
        BuildLobby(Submarine(), field.Data).Connection.Connect();
        Engine.Run(3);
        Assert.Equal(new Color(0.1f, 0.2f, 0.6f, 0.7f), battle.Fluid.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void BattlefieldLookFollowsFieldAndCamera()
    {
        // Camera.main finds the camera by its MainCamera tag.
        var camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        var fit = New<FitToScreen>("Frame", camera.transform);
        fit.Height = fit.Width = true;
        var fluid = New<FluidController>("Fluid", null, typeof(SpriteRenderer), typeof(BuoyancyEffector2D), typeof(BattlefieldInterface));
        var look = fluid.GetComponent<BattlefieldInterface>();
        look.OnFluidColorChange.AddPersistentListener(fluid, "SetColor");
        var bg = New<BackgroundController>("Background", null);
        var lists = new[] { bg.FrontSprites, bg.MidSprites, bg.BackSprites };
        var layers = new ScrollingBackground[3];
        for (int l = 0; l < 3; l++)
        {
            // The sprite sizes differ per layer through 1 << l (1, 2, 4), yet every tile is later
            // expected to be 20 tall, the height passed to SetSize.
            lists[l].Add(new BackgroundController.KeySprite { Key = "reef", Source = Scenes.Sprite(4, 1 << l) });
            layers[l] = New<ScrollingBackground>("Layer", bg.transform);
            for (int i = 0; i < 3; i++)
            {
                Make("Tile", layers[l].transform, typeof(SpriteRenderer));
            }
        }
        (bg.Front, bg.Mid, bg.Back) = (layers[0], layers[1], layers[2]);
        Activate(camera, fluid.gameObject, bg.gameObject);
        Engine.Frame();
        // Green is left unset, so the SetColor listener should produce Color(1, 0, 0.5, 0.2).
        look.Data = new BattlefieldData { FluidRed = 1, FluidBlue = 0.5f, FluidAlpha = 0.2f };
        // The magnitude of 3 and angle of 45 are expected back on the buoyancy effector's
        // flowMagnitude and flowAngle.
        fluid.SetCurrent(3, 45);
        bg.SetBackground("reef");
        bg.SetSize(new Vector2(100, 20));
        // The camera sits at x = 27, yet every layer is expected at x = 20, with its three tiles
        // at local x -20, 0 and 20.
        camera.transform.position = new Vector3(27, 4, 0);
        fit.Run();
        Engine.Frame();
        Assert.Equal(new Color(1, 0, 0.5f, 0.2f), fluid.sprite.color);
        Assert.Equal((3f, 45f), (fluid.effector.flowMagnitude, fluid.effector.flowAngle));
        for (int l = 0; l < 3; l++)
        {
            Assert.Equal(new Vector3(20, 0, 0), layers[l].transform.position);
            for (int i = 0; i < 3; i++)
            {
                var tile = layers[l].transform.GetChild(i).GetComponent<SpriteRenderer>();
                Assert.Same(lists[l][0].Source, tile.sprite);
                Assert.Equal((20f, 20f * i - 20), (tile.bounds.size.y, tile.transform.localPosition.x));
            }
        }
        // The expected x scale is 10 * 1920 / 1080, written as 1920 / 108, and the y scale is 10:
        // a 1920 by 1080 ratio.
        Assert.Equal(new Vector3(1920 / 108f, 10, 0), fit.transform.localScale);
        Assert.Equal(camera.transform.position, fit.transform.position);
    }

    [Fact]
    public void SavedVolumesApplyToMusicAndSoundsOfTheNextRun()
    {
        // A fresh temp path means no saved prefs from an earlier run are read. The path is set
        // back to null at the end.
        PlayerPrefs.FilePath = Path.GetTempPath() + Guid.NewGuid();
        var prefs = Settings().GetComponentsInChildren<PlayerPrefFloat>();
        Assert.Equal(0.5f, SoundManager.MusicVolume);
        // prefs[0] is Music and prefs[1] is Sound, in creation order. Only Sound is saved
        // explicitly, yet the next run expects music at 0.25 and sounds at 0.75.
        prefs[0].SetValue(0.25f);
        prefs[1].SetValue(0.75f);
        prefs[1].Save();
        // Resetting Engine and SoundManager simulates a restart, so only values read back from the
        // file can carry over.
        Engine.Reset();
        SoundManager.Reset();
        var music = Settings();
        var audios = music.Audios.Select(a => a.Audio).ToArray();
        Assert.True(audios[0].isPlaying);
        // Switching to battle should stop menu and play battle at the music volume of 0.25.
        // PlaySound plays the click as a one-shot at the sound volume of 0.75.
        music.PlayMusic("battle");
        music.GetComponent<SoundPlayer>().PlaySound();
        Assert.Equal((false, true, 0.25f), (audios[0].isPlaying, audios[1].isPlaying, audios[1].volume));
        var click = music.GetComponent<AudioSource>();
        Assert.Equal((click.clip, 0.75f), (click.LastOneShot, click.LastOneShotVolume));
        PlayerPrefs.FilePath = null;
    }

    [Fact]
    public void TransitionShowsLoadingForASecondThenTheTarget()
    {
        Engine.RegisterScene("Loading", () => new GameObject("Spinner"));
        Engine.RegisterScene("Battle", () => new GameObject("Arena"));
        // Permanent should keep Game alive across the switch, which the final game != null check
        // confirms.
        var game = New<TransitionTrigger>("Game", null, typeof(Permanent), typeof(TransitionManager));
        var lobby = Make("Lobby", null);
        Activate(game.gameObject, lobby);
        game.LoadScene("Battle");
        // At 0.95 s the lobby is gone and the spinner is shown. At 1.05 s, just past one second,
        // Battle is active. Unity's == null is also true for destroyed objects.
        Engine.Run(0.95f);
        Assert.True(lobby == null && GameObject.Find("Spinner") != null);
        Engine.Run(0.1f);
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("Spinner") == null && GameObject.Find("Arena") != null && game != null);
    }

    [Fact]
    public void UiMotionsEndExactlyOnTargetAndThenFire()
    {
        var fade = New<FadeIO>("Panel", null, typeof(LerpIO));
        var turn = New<Rotatable>("Card", null, typeof(RectTransform), typeof(Lerpable));
        var swim = New<Translatable>("Fish", null, typeof(InitialPosition));
        var move = New<SelfMovable>("Bubble", null, typeof(Bounce));
        var (slide, lerp, back) = (fade.GetComponent<LerpIO>(), turn.GetComponent<Lerpable>(), swim.GetComponent<InitialPosition>());
        swim.transform.position = new Vector3(1, 2, 0);
        (slide.Out, slide.In, lerp.Duration, lerp.Forward) = (Vector3.zero, new Vector3(0, 3, 0), 0.5f, new Vector3(7, 1, 0));
        (turn.Duration, turn.Forward, swim.Time, swim.Destination) = (1, new Vector3(0, 0, 90), 0.5f, new Vector3(4, 6, 0));
        (move.Speed, move.DirectionX, move.Limit.x, move.GetComponent<Bounce>().Amplitude) = (2, 1, 3, 2);
        // Counts completions of four events. After the first second, three should have fired;
        // OnReturned fires only after Return.
        int fired = 0;
        foreach (var e in new UnityEvent[] { fade.OnFadeOut, slide.OnLerpIn, swim.OnDestinationReached, back.OnReturned })
        {
            e.AddListener(() => fired++);
        }
        Activate(fade.gameObject, turn.gameObject, swim.gameObject, move.gameObject);
        Engine.Frame();
        fade.FadeOut(0.5f);
        slide.LerpIn(0.5f);
        lerp.Lerp(true);
        turn.Rotate(true);
        swim.Begin();
        Engine.Run(1);
        Assert.Equal((3, 0f, slide.In), (fired, fade.GetComponent<CanvasGroup>().alpha, fade.transform.localPosition));
        // The Lerpable's Forward of (7, 1) is expected as the card's anchoredPosition, and the
        // fish should be at its Destination.
        Assert.Equal((new Vector2(7, 1), swim.Destination), (((RectTransform)turn.transform).anchoredPosition, swim.transform.position));
        Assert.Equal(90, turn.transform.eulerAngles.z, 0);
        back.Return(0.5f);
        // Return takes 0.5 s, so 2.6 s is enough to bring the fish back to (1, 2, 0) and fire
        // OnReturned, making four.
        Engine.Run(2.6f);
        Assert.Equal((4, new Vector3(1, 2, 0)), (fired, swim.transform.position));
        // Bounce gives y = Amplitude * |sin t| = 2|sin t|. x advances at Speed 2 and wraps at
        // Limit 3, i.e. 2t mod 3, over the total elapsed Time.time.
        Assert.Equal(2 * Mathf.Abs(Mathf.Sin(Time.time)), move.transform.position.y, 4);
        Assert.Equal(2 * Time.time % 3, move.transform.position.x, 3);
    }

    [Fact]
    public void TheBannerLoadsAndShowsOnlyInTheTestEnvironment()
    {
        // Only the test environment should load and show the banner; prod and staging should each
        // fail exactly once.
        foreach (var env in new[] { "test", "prod", "staging" })
        {
            var ad = Add<AdUnit>("Ad");
            (ad.AppConfig = ScriptableObject.CreateInstance<AppConfig>()).Env = env;
            int loaded = 0, failed = 0;
            ad.OnAdLoaded.AddListener(() => loaded++);
            ad.OnAdFailedToLoad.AddListener(() => failed++);
            Engine.Frame();
            ad.Load();
            // The banner is read from the private adview field through reflection to check
            // IsShowing.
            var banner = (BannerView)ad.GetType().GetField("adview", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ad);
            Assert.Equal((env == "test", env != "test"), (loaded == 1 && banner.IsShowing, failed == 1));
        }
    }

    [Fact]
    public void DraggingAnAimPointBendsTheLineWithinItsAmplitude()
    {
        var camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.AddComponent<UserInteractionManager>();
        var panel = New<PowerPanel>("Panel", null);
        panel.circle = New<Circle>("Circle", panel.transform, typeof(LineRenderer));
        var line = panel.curvedLineRenderer = New<CurvedLineRenderer>("Line", panel.transform);
        (line.Amplitude, line.Length) = (1, 4);
        line.PointPrefab = Engine.Prefab("Point").AddComponent<PointController>();
        for (int i = 0; i < 3; i++)
        {
            var point = New<PointController>("Point", line.transform, typeof(CircleCollider2D));
            (point.transform.localPosition, point.Fixed) = (new Vector3(2 * i, 0, 0), i != 1);
            line.LinePoints.Add(point);
        }
        Activate(camera, panel.gameObject);
        Engine.Frame();
        // After Setup the line should hold five points at x = 0 to 4, spaced 1 apart across Length
        // 4.
        panel.Setup(8, 30, new[] { 2f, 6f });
        Assert.Equal(new[] { 0f, 1, 2, 3, 4 }, line.LinePoints.Select(p => p.transform.localPosition.x));
        // With 108 screen pixels per world unit about the 960 centre, x = 960 hits point 0 and
        // 1176 hits point 2. Integer x / 1000 gives 0 and 1, so the expected mid-drag heights are
        // 0 and 0.5. Point 0 is fixed and stays at 0.
        foreach (var x in new[] { 960, 1176 })
        {
            TouchKit.TouchBegan(0, new Vector2(x, 540));
            TouchKit.TouchMoved(0, new Vector2(x + 30, 550));
            TouchKit.TouchMoved(0, new Vector2(x + 30, 604));
            Assert.Equal(x / 1000 * 0.5f, line.LinePoints[(x - 960) / 108].transform.position.y, 4);
            TouchKit.TouchMoved(0, new Vector2(x + 30, 1000));
            TouchKit.TouchEnded(0, new Vector2(x + 30, 1000));
        }
        Engine.Frame();
        var points = line.LinePoints.Select(p => p.transform.position).ToArray();
        // The final drag to y = 1000 leaves point 2 at y = 1, the Amplitude.
        Assert.Equal(new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 1, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0) }, points);
        // Rendered position 20 on the LineRenderer should pass through the dragged point.
        Assert.True((line.GetComponent<LineRenderer>().GetPosition(20) - points[2]).magnitude < 1e-4);
        // With 0.5, the smoothed line's index 4 should land on point 2.
        Assert.Equal(points[2], LineSmoother.SmoothLine(points, 0.5f)[4]);
    }

    [Fact]
    public void PermanentObjectsOutliveASceneAndTriggersAreReported()
    {
        Engine.RegisterScene("Next", () => { });
        // Only Game is Permanent and carries the trigger components; Rock has just a collider.
        var game = Make("Game", null, typeof(Permanent), typeof(CircleCollider2D), typeof(ColliderTrigger), typeof(OnTrigger));
        var rock = Make("Rock", null, typeof(CircleCollider2D));
        Activate(game, rock);
        int entered = 0;
        game.GetComponent<ColliderTrigger>().OnTriggerEnter2DEvent.AddListener(() => entered++);
        // A trigger and a collision are both sent. Only the trigger should count, and neither
        // should raise an engine exception.
        Engine.Trigger(game, rock);
        Engine.Collide(game, rock, Vector2.up);
        SceneManager.LoadScene("Next");
        Engine.Frame();
        Assert.True(entered == 1 && Engine.Exceptions.Count == 0 && game != null && rock == null);
        // The SmartFox client connects with the test config, logs in and should end up in zone
        // Sea. A second client on port 1 should not connect.
        var config = Config();
        var client = new Sfs2X.SmartFox();
        client.Connect(config.ToConfigData());
        client.Send(new Sfs2X.Requests.LoginRequest("Ann"));
        config.Port = 1;
        var other = new Sfs2X.SmartFox();
        other.Connect(config.ToConfigData());
        Assert.Equal(("Sea", false), (client.CurrentZone, other.IsConnected));
    }

    [Fact]
    public void SelfRotatableTurnsAsFarInASecondAtAnyFrameRate()
    {
        var spin = Add<SelfRotatable>("Bubble");
        (spin.Speed, spin.Direction) = (30, Vector3.forward);
        // At 30 degrees per second, one second should add 30 degrees whether it is split into 20
        // or 100 steps, giving 30 and then 60.
        Engine.Run(1, 1 / 20f);
        Assert.Equal(30, spin.transform.eulerAngles.z, 2);
        Engine.Run(1, 1 / 100f);
        Assert.Equal(60, spin.transform.eulerAngles.z, 2);
    }
}
