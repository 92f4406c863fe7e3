/*
 * Unit tests that build small scenes by hand and check the platformer movement components, the
 * state machine, rhythm timing, the self-destroying effects, the Tiled helpers and pixel snapping.
 * Each test starts with Engine.Reset and then builds what it needs with the helpers: Box adds
 * solid boxes on the Ground layer, Body adds a 1x1 body that collides with them, and Thrown adds a
 * velocity component. Run turns seconds into 60 frames per second, and most expected numbers below
 * are traced with that rate. Set writes private fields by reflection where the tests need a value
 * the components keep private.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tiled2Unity;
using TorvaLix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The library's components (src/TorvaLix, src/Tiled2Unity and the small scripts in src/) on
// objects each test builds, driven by Engine frames.
public class LibraryTests
{
    /// <summary>
    /// GetMask goes through NameToLayer, so "Ground" gets a layer number on first use and Box later
    /// gets the same number back, because the stub's layer list is static.
    /// </summary>
    static readonly int _ground = LayerMask.GetMask("Ground");

    class LogState : StateMachineState
    {
        readonly string _name;
        readonly List<string> _log;
        readonly StateMachineState _next;

        public LogState(string name, List<string> log, StateMachineState next = null)
        {
            _name = name;
            _log = log;
            _next = next;
        }

        public override void OnStart() => _log.Add(_name + " start on " + _gameObject.name);
        public override void OnEnd() => _log.Add(_name + " end");

        /// <summary>
        /// ChangeState here switches to the next state before the next frame, which gives the order
        /// walk update, walk end, fly start, fly update that the state machine test expects.
        /// </summary>
        public override void OnUpdate()
        {
            _log.Add(_name + " update");
            if (_next != null)
                ChangeState(_next);
        }
    }

    // Records where its object is drawn: added after PixelSnap, it sees the snapped position.
    class DrawProbe : MonoBehaviour
    {
        public Vector3 Drawn;

        /// <summary>
        /// Records the position while the object is drawn. The PixelSnap tests also check that the
        /// transform holds its real position again afterwards.
        /// </summary>
        void OnWillRenderObject()
        {
            Drawn = transform.position;
        }
    }

    static void Run(float seconds)
    {
        // Rounds to whole frames: 0.25 s gives 15 frames, 2/60 gives 2 and 1.7 s gives 102.
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
            Engine.Frame();
    }

    static void Set(object target, string field, object value)
    {
        // Only a field declared on the runtime type is found this way, not a private field of a
        // base class. A misspelt name gives null from GetField, and SetValue then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    static GameObject Box(float x, float y, float width, float height)
    {
        // The collider is centred on the position. For example, Box(0, -0.5f, 20, 1) spans y from
        // -1 to 0, so a 1x1 body at y 0.5 rests on its top.
        var box = new GameObject("Box") { layer = LayerMask.NameToLayer("Ground") };
        box.transform.position = new Vector3(x, y);
        box.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return box;
    }

    // A 1x1 body centred at (x, y) that collides with the Ground layer.
    static PlatformerPhysics Body(float x, float y)
    {
        var body = new GameObject("Body");
        body.transform.position = new Vector3(x, y);
        body.AddComponent<BoxCollider2D>();
        PlatformerPhysics physics = body.AddComponent<PlatformerPhysics>();
        // The body itself stays on the Default layer, which is outside this mask, so its own
        // collider never blocks it.
        physics.CollisionMask = _ground;
        return physics;
    }

    static PlatformerVelocity Thrown(PlatformerPhysics body)
    {
        return body.gameObject.AddComponent<PlatformerVelocity>();
    }

    static RhythmSong PlaySong(float beatsPerMinute)
    {
        var source = new GameObject("Music").AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("song");
        // Whatever Play writes is captured and dropped here, not checked.
        Play.Capture(source.Play);
        return new RhythmSong(source, beatsPerMinute);
    }

    static void RegisterScreenFlash()
    {
        // The tests call this before ScreenFlash.Create. The prefab's Image turns its transform
        // into a RectTransform, and its _image field is set to that Image.
        Resources.Register("TorvaLix/ScreenFlash", () =>
        {
            var prefab = new GameObject("ScreenFlash");
            Image image = prefab.AddComponent<Image>();
            Set(prefab.AddComponent<ScreenFlash>(), "_image", image);
            return prefab;
        });
    }

    static Material TiledLayer(float opacity, bool withColor)
    {
        Material material = null;
        Engine.Build(() =>
        {
            var layer = new GameObject("Layer");
            material = layer.AddComponent<MeshRenderer>().material;
            // With withColor, _Color starts black, so the tests can see whether the component
            // changed it.
            if (withColor)
                material.SetColor("_Color", Color.black);
            layer.AddComponent<TiledInitialShaderProperties>().InitialOpacity = opacity;
        });
        Engine.Frame();
        return material;
    }

    /// <summary>
    /// With no sprite pixels per unit, the object is drawn by a MeshRenderer and has no sprite.
    /// </summary>
    static DrawProbe SnappedSprite(Camera camera, float? spritePixelsPerUnit, bool retroSnap = true)
    {
        var sprite = new GameObject("Sprite");
        // With the assets at 16 pixels per unit, this point snaps to the nearest sixteenth: 1.03
        // becomes 1 (16.48 rounds to 16) and -2.01 becomes -2 (-32.16 rounds to -32).
        sprite.transform.position = new Vector3(1.03f, -2.01f, 5);
        if (spritePixelsPerUnit == null)
        {
            sprite.AddComponent<MeshRenderer>();
        }
        else
        {
            Sprite art = Resources.Load<Sprite>("snap" + spritePixelsPerUnit);
            art.pixelsPerUnit = spritePixelsPerUnit.Value;
            sprite.AddComponent<SpriteRenderer>().sprite = art;
        }
        sprite.AddComponent<PixelSnap>();
        // DrawProbe is added after PixelSnap, so it reads the position PixelSnap has set for
        // drawing.
        DrawProbe probe = sprite.AddComponent<DrawProbe>();
        var pixelPerfect = camera.gameObject.AddComponent<PixelPerfectCamera>();
        pixelPerfect.retroSnap = retroSnap;
        pixelPerfect.assetsPixelsPerUnit = 16;
        Engine.Frame();
        return probe;
    }

    [Fact]
    public void PlatformerPhysics_TryMove_StopsAtWall()
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        Box(3, 2, 1, 5);
        PlatformerPhysics body = Body(0, 0.5f);
        Engine.Frame();

        // The wall spans x 2.5 to 3.5, so the body's right edge stops at 2.5. That puts its centre
        // at 2, and 2 is also the distance TryMoveX reports.
        Assert.Equal(2f, body.TryMoveX(5), 3);
        Assert.Equal(2f, body.transform.position.x, 3);
        Assert.Equal(0.5f, body.transform.position.y, 3);
    }

    [Fact]
    public void PlatformerPhysics_TryMove_ClimbsLowStep()
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        Box(3, 0.15f, 4, 0.3f);
        PlatformerPhysics body = Body(0, 0.5f);
        Engine.Frame();

        // The step spans x 1 to 5 and its top is at 0.3. After a move of 1 the body's edge is at
        // 1.5, over the step, and it is lifted so its bottom is at 0.3, which makes its centre y
        // 0.8.
        body.TryMoveX(1);

        Assert.Equal(1f, body.transform.position.x, 3);
        Assert.Equal(0.8f, body.transform.position.y, 3);
    }

    [Fact]
    public void PlatformerPhysics_IsGrounded_OnlyOnFloor()
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        PlatformerPhysics body = Body(0, 0.5f);
        Engine.Frame();
        Assert.True(body.IsGrounded());

        // This lifts the body's bottom to 1, a whole unit above the floor's top.
        body.TryMoveY(1);

        Assert.False(body.IsGrounded());
    }

    // Unblocked sideways moves follow ground that drops by less than the move, and leave the body
    // in the air above ground further down.
    [Theory]
    [InlineData(0.3f, 0.2f)]
    [InlineData(1f, 0.5f)]
    public void PlatformerPhysics_TryMove_FollowsGroundDownOnlyWithinReach(float drop, float expectedY)
    {
        Engine.Reset();
        // The floor's top is at -drop. A drop of 0.3 is within the 0.5 move, so the body's bottom
        // follows it to -0.3 (centre 0.2). A drop of 1 is out of reach, so the body stays at 0.5.
        Box(0, -drop - 0.5f, 20, 1);
        PlatformerPhysics body = Body(0, 0.5f);
        Engine.Frame();

        body.TryMoveX(0.5f);

        Assert.Equal(expectedY, body.transform.position.y, 3);
    }

    [Fact]
    public void PlatformerVelocity_WithConstantGravity_FallsAndLands()
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        // The body's bottom starts 2.5 units above the floor. It must land within the 30 frames of
        // Run(0.5f) and come to rest with its centre at 0.5.
        PlatformerPhysics body = Body(0, 3);
        PlatformerVelocity velocity = Thrown(body);
        body.gameObject.AddComponent<PlatformerConstantGravity>();
        int landings = 0;
        velocity.CollisionY.AddListener(() => landings++);

        Run(0.5f);

        Assert.Equal(0.5f, body.transform.position.y, 3);
        Assert.True(landings > 0);
        // Reset by the landing, so only this frame's gravity is left.
        Assert.InRange(velocity.Velocity.y, -5.01f, 0);
    }

    [Theory]
    [InlineData(true, 30f, 1)]
    [InlineData(false, 60f, 0)]
    public void PlatformerVelocity_HittingWall_RespondsOnlyWhenAsked(bool respond, float expectedSpeed, int expectedCollisions)
    {
        Engine.Reset();
        // The wall spans x 1 to 2. A speed of 60 for one frame asks for a move of 1 unit, but the
        // body's edge stops at 1 after half of that, so x is 0.5 in both cases.
        Box(1.5f, 0.5f, 1, 5);
        PlatformerVelocity velocity = Thrown(Body(0, 0.5f));
        velocity.RespondToCollision = respond;
        velocity.Velocity = new Vector2(60, 0);
        int collisions = 0;
        velocity.CollisionX.AddListener(() => collisions++);

        Engine.Frame();

        Assert.Equal(0.5f, velocity.transform.position.x, 3);
        Assert.Equal(expectedSpeed, velocity.Velocity.x, 2);
        Assert.Equal(expectedCollisions, collisions);
    }

    // Landing gives the jump back: with g -300 a 75 jump lasts 0.5 s.
    [Fact]
    public void PlatformerJump_PressedOnGround_JumpsAndRaisesJumpEvent()
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        PlatformerPhysics body = Body(0, 0.5f);
        Thrown(body);
        body.gameObject.AddComponent<PlatformerConstantGravity>();
        var jumps = new List<int>();
        body.gameObject.AddComponent<PlatformerJump>().JumpEvent.AddListener(jumps.Add);

        for (int press = 0; press < 2; press++)
        {
            Input.SetHeld("up", true);
            Run(0.25f);
            // With no button held at release, the jump rises 75 × 0.25 − 300 × 0.25² / 2 ≈ 9.4
            // units in 0.25 s, so the centre is near 9.9, well above 5.
            Assert.True(body.transform.position.y > 5);
            Input.SetHeld("up", false);
            Run(0.5f);
            Assert.Equal(0.5f, body.transform.position.y, 3);
        }

        // The event reports 1 for both presses, because the landing in between gives the jump
        // back.
        Assert.Equal(new[] { 1, 1 }, jumps);
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 2)]
    public void PlatformerJump_InAir_JumpsAgainOnlyWithJumpsLeft(int jumpCount, int expectedJumps)
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        PlatformerPhysics body = Body(0, 0.5f);
        // This body has no gravity component, so after the first jump it keeps rising and never
        // lands. A second press counts only when JumpCount allows a jump in the air.
        Thrown(body);
        var jump = body.gameObject.AddComponent<PlatformerJump>();
        jump.JumpCount = jumpCount;
        var jumps = new List<int>();
        jump.JumpEvent.AddListener(jumps.Add);

        for (int press = 0; press < 2; press++)
        {
            Input.SetHeld("up", true);
            Engine.Frame();
            Input.SetHeld("up", false);
            Engine.Frame();
        }

        Assert.Equal(expectedJumps, jumps.Count);
        Assert.False(body.IsGrounded());
    }

    [Fact]
    public void PlatformerJumpGravity_HeldButton_PullsLess()
    {
        Engine.Reset();
        PlatformerVelocity velocity = Thrown(Body(0, 0));
        velocity.gameObject.AddComponent<PlatformerJumpGravity>();

        Input.SetHeld("up", true);
        Engine.Frame();
        // One frame while the button is held adds -2.5, which is -150 per second. The released
        // frame adds -5 more, which is -300 per second, twice the pull.
        Assert.Equal(-2.5f, velocity.Velocity.y, 3);

        Input.SetHeld("up", false);
        Engine.Frame();
        Assert.Equal(-7.5f, velocity.Velocity.y, 3);
    }

    [Fact]
    public void PlatformerHorizontalMovement_ButtonHeld_Walks()
    {
        Engine.Reset();
        Box(0, -0.5f, 100, 1);
        PlatformerPhysics body = Body(0, 0.5f);
        body.gameObject.AddComponent<PlatformerHorizontalMovement>();

        Input.SetHeld("right", true);
        Run(0.5f);

        // A 25-unit walk in 0.5 s is 50 units per second. The 100-wide floor spans x from -50 to
        // 50, so the body never walks off it.
        Assert.Equal(25f, body.transform.position.x, 3);
        Assert.Equal(0.5f, body.transform.position.y, 3);
    }

    [Fact]
    public void PlatformerHorizontalMovement_BothButtonsHeld_StaysPut()
    {
        Engine.Reset();
        PlatformerPhysics body = Body(0, 0.5f);
        body.gameObject.AddComponent<PlatformerHorizontalMovement>();

        Input.SetHeld("left", true);
        Input.SetHeld("right", true);
        Run(0.5f);

        Assert.Equal(0f, body.transform.position.x);
    }

    [Fact]
    public void OneWayPlatform_LetsBodyUpThroughAndHoldsItFromAbove()
    {
        Engine.Reset();
        // The platform spans y 2.75 to 3.25, right above the body's path.
        Box(0, 3, 4, 0.5f).AddComponent<OneWayPlatformCollidable>();
        PlatformerPhysics body = Body(0, 0.5f);
        PlatformerVelocity velocity = Thrown(body);
        velocity.Velocity = new Vector2(0, 20);
        body.gameObject.AddComponent<PlatformerConstantGravity>().Gravity = new Vector2(0, -40);

        // With a speed of 20 upward and gravity of -40, the body peaks after 0.5 s at 0.5 + 10 − 5
        // = 5.5, above the platform.
        Run(0.5f);
        Assert.True(body.transform.position.y > 5);

        Run(1);
        // On the way down it lands on the platform's top at 3.25, with its centre at 3.75, about
        // 0.8 s after the start.
        Assert.Equal(3.75f, body.transform.position.y, 3);
        Assert.True(body.IsGrounded());
    }

    [Fact]
    public void OneWayPlatform_WalkedIntoFromTheSide_LetsBodyThrough()
    {
        Engine.Reset();
        Box(0, -0.5f, 20, 1);
        // The platform spans x 1.5 to 2.5 at the body's height, right in the path of the move.
        Box(2, 0.5f, 1, 1).AddComponent<OneWayPlatformCollidable>();
        PlatformerPhysics body = Body(0, 0.5f);
        Engine.Frame();

        body.TryMoveX(3);

        Assert.Equal(3f, body.transform.position.x, 3);
    }

    [Fact]
    public void StateMachine_ChangeState_EndsOldStateAndRunsNewOne()
    {
        Engine.Reset();
        var log = new List<string>();
        var machine = new GameObject("Witch").AddComponent<StateMachine>();
        var fly = new LogState("fly", log);

        machine.ChangeState(new LogState("walk", log, fly));
        // Two frames: in the first, walk updates and hands over to fly; in the second, fly
        // updates.
        Run(2 / 60f);

        Assert.Equal(new[] { "walk start on Witch", "walk update", "walk end", "fly start on Witch", "fly update" }, log);
        Assert.Same(fly, machine.CurrentState);
    }

    [Fact]
    public void RhythmSong_PlayingSource_BeatsOnTempo()
    {
        Engine.Reset();
        RhythmSong song = PlaySong(120);
        int beats = 0;

        for (int frame = 0; frame < 100; frame++)
        {
            Engine.Frame();
            if (song.Beat())
                beats++;
        }

        // At 120 beats per minute, 100 frames (1.67 s) hold 3.33 beats, so Beat() is true three
        // times and CurrentBeat is about 100/30.
        Assert.Equal(3, beats);
        Assert.Equal(100 / 30f, song.CurrentBeat(), 1);
    }

    [Fact]
    public void RhythmSong_SlowedGame_KeepsToTheAudio()
    {
        Engine.Reset();
        RhythmSong song = PlaySong(60);
        Time.timeScale = 0.5f;

        for (int frame = 0; frame < 60; frame++)
        {
            Engine.Frame();
            song.CurrentTime();
        }

        // Sixty frames at half game speed are 0.5 s of scaled time but about 1 s of audio, and the
        // song time is expected to follow the audio.
        Assert.InRange(song.CurrentTime(), 0.94f, 1.01f);
    }

    [Fact]
    public void Vector2_Angle_CountsDegreesAnticlockwiseFromEast()
    {
        Engine.Reset();
        // The length of the vector does not matter: (2, 0) gives 0 just as a unit vector would.
        Assert.Equal(0f, new Vector2(2, 0).Angle(), 3);
        Assert.Equal(90f, new Vector2(0, 1).Angle(), 3);
        Assert.Equal(180f, new Vector2(-1, 0).Angle(), 3);
        Assert.Equal(270f, new Vector2(0, -1).Angle(), 3);
    }

    [Fact]
    public void GetRequiredComponent_Missing_ReportsTypeAndObject()
    {
        Engine.Reset();

        string output = Play.Capture(() =>
        {
            // The stub's RequireComponent adds nothing, so PlatformerPhysics is missing. The
            // object part of the message comes from Object.ToString.
            new GameObject("Walker").AddComponent<PlatformerHorizontalMovement>();
            Engine.Frame();
        });

        Assert.Equal("Error: Missing required component TorvaLix.PlatformerPhysics for Walker (UnityEngine.GameObject)",
            output.Trim());
    }

    [Fact]
    public void ScreenFlash_Create_FadesOutAndDestroysItself()
    {
        Engine.Reset();
        RegisterScreenFlash();

        ScreenFlash flash = ScreenFlash.Create(new Color(1, 0, 0, 1), 0.5f);
        Run(0.25f);
        Color color = flash.GetComponent<Image>().color;
        Assert.Equal(1f, color.r);
        // Alpha falls from 1 to 0 over the 0.5 s duration, so at 0.25 s it is 0.5, while red is
        // left at 1.
        Assert.Equal(0.5f, color.a, 3);

        Run(0.3f);
        // Destroyed after 0.55 s; the overloaded == makes the destroyed flash equal null.
        Assert.True(flash == null);
    }

    [Fact]
    public void ScreenFlash_ZeroDuration_ReportsAndLastsOneSecond()
    {
        Engine.Reset();
        RegisterScreenFlash();

        ScreenFlash flash = null;
        string output = Play.Capture(() => flash = ScreenFlash.Create(0));
        Run(0.5f);

        Assert.Contains("Invalid duration 0 for ScreenFlash, using 1 instead", output);
        // With the 1 s fallback, alpha after 0.5 s is 0.5.
        Assert.Equal(0.5f, flash.GetComponent<Image>().color.a, 3);
    }

    [Fact]
    public void FadeSprite_RisesFadesAndDestroysItself()
    {
        Engine.Reset();
        var puff = new GameObject("Puff");
        var renderer = puff.AddComponent<SpriteRenderer>();
        puff.AddComponent<FadeSprite>();

        Run(0.05f);
        Assert.Equal(1f, renderer.color.a);

        Run(0.1f);
        Assert.Equal(0.5f, renderer.color.a, 3);
        // After 0.15 s the puff has risen 3 units from 0 and is half faded.
        Assert.Equal(3f, puff.transform.position.y, 3);

        Run(0.1f);
        Assert.True(puff == null);
    }

    [Fact]
    public void DestroyAfterSeconds_DestroysOnceItsTimeHasPassed()
    {
        Engine.Reset();
        var spark = new GameObject("Spark");
        Set(spark.AddComponent<DestroyAfterSeconds>(), "_time", 0.5f);

        Run(0.45f);
        // After 27 frames (0.45 s) the 0.5 s time has not passed yet; after 33 frames (0.55 s) it
        // has.
        Assert.True(spark != null);

        Run(0.1f);
        Assert.True(spark == null);
    }

    [Fact]
    public void ParticleCleanup_DestroysAfterDurationAndBothLifetimes()
    {
        Engine.Reset();
        var smoke = new GameObject("Smoke");
        smoke.AddComponent<ParticleSystem>().main = new ParticleSystem.MainModule
        {
            duration = 1,
            startLifetime = new ParticleSystem.MinMaxCurve { constant = 0.25f, constantMax = 0.5f },
        };
        smoke.AddComponent<ParticleCleanup>();

        // Duration 1 plus lifetimes 0.25 and 0.5 make 1.75 s, so the object is still there at 1.7
        // s and gone at 1.8 s.
        Run(1.7f);
        Assert.True(smoke != null);

        Run(0.1f);
        Assert.True(smoke == null);
    }

    [Fact]
    public void Scroller_RisesAndWrapsAfterATile()
    {
        Engine.Reset();
        var sky = new GameObject("Sky");
        sky.transform.position = new Vector3(1, 2, 3);
        var scroller = sky.AddComponent<Scroller>();
        scroller.scrollSpeed = 2;

        Run(0.25f);
        Assert.Equal(2.5f, sky.transform.position.y, 3);

        Run(0.35f);
        // At speed 2 the sky would reach y 3.2 after 0.6 s. It shows 2.2 because it has wrapped
        // back one unit after rising a whole unit.
        Assert.Equal(2.2f, sky.transform.position.y, 3);
        Assert.Equal(1f, sky.transform.position.x);
    }

    [Fact]
    public void TileAnimator_ShowsRendererOnlyInItsWindow()
    {
        Engine.Reset();
        var tile = new GameObject("Water");
        var renderer = tile.AddComponent<MeshRenderer>();
        var animator = tile.AddComponent<TileAnimator>();
        animator.StartTime = 0.2f;
        animator.Duration = 0.1f;
        animator.TotalAnimationTime = 0.5f;

        var shown = new List<bool>();
        // The times add up to 0.1, 0.25, 0.35 and 0.75 s. With a 0.5 s cycle these fall at 0.1,
        // 0.25, 0.35 and 0.25 within it, and only 0.25 is in the 0.2 to 0.3 window.
        foreach (float seconds in new[] { 0.1f, 0.15f, 0.1f, 0.4f })
        {
            Run(seconds);
            shown.Add(renderer.enabled);
        }

        Assert.Equal(new[] { false, true, false, true }, shown);
    }

    [Fact]
    public void TiledInitialShaderProperties_SetsMaterialOpacity()
    {
        Engine.Reset();
        // The starting black is not kept: the expected colour is white, with the opacity as alpha.
        Assert.Equal(new Color(1, 1, 1, 0.5f), TiledLayer(0.5f, true).GetColor("_Color"));
    }

    // Full opacity, or a material without _Color, is left alone.
    [Theory]
    [InlineData(1f, true)]
    [InlineData(0.5f, false)]
    public void TiledInitialShaderProperties_LeavesMaterialAlone(float opacity, bool withColor)
    {
        Engine.Reset();
        Material material = TiledLayer(opacity, withColor);
        Assert.Equal(withColor, material.HasProperty("_Color"));
        // In the stub, a name that was never set reads as an all-zero colour. So for a material
        // without _Color this checks that no value was added.
        Assert.Equal(withColor ? Color.black : default, material.GetColor("_Color"));
    }

    [Fact]
    public void ImportBehaviour_LeftInScene_ReportsEveryFrame()
    {
        Engine.Reset();
        var import = new GameObject("Map").AddComponent<ImportBehaviour>();
        import.Tiled2UnityXmlPath = "map.xml";

        string output = Play.Capture(() => Run(2 / 60f));

        string error = "Error: ImportBehaviour based on 'map.xml' left in scene after importing. " +
            "Check if import was successful and remove this object from scene Map";
        // Two frames give the error twice, one line each.
        Assert.Equal(error + Environment.NewLine + error, output.Trim());
    }

    [Fact]
    public void PixelSnap_RetroSnapCamera_SnapsWhileDrawnAndRestores()
    {
        Engine.Reset();
        var camera = new GameObject("Camera").AddComponent<Camera>();

        DrawProbe probe = SnappedSprite(camera, 100);

        // On the sixteenths grid, 1.03 draws at 1 and -2.01 at -2, while z is not snapped.
        Assert.Equal(1f, probe.Drawn.x, 4);
        Assert.Equal(-2f, probe.Drawn.y, 4);
        Assert.Equal(5f, probe.Drawn.z);
        // After drawing, the transform holds its unsnapped position again.
        Assert.Equal(new Vector3(1.03f, -2.01f, 5), probe.transform.position);
    }

    [Fact]
    public void PixelSnap_RetroSnapOff_DrawsRealPosition()
    {
        Engine.Reset();
        var camera = new GameObject("Camera").AddComponent<Camera>();

        DrawProbe probe = SnappedSprite(camera, 100, false);

        Assert.Equal(new Vector3(1.03f, -2.01f, 5), probe.Drawn);
    }

    // An odd pixel count puts the grid half a camera pixel (1/48 unit here) off the centre, on
    // the assets' grid whatever the sprite's own pixels per unit, and with no sprite at all.
    [Theory]
    [InlineData(16f)]
    [InlineData(100f)]
    [InlineData(null)]
    public void PixelSnap_OddCameraWidth_ShiftsGridByHalfAPixel(float? spritePixelsPerUnit)
    {
        Engine.Reset();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        // 321 pixels is an odd width. The 240-pixel height over an orthographic height of 10 units
        // gives 24 pixels per unit, so half a pixel is 1/48 unit.
        camera.pixelWidth = 321;
        camera.orthographicSize = 5;

        DrawProbe probe = SnappedSprite(camera, spritePixelsPerUnit);

        // With the grid of sixteenths shifted by 1/48, x 1.03 snaps to 1 + 1/48, because 1.03 −
        // 1/48 ≈ 1.009 is nearest 1. The 240-pixel height is even, so y is not shifted.
        Assert.Equal(1f + 1 / 48f, probe.Drawn.x, 4);
        Assert.Equal(-2f, probe.Drawn.y, 4);
    }
}
