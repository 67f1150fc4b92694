/*
 * Builds every scene of the game in code, one build method per entry of BuildList, which
 * Engine.Load calls after it has cleared the previous scene and set Application.loadedLevelName.
 * The helpers stack on one another. Make creates a named, tagged, positioned object, and Box adds
 * and sizes a collider. Spot and Solid combine the two into trigger and solid things, and Ingrid,
 * Canvas, Guard, Patrol, Stationary, Sound and HidingSpot assemble larger groups. Ingrid and
 * Canvas hand back their Player or GameScreen so that later objects can be wired to them, the way
 * an inspector reference would be. Level is shared by three scenes and tells them apart only by
 * the loaded scene name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The build list, each scene made in code as a Unity scene would hold it: objects named and tagged
/// as the scripts look them up, fields wired as an inspector would. Art is blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// An entry's position is its build index, so Application.LoadLevel(4) builds "Level1" and
    /// reordering this array changes every index-based load; Engine.Load(string) finds an entry by
    /// its exact name.
    /// </summary>
    public static readonly (string, Action)[] BuildList =
    {
        ("MainMenu", Menu), ("OpeningCutscene", Cutscene), ("tutorial", Level), ("TransitionOne", Cutscene),
        ("Level1", Level), ("TransitionTwo", Cutscene), ("ElevatorScene", Cutscene), ("Level3", Level),
        ("EndingCutscene", Cutscene), ("Credits", Cutscene),
    };

    /// <summary>
    /// The tag is set before parenting and the position after it, so x and y are the position in
    /// Unity's world sense even for a child, and z is always 0; "Untagged" is Unity's default tag.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// A sprite that carries nothing but its name, which is all that the printed screen and any
    /// name checks can see.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Names run from name+"0" up to name+(count-1), so Arts("digit ", 10) gives "digit 0" to
    /// "digit 9" at matching indexes.
    /// </summary>
    static Sprite[] Arts(string name, int count)
    {
        Sprite[] all = new Sprite[count];
        for (int i = 0; i < count; i++) all[i] = Art(name + i);
        return all;
    }

    /// <summary>
    /// w and h become the size of a BoxCollider2D, and w alone the radius of a CircleCollider2D;
    /// both are ignored for any other type, such as EdgeCollider2D or PolygonCollider2D, whose
    /// shape is left as added or set by the caller. The collider is returned so that callers can
    /// chain .offset or .enabled.
    /// </summary>
    static T Box<T>(GameObject g, bool trigger, float w = 1, float h = 1) where T : Collider2D, new()
    {
        T c = g.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider2D box) box.size = new Vector2(w, h);
        if (c is CircleCollider2D circle) circle.radius = w;
        return c;
    }

    /// <summary>A trigger of the given name and tag, one unit square.</summary>
    static GameObject Spot(string name, float x, float y, string tag = "Untagged")
    {
        GameObject g = Make(name, x, y, null, tag);
        Box<BoxCollider2D>(g, true);
        return g;
    }

    /// <summary>A solid thing with a sprite.</summary>
    static GameObject Solid(string name, float x, float y, string tag = "Untagged")
    {
        GameObject g = Make(name, x, y, null, tag);
        g.AddComponent<SpriteRenderer>();
        // The solid box is one unit wide and two tall, twice a Spot's height.
        Box<BoxCollider2D>(g, false, 1, 2);
        return g;
    }

    /// <summary>
    /// The MainCamera tag is what Unity's Camera.main looks up.
    /// </summary>
    static void MainCamera() { Make("Main Camera", 0, 0, null, "MainCamera").AddComponent<Camera>(); }

    static void Menu()
    {
        MainCamera();
        GameObject cursor = Make("Cursor", 0, 0);
        // Unlike Ingrid, the menu cursor carries XboxController, CharacterController, Player and
        // HandleCollisions all on one object, with a 0.3 square box and the Play and Quit triggers
        // three units to its right.
        XboxController xbox = cursor.AddComponent<XboxController>();
        xbox.isCursor = true;
        xbox.movementSpeedX = xbox.movementSpeedY = 3;
        cursor.AddComponent<CharacterController>();
        cursor.AddComponent<MenuBounds>();
        Player player = cursor.AddComponent<Player>();
        cursor.AddComponent<SpriteRenderer>();
        Box<BoxCollider2D>(cursor, false, 0.3f, 0.3f);
        cursor.AddComponent<HandleCollisions>().player = player;
        xbox.player = player;
        Spot("Play", 3, 0);
        Spot("Quit", 3, -2);
        // The menu holds the Canvas with its images hidden and no objective bubble.
        GameScreen screen = Canvas(player);
        // This runs through every Graphic under the canvas, which includes the field elements, the
        // scrapbook slots and the "b close" image, so the menu's screen line lists nothing as
        // showing.
        foreach (Graphic g in screen.GetComponentsInChildren<Graphic>()) g.enabled = false;
        screen.objectiveBubble = null;
    }

    static void Cutscene()
    {
        MainCamera();
        // The true argument sets isTransition on her controller; the other scenes call
        // Ingrid(false).
        Ingrid(true);
        GameObject movie = Make("Movie", 0, 0);
        movie.AddComponent<PlayVideo>().movTexture = new MovieTexture { name = "movie", duration = 3 };
        movie.AddComponent<AudioSource>().clip = new AudioClip { name = "movie sound" };
        AnimatedGifDrawer loading = Make("Loading", 0, 0).AddComponent<AnimatedGifDrawer>();
        // The GIF is looked for beside the running program's files, not in the working directory.
        loading.loadingGifPath = Path.Combine(AppContext.BaseDirectory, "loading.gif");
        loading.drawPosition = new Vector2(10, 10);
    }

    /// <summary>
    /// "Ingrid Controller" with its child "Ingrid", "OtherAnimator" and the Canvas. Ingrid is made
    /// first, so the scripts that take the first object tagged Player find her.
    /// </summary>
    static Player Ingrid(bool transition)
    {
        GameObject ingrid = Make("Ingrid", 0, 0, null, "Player");
        GameObject controller = Make("Ingrid Controller", 0, 0, null, "Player");
        // Both objects are made at the origin, so parenting leaves the child at 0, 0 under the
        // controller.
        ingrid.transform.parent = controller.transform;
        XboxController xbox = controller.AddComponent<XboxController>();
        xbox.isTransition = transition;
        xbox.movementSpeedX = xbox.movementSpeedY = 1;
        controller.AddComponent<CharacterController>();

        // Player sits on the child while the controllers sit on the parent; xbox.player is the
        // only link between the two.
        Player player = ingrid.AddComponent<Player>();
        xbox.player = player;
        ingrid.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Run" };
        ingrid.AddComponent<SpriteRenderer>().sortingOrder = 2;
        Box<BoxCollider2D>(ingrid, false, 0.6f, 1);
        // The second collider is a 0.3 radius circle 0.2 below her centre, inside the 0.6 by 1
        // box.
        Box<CircleCollider2D>(ingrid, false, 0.3f).offset = new Vector2(0, -0.2f);
        HandleCollisions collisions = ingrid.AddComponent<HandleCollisions>();
        collisions.player = player;
        collisions.openFlower = Art("open flower");
        collisions.closedFlower = Art("closed flower");
        collisions.houseOpen = Art("house open");
        // HandleCollisions and Player share one AudioSource, and the next line makes footsteps
        // that source's default clip as well as player.walking.
        collisions.audioSrc = player.source = ingrid.AddComponent<AudioSource>();
        collisions.audioFlower = new AudioClip { name = "flower" };
        player.walking = player.source.clip = new AudioClip { name = "footsteps" };

        // OtherAnimator is a separate root object, not a child of either Ingrid object.
        Make("OtherAnimator", 0, 0).AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Sneak" };
        Canvas(player);
        return player;
    }

    /// <summary>The Canvas with GameScreen; each UI field gets an element named after it.</summary>
    static GameScreen Canvas(Player player)
    {
        GameObject canvas = Make("Canvas", 0, 0);
        canvas.AddComponent<Canvas>();
        GameScreen screen = canvas.AddComponent<GameScreen>();
        screen.player = player;
        // GetFields with no flags returns the public fields; each one typed Image, RawImage or
        // Text gets a new canvas child named after the field. Fields of any other type, such as
        // the arrays and sprites, are skipped here and filled in below.
        foreach (FieldInfo f in typeof(GameScreen).GetFields())
        {
            if (f.FieldType == typeof(Image)) f.SetValue(screen, Make(f.Name, 0, 0, canvas).AddComponent<Image>());
            if (f.FieldType == typeof(RawImage)) f.SetValue(screen, Make(f.Name, 0, 0, canvas).AddComponent<RawImage>());
            if (f.FieldType == typeof(Text)) f.SetValue(screen, Make(f.Name, 0, 0, canvas).AddComponent<Text>());
        }
        // These renames assume that item, item2 and item3 were filled by the loop; Screen prints
        // graphics by name, so the showing list reads "pliers", "Hammer" and "Stake".
        screen.item.name = "pliers";
        screen.item2.name = "Hammer";
        screen.item3.name = "Stake";
        screen.scrapbook = new Image[3];
        for (int page = 0; page < 3; page++)
        {
            screen.scrapbook[page] = Make("scrapbook page " + page, 0, 0, canvas).AddComponent<Image>();
            // Each page gets nine child images, slots 1 to 9, under the page rather than directly
            // under the canvas.
            for (int slot = 1; slot < 10; slot++) Make("page " + page + " slot " + slot, 0, 0, screen.scrapbook[page].gameObject).AddComponent<Image>();
        }
        screen.textBoxes = new Image[6];
        // The names count from 1, so index 0 holds "textBox 1"; the digits below follow the same
        // scheme.
        for (int i = 0; i < 6; i++) screen.textBoxes[i] = Make("textBox " + (i + 1), 0, 0, canvas).AddComponent<Image>();
        screen.numbersEnteredKeypad = new Image[4];
        for (int i = 0; i < 4; i++) screen.numbersEnteredKeypad[i] = Make("digit " + (i + 1), 0, 0, canvas).AddComponent<Image>();
        // "b close" is stored in no field and starts hidden.
        Make("b close", 0, 0, canvas).AddComponent<Image>().enabled = false;
        // 31 sprites, "fear fade 0" to "fear fade 30".
        screen.fadeInTransitions = Arts("fear fade ", 31);
        screen.tutorialScrapbookSprites = Arts("tutorial page ", 5);
        screen.level1ScrapbookSprites = Arts("level1 page ", 7);
        screen.level3ScrapbookSprites = Arts("level3 page ", 7);
        // The meter runs along y -3 from x 0 to x 10, and fearMark, made by the field loop, is
        // placed at its start.
        screen.startFearMeter = Make("startFearMeter", 0, -3, canvas);
        screen.endFearMeter = Make("endFearMeter", 10, -3, canvas);
        screen.fearMark.transform.position = new Vector3(0, -3, 0);
        screen.deltaFearLevel = 1000;
        screen.source = canvas.AddComponent<AudioSource>();
        screen.fearMid = new AudioClip { name = "fearMid" };
        screen.fearMax = new AudioClip { name = "fearMax" };
        screen.dying = new AudioClip { name = "dying" };
        return screen;
    }

    /// <summary>
    /// A level: the same things in each, so that every level takes its own branches of the scripts.
    /// Each row of the map holds one job's things; the guards stand far off.
    /// </summary>
    static void Level()
    {
        MainCamera();
        // Ingrid is built before anything else in the level, so her objects are the first tagged
        // Player.
        Player player = Ingrid(false);

        // y 0: the walk of the example input.
        HidingSpot("First hide", 3, 0);
        // Things in a row stand three units apart and Spot is one unit square, which leaves a
        // two-unit gap between neighbouring triggers.
        Spot("story6", 6, 0, "Story");
        Spot("pliers", 9, 0, "Pick up");
        Solid("wired gate", 12, 0);

        // y 4: notes.
        Spot("story5", 3, 4, "Story");
        Spot("story7", 6, 4, "Story");
        Spot("story8", 9, 4, "Story");
        Solid("9 door L Closed", 12, 4);
        Solid("21 door L Closed", 15, 4);
        // The open doors wait at x 60, well away from every row, with their sprite and collider
        // switched off so that they start hidden and solid to nothing.
        foreach (string open in new[] { "9 door L Open L", "9 door L Open R", "21 door L Open" })
        {
            GameObject door = Make(open, 60, 4);
            door.AddComponent<SpriteRenderer>().enabled = false;
            Box<EdgeCollider2D>(door, false).enabled = false;
            // Only the "21 door L Open" door gets an extra disabled box as its child.
            if (open == "21 door L Open") Box<BoxCollider2D>(Make("21 door L Open inside", 60, 4, door), false).enabled = false;
        }
        Sound<EdgeCollider2D>("9 Locked Door SFX", 11, 4, "locked");
        Sound<EdgeCollider2D>("21 Locked Door SFX", 14, 4, "locked");

        // y 8 to 16: items, breakables and locked things.
        Spot("Hammer", 3, 8, "Pick up");
        Spot("Stake", 6, 8, "Pick up");
        Solid("RockWall", 9, 8);
        Spot("House Key", 12, 8, "Pick up");
        Solid("Locked Door", 15, 8);
        // The house at x 60 has a sprite but no collider.
        Make("House", 60, 8).AddComponent<SpriteRenderer>();
        Sound<EdgeCollider2D>("Locked Door SFX", 14, 8, "locked");
        Spot("Disease Key", 3, 12, "Pick up");
        Solid("Disease Door Closed", 6, 12);
        Make("Disease Door Open", 60, 12).AddComponent<SpriteRenderer>().enabled = false;
        Sound<EdgeCollider2D>("Disease Locked Door SFX", 5, 12, "locked");
        Spot("Office 3 key", 9, 12, "Pick up");
        Solid("locked office door", 12, 12, "Locked door");
        Spot("Cure key", 15, 12, "Pick up");
        Solid("locked cure door", 18, 12, "Locked door");
        Spot("Cage key", 3, 16, "Pick up");
        Solid("Locked cage", 6, 16, "Locked cage");
        Spot("Hatch key", 9, 16, "Pick up");
        Solid("locked hatch", 12, 16, "Finish");

        // y 20: checkpoints and the finish.
        HandleCollisions collisions = player.GetComponent<HandleCollisions>();
        // Checkpoints stand at x 3 and 9 (3 + 6i). Each flower starts on closedFlower, the same
        // Sprite object that Ingrid's HandleCollisions holds.
        for (int i = 0; i < 2; i++)
        {
            GameObject checkpoint = Spot("Checkpoint " + (i + 1), 3 + 6 * i, 20, "Checkpoint");
            GameObject flower = Make("Flower " + (i + 1), 3 + 6 * i, 20, checkpoint, "flower");
            flower.AddComponent<SpriteRenderer>().sprite = collisions.closedFlower;
            flower.AddComponent<Animator>();
            flower.AddComponent<FlowerFade>().fadeAmount = 0.02f;
        }
        Spot("Finish", 15, 20, "Finish");

        // y 24: text boxes, cues, sound effects and a layered object.
        Spot("textBox2", 3, 24);
        Spot("Fear cue", 6, 24);
        Spot("textBox5", 9, 24);
        // Creak uses a box collider where the locked-door sounds use edges, and it is the only
        // sound given playOnce.
        Sound<BoxCollider2D>("Creak", 12, 24, "creak").playOnce = true;
        GameObject layered = Spot("Tree", 15, 24, "Layered Object");
        // Sorting orders in a level are 2 for Ingrid, 4 for hiding spots and 6 for this tree, so
        // the tree draws over both.
        layered.AddComponent<SpriteRenderer>().sortingOrder = 6;

        // y 28: toys, a dust cloud on layer 13 and a wall.
        Spot("TeddyBear", 3, 28, "Consumable");
        Spot("Bunny", 6, 28, "Consumable");
        FloatingConsumable bobbing = Spot("TeddyBearSpecial", 9, 28, "Consumable").AddComponent<FloatingConsumable>();
        bobbing.amplitude = 0.2f;
        bobbing.speed = 2;
        GameObject dust = Spot("Dust", 15, 28);
        dust.layer = 13;
        dust.AddComponent<ParticleSystem>();
        Solid("Wall", 18, 28);

        // y 32: the keypad note.
        Spot("story9", 3, 32, "Story");

        // Ambient: a flickering light, the dog's eyes and a sign under the mouse.
        Make("Flicker", 50, 0).AddComponent<lightFlicker>().gameObject.AddComponent<Light>();
        GameObject dog = Make("Sleeping dog", 50, 4);
        dog.AddComponent<SpriteRenderer>();
        wolfBlink blink = dog.AddComponent<wolfBlink>();
        blink.openWolf = Art("wolf open");
        blink.closedWolf = Art("wolf closed");
        // The sign is a solid box left of every row, at -6, 3.
        Box<BoxCollider2D>(Make("Sign", -6, 3), false).gameObject.AddComponent<MouseHover>();

        // The guards.
        Patrol("Guard", 0, 60, 2, 4);
        // Engine.Load sets loadedLevelName before it calls the build method, so this test already
        // sees the scene being built.
        if (Application.loadedLevelName == "Level1")
        {
            // The special guards and their triggers.
            Patrol("specialWolf", 30, 60, 0.1f, 4);
            Patrol("specialPolice", 40, 60, 0.1f, 4);
            Spot("wolf trigger", 3, 36, "wolfTrigger");
            Spot("police trigger", 6, 36, "policeTrigger");
        }
        // At y 80 one stationary guard does not blink and one does.
        Stationary("Watcher", 0, 80, false);
        Stationary("wolf walking_5", 20, 80, true);

        // RandomEnemy has a sight distance of 0.
        EnemyAI random = Patrol("RandomEnemy", 0, 100, 2, 0);
        HidingSpot("Crate", 4.5f, 100);
        GameObject ownCone = Make("Dynamic Cone", 0, 100, random.gameObject);
        ownCone.AddComponent<MeshFilter>();
        ownCone.AddComponent<MeshRenderer>();
        DynamicMesh cone = ownCone.AddComponent<DynamicMesh>();
        cone.Radius = cone.Max_Distance_from_Player = 3;
        cone.Angle = 30;
        cone.speed = 2;
        // The cone takes the guard's own path Transforms rather than copies, so both follow the
        // same two points, x 0 and 6.
        cone.pathStartPoint = random.path[0];
        cone.pathEndPoint = random.path[1];

        // The lamp guard has no Enemy or EnemyAI; only its cone, tagged LightOnOff, moves along
        // its own path from x 20 to 23.
        GameObject lamp = Make("Lamp Guard", 20, 100);
        lamp.AddComponent<SpriteRenderer>();
        Make("Lamp", 20, 100, lamp).AddComponent<Light>();
        GameObject lampCone = Make("Cone", 20, 100, lamp, "LightOnOff");
        lampCone.AddComponent<MeshFilter>();
        lampCone.AddComponent<MeshRenderer>();
        DynamicMesh lampMesh = lampCone.AddComponent<DynamicMesh>();
        lampMesh.Radius = lampMesh.Max_Distance_from_Player = 3;
        lampMesh.Angle = 30;
        lampMesh.pathStartPoint = Make("Lamp path 0", 20, 100).transform;
        lampMesh.pathEndPoint = Make("Lamp path 1", 23, 100).transform;

        if (Application.loadedLevelName == "Level3")
        {
            // The boss exists only in Level3, at y 140, with spawn points at x 0 and 5.
            GameObject boss = Make("Boss", 0, 140, null, "Enemy");
            boss.AddComponent<SpriteRenderer>();
            Box<BoxCollider2D>(boss, true);
            Boss_Controller bossController = boss.AddComponent<Boss_Controller>();
            bossController.Speed = 1;
            bossController.spawnLocations = new[] { Make("Boss spawn 0", 0, 140).transform, Make("Boss spawn 1", 5, 140).transform };
        }

        // The keypad, far below: the cursor and a row of digits.
        GameObject cursor = Make("Keypad Cursor", 0, -100);
        XboxController keypad = cursor.AddComponent<XboxController>();
        keypad.player = player;
        keypad.movementSpeedX = keypad.movementSpeedY = 3;
        // Sprite i is named "digit i", so the array index matches the digit.
        keypad.numbersForKeypad = Arts("digit ", 10);
        cursor.AddComponent<CharacterController>();
        cursor.AddComponent<Image>();
        cursor.AddComponent<Animator>();
        Box<BoxCollider2D>(cursor, false, 0.2f, 0.2f);
        cursor.AddComponent<HandleCollisions>().player = player;
        for (int digit = 0; digit < 10; digit++)
        {
            // The digits stand at x 2, 4 … 20 (2 + 2 × digit), each named by its digit. Their
            // boxes shrink to 0.5 square, leaving 1.5 between neighbours for the 0.2 cursor box.
            GameObject number = Spot(digit.ToString(), 2 + 2 * digit, -100, "Keypad Number");
            number.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        }
    }

    /// <summary>
    /// A sound effect: an "SFX" trigger whose PlayAudio plays the clip on its own AudioSource, every
    /// time unless playOnce is set. A locked door's sound stands in front of it on an EdgeCollider2D,
    /// which the code switches off once the door opens.
    /// </summary>
    static PlayAudio Sound<T>(string name, float x, float y, string clip) where T : Collider2D, new()
    {
        GameObject sfx = Make(name, x, y, null, "SFX");
        // Box is given no size, so a box trigger is one unit square and an edge collider keeps its
        // default shape.
        Box<T>(sfx, true);
        PlayAudio sound = sfx.AddComponent<PlayAudio>();
        sound.source = sfx.AddComponent<AudioSource>();
        // The clip is stored both on PlayAudio and as the AudioSource's default clip.
        sound.source.clip = sound.clip = new AudioClip { name = clip };
        return sound;
    }

    /// <summary>A hiding spot with a Base child, which gives the height she is drawn against.</summary>
    static void HidingSpot(string name, float x, float y)
    {
        GameObject spot = Spot(name, x, y, "Hiding Spot");
        spot.AddComponent<SpriteRenderer>().sortingOrder = 4;
        // Base lies half a unit below the spot, at y − 0.5.
        Make("Base", x, y - 0.5f, spot);
    }

    /// <summary>A guard's own parts: sprite, Enemy, collider, cone, sound radius and sound meter.</summary>
    static GameObject Guard(string name, float x, float y, bool stationary, string cone)
    {
        GameObject guard = Make(name, x, y, null, "Enemy");
        guard.AddComponent<SpriteRenderer>();
        Enemy enemy = guard.AddComponent<Enemy>();
        // Enemy finds its own Animator; the inspector leaves the field empty.
        guard.AddComponent<Animator>();
        enemy.idle_Up = Art("idle up");
        enemy.idle_Down = Art("idle down");
        enemy.idle_Left = Art("idle left");
        enemy.idle_Right = Art("idle right");
        enemy.idle_UpLeft = Art("idle up left");
        enemy.idle_UpRight = Art("idle up right");
        enemy.idle_DownLeft = Art("idle down left");
        enemy.idle_DownRight = Art("idle down right");
        Box<BoxCollider2D>(guard, true);

        // The cone child is named by the caller, "Cone" for patrols and "lightCollider" for
        // stationary guards. Its triangle has its tip at the guard and reaches three units along
        // x, three units wide (from -1.5 to 1.5) at the far end.
        GameObject sight = Make(cone, x, y, guard);
        sight.AddComponent<MeshFilter>();
        sight.AddComponent<MeshRenderer>();
        PolygonCollider2D outline = Box<PolygonCollider2D>(sight, true);
        outline.points = new[] { new Vector2(0, 0), new Vector2(3, -1.5f), new Vector2(3, 1.5f) };

        // The sound radius is a trigger circle of radius 4, larger than the cone's depth of 3.
        Box<CircleCollider2D>(Make("Sound Radius", x, y, guard, "Sound Radius"), true, 4);
        SoundMeter meter = Make("SoundMeter", x, y + 1, guard).AddComponent<SoundMeter>();
        meter.enemyType = 20;
        meter.stationary = stationary;
        meter.soundBar = Make("Sound bar", x, y + 1, guard);
        // The marker is a child of the bar, and the three Sound sprites sit half a unit above the
        // meter.
        meter.soundBarMarker = Make("Sound marker", x, y + 1, meter.soundBar);
        for (int i = 1; i <= 3; i++) Make("Sound" + i, x, y + 1.5f, guard).AddComponent<SpriteRenderer>();
        return guard;
    }

    static EnemyAI Patrol(string name, float x, float y, float speed, float sight)
    {
        GameObject guard = Guard(name, x, y, false, "Cone");
        EnemyAI ai = guard.AddComponent<EnemyAI>();
        // A patrol walks between where it stands and six units to the right.
        ai.path = new[] { Make(name + " path 0", x, y).transform, Make(name + " path 1", x + 6, y).transform };
        ai.increment = true;
        ai.speed = speed;
        ai.Radius = 3;
        ai.segments = 6;
        ai.Angle = 30;
        // sight becomes Max_Distance: 4 for the ordinary and special guards, 0 for RandomEnemy.
        ai.Max_Distance = sight;
        ai.pause_duration = 0.5f;
        Flashlights light = Make("Flashlight", x, y, guard).AddComponent<Flashlights>();
        light.moving = true;
        light.speed = 1.5f;
        light.Pause_Duration = 1;
        return ai;
    }

    static void Stationary(string name, float x, float y, bool blinking)
    {
        // The stationary guard's cone turns with its sweep and catches on contact.
        GameObject guard = Guard(name, x, y, true, "lightCollider");
        EnemyAI_Stationary ai = guard.AddComponent<EnemyAI_Stationary>();
        // The sweep points lie three units to the right and three units up from the guard.
        ai.Path = new[] { Make(name + " path 0", x + 3, y).transform, Make(name + " path 1", x, y + 3).transform };
        // A blinking guard looks one way only, and has no lights to turn.
        if (blinking) ai.Path = ai.Path.Take(1).ToArray();
        ai.Speed = 1.5f;
        ai.Pause_Duration = 0.5f;
        ai.Radius = 3;
        ai.Segments = 6;
        ai.Angle = 20;
        ai.movement_speed = 2;
        ai.Increment = true;
        ai.blinking = blinking;
        ai.blinkPattern = new float[] { 1, 1, 2, 2 };
        ai.sleepingWolfOpen = Art("wolf open");
        ai.sleepingWolfClosed = Art("wolf closed");
        if (blinking) return;
        Flashlights light = Make("Flashlight", x, y, guard).AddComponent<Flashlights>();
        light.speed = 1.5f;
        light.Pause_Duration = 0.5f;
        Make("Spot light", x, y, guard).AddComponent<LightRotation>().speed = 1.5f;
    }
}
