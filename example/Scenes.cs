/*
 * Creates every scene the game can load as plain GameObjects carrying the game's components, with
 * their fields set directly in code. Register binds each scene name to a builder method and then
 * calls Prefabs. The builders read the static prefab fields that Prefabs fills, so Register must
 * run before any level, PrefabManager or spawner is built. Small helpers for positioned objects,
 * shapes, trigger zones, sight spheres, cameras, progression and music are shared by the builders.
 * Most level logic consists of a Trigger, a cause component and an effect component placed on the
 * same object, with some objects found by their tags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One builder per scene the game loads. Each creates its objects with the game's own components and the
/// values an inspector would give them; blank placeholders stand for art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only Prefabs assigns these fields, so they stay null until Register has run; Player,
    /// PrefabManagerObject and Arena read them.
    /// </summary>
    static GameObject s_TrailPrefab, s_PiecePrefab, s_CorePrefab, s_FriendlyPrefab, s_EnemyPrefab;
    public static GameObject s_RaindropPrefab;

    public static void Register()
    {
        Host.RegisterScene("MainMenu", MainMenu);
        // Two names are bound to the same menu builder.
        Host.RegisterScene("MenuScene", MainMenu);
        // The level-select and options scenes are built inline: each gets a menu camera and a
        // progression set to level 0.
        Host.RegisterScene("LevelSelect", () => { MenuCamera(); Progression(0); new GameObject("LevelSelect").AddComponent<LevelSelectScreen>(); });
        Host.RegisterScene("OptionsMenu", () => { MenuCamera(); Progression(0); new GameObject("OptionsMenu").AddComponent<OptionsMenu>(); });
        Host.RegisterScene("credits", Credits);
        Host.RegisterScene("video", Video);
        Host.RegisterScene("intro", Intro);
        Host.RegisterScene("level1", Level1);
        Host.RegisterScene("level2", Level2);
        Host.RegisterScene("arena", Arena);
        // Prefabs runs last, and the builders only read its fields when a scene is built, which
        // happens after Register.
        Prefabs();
    }

    public static AudioClip Clip(string name, float seconds)
    {
        // Mono clip at 44100 Hz: 8 seconds give 352800 samples, and fractions are truncated, so
        // 0.3 s gives 13230 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the position, so the given position is a world position; the
        // default null parent leaves the object at the root.
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Obj(name, parent.transform.position, parent.transform).AddComponent<T>();
    }

    static void MenuCamera()
    {
        // The menu camera sits at z -10 and is tagged MainCamera.
        GameObject cam = Obj("Main Camera", new Vector3(0, 0, -10));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
    }

    static LevelProgression Progression(int currentLevel)
    {
        LevelProgression progression = new GameObject("LevelProgression").AddComponent<LevelProgression>();
        // Level order is level1 then level2, and currentLevel indexes this array, so Level2 passes
        // 1.
        progression.levels = new string[] { "level1", "level2" };
        progression.currentLevel = currentLevel;
        return progression;
    }

    static void MusicController()
    {
        GameObject root = new GameObject("MultiTrackSound");
        // The root object is tagged MultiTrackSound; one Music track under it holds two 8-second
        // looping sources.
        root.tag = "MultiTrackSound";
        Track track = Obj("Music", Vector3.zero, root.transform).AddComponent<Track>();
        track.trackName = "music";
        foreach (string name in new string[] { "drums", "melody" })
        {
            AudioSource source = Obj(name, Vector3.zero, track.transform).AddComponent<AudioSource>();
            source.clip = Clip(name, 8);
            source.loop = true;
            // List order gives drums index 0 and melody index 1. Drums start at volume 1 and
            // melody starts silent.
            track.sounds.Add(new SingleAudioTrack { sound = source, initialVolume = name == "drums" ? 1f : 0f, name = name });
        }
        root.AddComponent<MultiTrackController>().tracks.Add(track);
    }

    public static Narration MakeNarration(string label, float priority, float seconds, params string[] subtitles)
    {
        Narration narration = ScriptableObject.CreateInstance<Narration>();
        narration.name = label;
        narration.label = label;
        narration.m_AudioClip = Clip(label, seconds);
        narration.m_Priority = priority;
        // The clip length is split evenly over the subtitles: 3 seconds with two lines gives 1.5
        // seconds each. With no subtitles the array is empty and the loop never divides.
        narration.m_Subtitles = new Narration.Subtitle[subtitles.Length];
        for (int i = 0; i < subtitles.Length; ++i)
            narration.m_Subtitles[i] = new Narration.Subtitle { Text = subtitles[i], TimeOnScreen = seconds / subtitles.Length };
        return narration;
    }

    static void MainMenu()
    {
        MenuCamera();
        GameObject session = new GameObject("Session");
        // The session object is found by its "Session" tag.
        session.tag = "Session";
        session.AddComponent<TestSessionScript>();
        MenuScreen menu = new GameObject("Menu").AddComponent<MenuScreen>();
        menu.greenlightTexture = new Texture2D(256, 64) { name = "greenlight" };
        Progression(0);
        MusicController();
    }

    static void Credits()
    {
        MenuCamera();
        GameObject credits = new GameObject("Credits");
        // The newline splits the credits text into two lines.
        credits.AddComponent<GUIText>().text = "Design, code and sound: the team\nThanks for playing";
        credits.AddComponent<Credits>();
        Progression(0);
    }

    static void Video()
    {
        MenuCamera();
        GameObject quad = Obj("Movie", new Vector3(0, 0, 5));
        quad.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = new MovieTexture(640, 360, 3) { name = "particulars" } };
        AudioSource sound = quad.AddComponent<AudioSource>();
        sound.clip = Clip("particulars", 3);
        // PlayMovie gets the AudioSource on the same quad that carries the movie material.
        quad.AddComponent<PlayMovie>().audioSource = sound;
        new GameObject("MovieUI").AddComponent<MovieUI>();
        // The call-to-action object has a 2×1×1 box collider and a green material at (4, 3, 0).
        GameObject call = Obj("CallToAction", new Vector3(4, 3, 0));
        call.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        call.AddComponent<Renderer>().sharedMaterial = new Material { color = new Color(0.2f, 0.8f, 0.2f) };
        call.AddComponent<CallToAction>().m_URL = "http://www.nextgame.example/buy";
        Progression(0);
    }

    static void Intro()
    {
        MenuCamera();
        GameObject play = new GameObject("Play");
        play.tag = "Play";
        play.AddComponent<TestPlayScript>();
        // The intro narration has one priority, a 3-second clip and two subtitles of 1.5 seconds
        // each.
        new GameObject("IntroNarration").AddComponent<NarrationTrigger>().m_Narration =
            MakeNarration("intro", 1, 3, "Once there was a quiet plane.", "Its shapes were at peace.");
        // ToFirstLevel combines a Trigger, a cause and an effect on one object, the pattern most
        // trigger objects in these builders follow.
        GameObject next = new GameObject("ToFirstLevel");
        next.AddComponent<Trigger>();
        next.AddComponent<NarrationQueueEmptyCause>();
        next.AddComponent<LoadFirstLevel>();
        Progression(0);
    }

    static void Prefabs()
    {
        // Every prefab is made once through Host.Prefab and kept in a static field for later
        // scenes.
        s_TrailPrefab = Host.Prefab("Trail");
        s_TrailPrefab.AddComponent<DestroyDelay>();

        s_CorePrefab = Host.Prefab("Core");
        DynamicShape core = s_CorePrefab.AddComponent<DynamicShape>();
        // The core is a regular hexagon of size 0.3, generated on start.
        core.generateOnStart = true;
        core.isRegular = true;
        core.numberOfSides = 6;
        core.size = 0.3f;
        s_CorePrefab.AddComponent<Core>();

        s_PiecePrefab = Host.Prefab("Piece");
        // Pieces are rotated 90° about x, the same as Shape and the level camera, so every shape
        // lies in the plane the camera looks down on.
        s_PiecePrefab.transform.rotation = Quaternion.Euler(90, 0, 0);
        s_PiecePrefab.AddComponent<Rigidbody>().drag = 2;
        BreakableShape piece = s_PiecePrefab.AddComponent<BreakableShape>();
        piece.m_corpseSounds = new AudioClip[] { Clip("corpse", 0.3f) };

        // The Friendly and Enemy prefabs are built by the same helpers as scene objects, at the
        // origin.
        s_FriendlyPrefab = Friendly(Host.Prefab("Friendly"), Vector3.zero);
        // The enemy prefab gets an empty patrol array (not null) and a sight radius of 60.
        s_EnemyPrefab = Enemy(Host.Prefab("Enemy"), Vector3.zero, new Node[0], 60);

        s_RaindropPrefab = Host.Prefab("Raindrop");
        // Raindrops are tagged "Rain" and carry a 0.2-radius sphere collider and a RainTimer.
        s_RaindropPrefab.tag = "Rain";
        s_RaindropPrefab.AddComponent<Rigidbody>();
        s_RaindropPrefab.AddComponent<SphereCollider>().radius = 0.2f;
        s_RaindropPrefab.AddComponent<RainTimer>();
    }

    public static GameObject Shape(GameObject go, Vector3 position, int sides, float size, Color colour)
    {
        go.transform.position = position;
        // Shapes are rotated 90° about x to match the level camera.
        go.transform.rotation = Quaternion.Euler(90, 0, 0);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.drag = 4;
        body.angularDrag = 25;
        BreakableShape shape = go.AddComponent<BreakableShape>();
        // This reads a RageSpline straight after BreakableShape is added, so one must be on the
        // object by then; if GetComponent returned null, this line would throw.
        go.GetComponent<RageSpline>().SetFillColor1(colour);
        shape.generateOnStart = true;
        shape.isRegular = true;
        shape.numberOfSides = sides;
        shape.size = size;
        // Every shape gets a core by default; Level1's Shell sets hasCore back to false.
        shape.hasCore = true;
        // Each sound array holds a single placeholder clip.
        shape.m_wallSounds = new AudioClip[] { Clip("wall", 0.3f) };
        shape.m_RainSounds = new AudioClip[] { Clip("rain", 0.2f) };
        shape.m_breakSounds = new AudioClip[] { Clip("break", 0.5f) };
        shape.m_deathSounds = new AudioClip[] { Clip("death", 0.8f) };
        return go;
    }

    /// <summary>A child trigger zone that tells its parent it saw the player.</summary>
    static void Sight(GameObject owner, float radius)
    {
        // The sight sphere is a child placed at the owner's position, so it follows the owner.
        GameObject sight = Obj("Sight", owner.transform.position, owner.transform);
        sight.AddComponent<SphereCollider>().radius = radius;
        sight.GetComponent<SphereCollider>().isTrigger = true;
        sight.AddComponent<Trigger>();
        sight.AddComponent<PlayerLocationCause>();
        sight.AddComponent<AISeePlayerEffect>();
    }

    static GameObject Player(Vector3 position)
    {
        GameObject player = Shape(new GameObject("Player"), position, 3, 1, new Color(0.2f, 0.6f, 1f));
        player.tag = "Player";
        BreakableShape shape = player.GetComponent<BreakableShape>();
        // The regular triangle set up by Shape is replaced by three explicit points with the tip
        // at (1.2, 0).
        shape.isRegular = false;
        shape.irregularPoints = new List<Vector2> { new Vector2(1.2f, 0), new Vector2(-0.6f, 0.8f), new Vector2(-0.6f, -0.8f) };
        PlayerMovementScript movement = player.AddComponent<PlayerMovementScript>();
        movement.m_RotateSpeed = 10;
        movement.sprintSound = Clip("dash", 0.4f);
        player.AddComponent<PlayerSpawning>();
        player.AddComponent<DashTail>().m_TrailPrefab = s_TrailPrefab;
        player.AddComponent<AudioSource>();
        player.AddComponent<WallCollisionSound>().sounds = new AudioClip[] { Clip("thud", 0.3f), Clip("bump", 0.3f) };
        player.AddComponent<CorpseCollisionSound>().sounds = new AudioClip[] { Clip("crunch", 0.3f) };
        // The attack trigger is a child sphere of radius 8 centred on the player.
        GameObject attack = Obj("AttackTrigger", position, player.transform);
        attack.AddComponent<SphereCollider>().radius = 8;
        attack.GetComponent<SphereCollider>().isTrigger = true;
        attack.AddComponent<FriendlyAttackTrigger>();
        return player;
    }

    static GameObject Friendly(GameObject go, Vector3 position)
    {
        // Friendlies are white pentagons of size 0.8 with a sight radius of 5.
        Shape(go, position, 5, 0.8f, Color.white);
        Friendly friendly = go.AddComponent<Friendly>();
        friendly.m_FollowColour = Color.green;
        friendly.m_AttackColour = Color.red;
        Sight(go, 5);
        return go;
    }

    static GameObject Enemy(GameObject go, Vector3 position, Node[] patrol, float sight)
    {
        // Enemies are squares of size 1.2; the sight radius comes from the caller (8 in Level1, 60
        // for the prefab).
        Shape(go, position, 4, 1.2f, new Color(1f, 0.3f, 0.2f));
        go.AddComponent<Enemy>().m_PatrolNodes = patrol;
        Sight(go, sight);
        return go;
    }

    static void LevelCamera(float zoom)
    {
        // The level camera is 20 units up and rotated 90° about x to look straight down. Its
        // orthographic size is the zoom, and its position limits are ±30 in x and z.
        GameObject cam = Obj("Main Camera", new Vector3(0, 20, 0));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>().orthographicSize = zoom;
        CameraController controller = cam.AddComponent<CameraController>();
        controller.m_MinXPos = -30;
        controller.m_MaxXPos = 30;
        controller.m_MinZPos = -30;
        controller.m_MaxZPos = 30;
    }

    static void Fade()
    {
        GameObject fade = new GameObject("Fade");
        fade.tag = "Fade";
        // The fade object is tagged "Fade" and carries a black material with zero alpha, so it
        // starts fully transparent.
        fade.AddComponent<Renderer>().sharedMaterial = new Material { color = new Color(0, 0, 0, 0) };
    }

    public static GameObject Zone(string name, Vector3 position, Vector3 size)
    {
        GameObject zone = Obj(name, position);
        // Zones are 100 units tall in y in every builder, so they cover the shapes' plane at any
        // height.
        zone.AddComponent<BoxCollider>().size = size;
        zone.GetComponent<BoxCollider>().isTrigger = true;
        return zone;
    }

    static void PrefabManagerObject()
    {
        // The PrefabManager points at the piece, core and friendly prefabs, which must already be
        // set by Prefabs.
        PrefabManager prefabs = new GameObject("PrefabManager").AddComponent<PrefabManager>();
        prefabs.m_BreakableShape = s_PiecePrefab;
        prefabs.m_ShapeCore = s_CorePrefab;
        prefabs.m_Friendly = s_FriendlyPrefab;
    }

    static void Level1()
    {
        LevelCamera(15);
        Progression(0);
        GameObject level = new GameObject("Level");
        level.tag = "Level";
        level.AddComponent<TestLevelScript>().levelName = "level1";
        PrefabManagerObject();
        GameObject player = Player(Vector3.zero);

        Node[] nodes = new Node[4];
        // The four nodes form a square patrol route from (10, 8) to (18, 16) in x and z.
        Vector3[] corners = { new Vector3(10, 0, 8), new Vector3(18, 0, 8), new Vector3(18, 0, 16), new Vector3(10, 0, 16) };
        for (int i = 0; i < 4; ++i)
            nodes[i] = Obj("Node", corners[i]).AddComponent<Node>();
        for (int i = 0; i < 4; ++i)
            nodes[i].AddLink(nodes[(i + 1) % 4]);
        // The enemy starts on the first corner with a sight radius of 8.
        GameObject enemy = Enemy(new GameObject("Enemy"), corners[0], nodes, 8);
        Friendly(new GameObject("Friendly"), new Vector3(-10, 0, 0));
        Shape(new GameObject("Block"), new Vector3(0, 0, 6), 6, 1.5f, new Color(0.8f, 0.8f, 0.2f));
        GameObject shell = Shape(new GameObject("Shell"), new Vector3(24, 0, 12), 8, 2, new Color(0.6f, 0.2f, 0.6f));
        shell.GetComponent<BreakableShape>().hasCore = false;
        // The Shell has no core and gets its enemy as m_Target.
        shell.AddComponent<SplitWhenTargetDead>().m_Target = enemy;

        // The checkpoint zone sits behind the start, at z -10.
        Zone("CheckPoint", new Vector3(0, 0, -10), new Vector3(4, 100, 4)).AddComponent<CheckPoint>();
        GameObject wall = Obj("Wall", new Vector3(-16, 0, 0));
        wall.tag = "Wall";
        // The wall at x -16 is thin in x, 30 long in z and tall in y.
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 100, 30);
        Fade();

        // LevelNarration has no cause component, while the zone narration has priority 2 against
        // 1.
        new GameObject("LevelNarration").AddComponent<NarrationTrigger>().m_Narration =
            MakeNarration("level1", 1, 2, "Find the others.");
        // NarrationZone and EastZone share the same position and size, so both react to the same
        // crossing at x 10.
        GameObject passed = Zone("NarrationZone", new Vector3(10, 0, 0), new Vector3(4, 100, 4));
        passed.AddComponent<PlayerPassedLocationCause>();
        passed.AddComponent<NarrationTrigger>().m_Narration = MakeNarration("zone", 2, 2, "Someone is near.");

        GameObject win = new GameObject("WinTrigger");
        win.AddComponent<Trigger>();
        win.AddComponent<AllEnemiesDestroyedCause>();
        win.AddComponent<WinEffect>();
        GameObject loss = new GameObject("LossTrigger");
        loss.AddComponent<Trigger>();
        loss.AddComponent<ObjectDeathCause>().obj = player;
        loss.AddComponent<LossEffect>();

        GameObject east = Zone("EastZone", new Vector3(10, 0, 0), new Vector3(4, 100, 4));
        east.AddComponent<Trigger>();
        east.AddComponent<PlayerPassedLocationCause>();
        east.AddComponent<DebugLogEffect>().debugMessage = "The player passed the east zone.";
        // Crossing the east zone asks for zoom 20, up from the camera's 15.
        east.AddComponent<CameraZoomChangeEffect>().targetZoomSize = 20;
        TestEventEffect report = east.AddComponent<TestEventEffect>();
        report.eventType = "eastzone";
        report.target = player;
        CrossfadeEffect crossfade = east.AddComponent<CrossfadeEffect>();
        // soundNumber 1 matches the melody's index in the track MusicController builds.
        crossfade.soundNumber = 1;
        crossfade.volumeTarget = 1;

        // The rain emitter sits at z 40, with its fields set directly.
        CreateRain rain = Obj("Rain", new Vector3(0, 0, 40)).AddComponent<CreateRain>();
        rain.raindrop = s_RaindropPrefab;
        rain.dx = 60;
        rain.dz = 4;
        rain.strength = 0.05f;
        rain.dropDuration = 2;

        MusicController();
    }

    static void Level2()
    {
        LevelCamera(15);
        // Progression(1) marks level2 as the current level.
        Progression(1);
        PrefabManagerObject();
        Player(Vector3.zero);
        Fade();
        new GameObject("EndTestPlay").AddComponent<EndTestPlayScript>();

        GameObject epilogue = Zone("EpilogueZone", new Vector3(0, 0, 12), new Vector3(6, 100, 4));
        epilogue.AddComponent<Trigger>();
        epilogue.AddComponent<PlayerPassedLocationCause>();
        epilogue.AddComponent<EpilogueEffect>();

        GameObject commentary = new GameObject("CommentaryNode");
        commentary.AddComponent<CommentaryParent>();
        GameObject spot = Zone("CommentaryZone", new Vector3(-6, 0, 0), new Vector3(4, 100, 4));
        // The zone is created at world position (-6, 0, 0) and then parented under CommentaryNode.
        spot.transform.parent = commentary.transform;
        // Only this trigger and the arena spawner set activateInfinitely.
        spot.AddComponent<Trigger>().activateInfinitely = true;
        spot.AddComponent<PlayerLocationCause>();
        spot.AddComponent<CommentaryEffect>();
        // This reads an AudioSource right after CommentaryEffect is added, so one must be on the
        // zone by then, or the line throws.
        spot.GetComponent<AudioSource>().clip = Clip("commentary", 4);

        // The GameUI in level2 points at the arena scene.
        new GameObject("GameUI").AddComponent<GameUI>().sceneToLoad = "arena";
    }

    static void Arena()
    {
        LevelCamera(20);
        Progression(0);
        PrefabManagerObject();
        GameObject player = Player(Vector3.zero);
        Fade();
        GameObject score = new GameObject("Score");
        score.transform.position = new Vector3(0.02f, 0, 0);
        score.AddComponent<Score>();
        new GameObject("ScoreTimer").AddComponent<IncreaseScoreWithTime>();

        GameObject spawner = Obj("EnemySpawner", new Vector3(20, 0, 20));
        spawner.transform.rotation = Quaternion.Euler(90, 0, 0);
        Trigger spawn = spawner.AddComponent<Trigger>();
        spawn.activateInfinitely = true;
        // The spawner's cause has period 3, and its effect instantiates the enemy prefab built in
        // Prefabs.
        spawner.AddComponent<PeriodicActivationCause>().period = 3;
        spawner.AddComponent<InstantiateEffect>().prefab = s_EnemyPrefab;

        GameObject loss = new GameObject("LossTrigger");
        // As in Level1, the loss trigger watches the player object built just above.
        loss.AddComponent<Trigger>();
        loss.AddComponent<ObjectDeathCause>().obj = player;
        loss.AddComponent<LossEffect>();
    }
}
