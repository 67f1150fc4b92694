/*
 * Checks the finer rules that the jobs rest on: the ends of the fear mark and the sound meter, how
 * the stick picks a walk trigger, how the keypad clears, the scrapbook's page range and whether
 * pickups last across scenes. It also checks patrol and sweep turnarounds, blinking, and the
 * inventory's duplicate check. Most tests load a scene through Game.Load, sometimes setting fields
 * in its inspector action before the first frame, and then drive it with the Place, Walk, Run and
 * Until helpers. Mark and SetMark read and write the fear mark's x position, where 100 steps make
 * one unit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    static float Mark { get { return Hud.fearMark.transform.position.x; } }
    /// <summary>
    /// SetMark(800) puts the mark at x 8, and SetMark(999.5f) puts it at x 9.995.
    /// </summary>
    static void SetMark(float steps) { Hud.fearMark.transform.position = new Vector3(steps / 100, -3, 0); }

    [Fact]
    public void FearMarkStopsAtTheEndAndToysLowerItByTheirSteps()
    {
        Load("tutorial");
        SetMark(999.5f);
        // With updated set, the next frame at 9.995 ends the game. After a second update the mark
        // sits at about 10 with the consuming image on.
        Hud.updated = true;
        Run("");
        Assert.True(Ingrid.gameOver);
        Hud.updated = true;
        Run("");
        Assert.InRange(Mark, 9.99f, 10.01f);
        Assert.True(Hud.consumingFearImage.enabled);
        // From 8, the toy reached from (2, 28) lowers the mark to 5 and clears the consuming
        // image, and the next toy brings it to 0. From 9, a third toy lowers it to 1.5 and plays
        // the mid-fear sound.
        SetMark(800);
        Place(2, 28);
        Walk(1, 0, 30);
        Assert.Equal(5f, Mark, 2);
        Assert.False(Ingrid.gameOver || Hud.consumingFearImage.enabled);
        Walk(1, 0, 90);
        Assert.Equal(0f, Mark, 2);
        SetMark(900);
        Walk(1, 0, 90);
        Assert.Equal(1.5f, Mark, 2);
        Assert.Contains(Hud.fearMid, Hud.source.played);
    }

    [Fact]
    public void RespawnBringsFearBackToAtMostHalf()
    {
        Load("tutorial");
        // With the mark at 8, the checkpoint at (2, 20) saves the mark's position. A forced game
        // over then respawns her 60 to 125 frames later with the mark at 5, half of its end at 10,
        // and fires Idle rather than Caught.
        SetMark(800);
        Place(2, 20);
        Walk(1, 0, 10);
        Assert.Equal(8f, Hud.lastFearPosition.x, 2);
        Ingrid.gameOver = true;
        int caughtToScreen = Until(() => !Ingrid.gameOver, 150);
        Assert.InRange(caughtToScreen, 60, 125);
        Assert.Equal(5f, Mark, 2);
        Assert.True(Triggered(Ingrid.Animator, "Idle"));
        Assert.False(Triggered(Ingrid.Animator, "Caught"));
    }

    /// <summary>
    /// A negative LeftJoystickY picks the Up triggers and a positive one the Down triggers. A small
    /// second component, 0.2 against 1, gives a straight trigger rather than a diagonal one.
    /// </summary>
    [Theory]
    [InlineData(1, -1, "Up_Right")]
    [InlineData(1, -0.2f, "Right")]
    [InlineData(0.2f, -1, "Up")]
    [InlineData(-1, 1, "Down_Left")]
    [InlineData(-0.5f, 0, "Left")]
    public void StickDirectionPicksTheWalkTrigger(float x, float y, string trigger)
    {
        Load("tutorial");
        XboxController stick = Get<XboxController>("Ingrid Controller");
        // With both speeds at 2.5 and a start from (0, -4), two frames of stick must fire exactly
        // one trigger, and one frame at rest fires Idle.
        stick.movementSpeedX = stick.movementSpeedY = 2.5f;
        Place(0, -4);
        Run("LeftJoystickX=" + x + " LeftJoystickY=" + y + " 2");
        Assert.True(Triggered(Ingrid.Animator, trigger));
        Assert.Single(Ingrid.Animator.triggers);
        Walk(0, 0, 1);
        Assert.True(Triggered(Ingrid.Animator, "Idle"));
    }

    [Fact]
    public void KeypadClearsAWrongCodeAndWhenLeft()
    {
        Load("Level3");
        Keypad.Open();
        // The wrong code 1234 keeps the game in Level3 and clears every shown digit. B after one
        // digit closes the keypad, hides its cursor and resets the count of entered digits to 0.
        foreach (char digit in "1234") Keypad.Press(digit);
        Run("40");
        Assert.Equal("Level3", Application.loadedLevelName);
        Assert.DoesNotContain(Hud.numbersEnteredKeypad, digit => digit.enabled);
        Keypad.Press('2');
        Run("B");
        Assert.False(Ingrid.keypad || Find("Keypad Cursor").GetComponent<Image>().enabled);
        Assert.DoesNotContain(Hud.numbersEnteredKeypad, digit => digit.enabled);
        Assert.Equal(0, Get<XboxController>("Keypad Cursor").numbersEntered);
        // She still stands where Keypad.Open left her, so A opens the keypad again, with the
        // cursor first set to x 0, left of where Press puts '0'. The full code then still wins.
        Find("Keypad Cursor").transform.position = new Vector3(0, -100, 0);
        Run("");
        Run("A");
        foreach (char digit in "2608") Keypad.Press(digit);
        Run("40");
        Assert.Equal("EndingCutscene", Application.loadedLevelName);
    }

    [Fact]
    public void ScrapbookPagesStayInRangeAndPickupsOutliveScenesButNotTheMenu()
    {
        // Loading the menu first drops any pickups kept from earlier tests, as the last steps show
        // the menu does. The pliers taken near (8, 0) then fill the third image of page 0.
        Load("MainMenu");
        Load("tutorial");
        Place(8, 0);
        Walk(1, 0, 30);
        Run("A");
        Run("Y");
        // Four turns each way from page 0 stop at page 2 and at page 0, so turns past either end
        // are ignored.
        for (int i = 0; i < 4; i++) { Run("Right_Trigger=1"); Run("Right_Trigger=0"); }
        Assert.True(Hud.scrapbook[2].enabled);
        for (int i = 0; i < 4; i++) { Run("Left_Trigger=1"); Run("Left_Trigger=0"); }
        Assert.True(Hud.scrapbook[0].enabled);
        // The pickup survives the load of Level1, but loading the menu in between clears it.
        Load("Level1");
        Run("Y");
        Image[] page = Hud.scrapbook[0].GetComponentsInChildren<Image>();
        Assert.True(page[2].enabled);
        Assert.Equal("tutorial page 2", page[2].sprite.name);
        Load("MainMenu");
        Load("Level1");
        Run("Y");
        Assert.False(Hud.scrapbook[0].GetComponentsInChildren<Image>()[2].enabled);
    }

    [Fact]
    public void PatrolReversesAtTheEndAndWrapsWhenCircular()
    {
        Load("tutorial");
        EnemyAI guard = Get<EnemyAI>("Guard");
        // The guard reaches x 6, where a frame later increment is false; back at x 0, increment
        // turns true again.
        Until(() => guard.transform.position.x > 5.99f, 100);
        Run("");
        Assert.False(guard.increment);
        Until(() => guard.transform.position.x < 0.01f, 300);
        Run("");
        Assert.True(guard.increment);
        Load("tutorial");
        guard = Get<EnemyAI>("Guard");
        // With isCircular set and a point at (3, 64) appended, the guard goes on from y 64 back to
        // (0, 60) instead of turning round, and increment stays true.
        guard.isCircular = true;
        guard.path = guard.path.Append(new GameObject("Guard path 2") { transform = { position = new Vector3(3, 64, 0) } }.transform).ToArray();
        Until(() => guard.transform.position.y > 63.99f, 400);
        Until(() => guard.transform.position == new Vector3(0, 60, 0), 400);
        Run("");
        Assert.True(guard.increment);
    }

    [Fact]
    public void StationaryGuardSweepsBackAndForth()
    {
        Load("tutorial");
        EnemyAI_Stationary guard = Get<EnemyAI_Stationary>("Watcher");
        Transform spot = Find("Watcher").transform.FindChild("Spot light");
        // At its first pause the Watcher faces about 90 degrees from right, and its spot light has
        // turned about 90 degrees from up. Leaving the pause must write no errors.
        Until(() => guard.isPause(), 80);
        Assert.InRange(Vector3.Angle(Vector3.right, guard.getDirectionFacing()), 88f, 90.1f);
        Assert.InRange(Vector3.Angle(Vector3.up, spot.rotation * Vector3.up), 88f, 93f);
        Assert.Equal("", Errors(() => Until(() => !guard.isPause(), 20)));
        // Five frames later the Watcher is going back. At the next pause it faces right, its spot
        // light points up again, and its flashlight is turned away from the identity rotation.
        Run("5");
        Assert.False(guard.Increment);
        Until(() => guard.isPause(), 80);
        Assert.InRange(Vector3.Angle(Vector3.right, guard.getDirectionFacing()), 0f, 2f);
        Assert.NotEqual(Quaternion.identity.z, Find("Watcher").transform.FindChild("Flashlight").rotation.z);
        Assert.InRange(Vector3.Angle(Vector3.up, spot.rotation * Vector3.up), 0f, 2f);
        // Circular and going back, the sweep wraps past the first point.
        Load("tutorial", () => { guard = Get<EnemyAI_Stationary>("Watcher"); guard.isCircular = true; guard.Increment = false; });
        // Each pass waits for a pause and then for its end, so two passes show that the wrapped
        // sweep keeps going.
        for (int sweep = 0; sweep < 2; sweep++)
        {
            Until(() => guard.isPause(), 80);
            Until(() => !guard.isPause(), 20);
        }
    }

    [Fact]
    public void FlashlightMakesUpTheTurnItsGuardHasMade()
    {
        Load("tutorial");
        EnemyAI guard = Get<EnemyAI>("Guard");
        guard.path = guard.path.Append(new GameObject("Guard path 2") { transform = { position = new Vector3(6, 63, 0) } }.transform).ToArray();
        Transform light = guard.transform.FindChild("Flashlight");
        // Four times the guard's turn rate: the light's count passes the 90 degree turn when the
        // guard has made 22.5 degrees of it, and the light adds those.
        light.GetComponent<Flashlights>().speed = 6;
        Until(() => guard.isPause(), 100);
        Run("14");
        Quaternion before = light.rotation;
        Run("");
        Assert.Equal(22.5f, Vector3.Angle(before * Vector3.up, light.rotation * Vector3.up), 1);
    }

    [Fact]
    public void BlinkingGuardFollowsItsPattern()
    {
        Load("tutorial");
        MeshRenderer cone = Find("wolf walking_5").GetComponentInChildren<MeshRenderer>();
        SpriteRenderer wolf = Get<SpriteRenderer>("wolf walking_5");
        Assert.False(cone.enabled);
        Assert.Equal("wolf closed", wolf.sprite.name);
        int[] phases = new int[4];
        // Until counts the frames run before each switch. With 1 added and the result rounded to
        // the nearest multiple of 30 (59 + 1 = 60 gives 60), the on and off phases must last 30,
        // 30, 60 and 60 frames.
        for (int i = 0; i < 4; i++) phases[i] = Until(() => cone.enabled == (i % 2 == 0), 90) + 1;
        Assert.Equal(new[] { 30, 30, 60, 60 }, phases.Select(f => (int)Math.Round(f / 30.0) * 30));
        // At (22, 80) she is caught on the first frame after the cone comes on.
        Place(22, 80);
        Until(() => cone.enabled, 90);
        Run("");
        Assert.True(Ingrid.caughtByCop);
        // A blinking guard that sweeps still ends each pause.
        Load("tutorial", () => Get<EnemyAI_Stationary>("Watcher").blinking = true);
        EnemyAI_Stationary watcher = Get<EnemyAI_Stationary>("Watcher");
        Until(() => watcher.isPause(), 80);
        Until(() => !watcher.isPause(), 20);
    }

    [Fact]
    public void AlertedStationaryGuardChasesToWhereSheWasAndGoesBack()
    {
        Load("tutorial");
        GameObject guard = Find("Watcher");
        // Five frames at (-3.5, 80) alert the Watcher. With her moved away, it goes to x -3.5 and
        // back to (0, 80), stays there for 200 frames, and catches her when she returns.
        Place(-3.5f, 80);
        Run("5");
        Place(0, 0);
        Until(() => guard.transform.position.x < -3.49f, 300);
        Until(() => guard.transform.position == new Vector3(0, 80, 0), 300);
        Run("200");
        Assert.Equal(new Vector3(0, 80, 0), guard.transform.position);
        Place(-3.5f, 80);
        Until(() => Ingrid.caughtByCop, 300);
    }

    [Fact]
    public void SoundMeterDrainsOutsideTheRadius()
    {
        Load("tutorial");
        Place(3, 56.5f);
        // Twelve noisy frames reach Sound2. At (3, 50), outside the radius, 3 frames drop the
        // meter to Sound1, and 10 more empty it without ending the game.
        Run("LeftJoystickX=1 12");
        Assert.True(Find("Sound2").GetComponent<SpriteRenderer>().enabled);
        Place(3, 50);
        Run("3");
        Assert.True(Find("Sound1").GetComponent<SpriteRenderer>().enabled);
        Run("10");
        Assert.DoesNotContain(new[] { "Sound1", "Sound2", "Sound3" }, n => Find(n).GetComponent<SpriteRenderer>().enabled);
        Assert.False(Ingrid.gameOver);
    }

    [Fact]
    public void InventoryRefusesADuplicateName()
    {
        // addItem refuses a second Hammer with ArgumentException, removing an absent Stake throws
        // nothing, and toString ends each name with a space.
        Inventory inventory = new Inventory();
        inventory.addItem("Hammer", null);
        Assert.Throws<ArgumentException>(() => inventory.addItem("Hammer", null));
        inventory.removeItem("Stake");
        Assert.Equal("Hammer ", inventory.toString());
    }

    [Fact]
    public void LayeredObjectTurnsSeeThroughAndDrawsHerUnderIt()
    {
        Load("tutorial");
        // Under the Tree near (13.5, 24) she is drawn at order 5 and the tree's alpha is 0.5. Past
        // it, she is back at order 2 and the tree is opaque.
        Place(13.5f, 24);
        Walk(1, 0, 30);
        Assert.Equal(Find("Tree"), Ingrid.layeredObject);
        Assert.Equal(5, Ingrid.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(0.5f, Get<SpriteRenderer>("Tree").material.color.a);
        Walk(1, 0, 60);
        Assert.Equal(2, Ingrid.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(1f, Get<SpriteRenderer>("Tree").material.color.a);
    }

    [Fact]
    public void NumberNotesOpenTheirDoorsAndAllFourShowTheHint()
    {
        Load("Level3");
        // Three number notes make textToShow 3 and let the door near (10.5, 4) open, and she ends
        // between x 14 and 14.5. The fourth note at (9, 4) shows the hint, the 21 door opens, and
        // the hint is gone within 120 frames.
        foreach (var (x, y) in new[] { (3, 4), (6, 0), (6, 4) }) Read(x, y);
        Assert.Equal(3, Ingrid.textToShow);
        Place(10.5f, 4);
        Walk(1, 0, 120);
        Assert.False(Get<SpriteRenderer>("9 door L Closed").enabled);
        Assert.True(Get<SpriteRenderer>("9 door L Open L").enabled);
        Assert.InRange(Find("Ingrid").transform.position.x, 14f, 14.5f);
        Assert.False(Showing("hint"));
        Read(9, 4);
        Assert.True(Showing("hint"));
        Place(13.5f, 4);
        Walk(1, 0, 60);
        Assert.True(Get<SpriteRenderer>("21 door L Open").enabled);
        Until(() => !Showing("hint"), 120);
        Place(2, 24);
        Walk(1, 0, 30);
        Assert.True(Hud.textBoxes[1].enabled);
        Until(() => !Hud.textBoxes[1].enabled, 150);
    }

    [Fact]
    public void KeysOpenWhatTheyNameAndTheHatchWinsTheLevel()
    {
        Load("Level3");
        // Each key taken opens the door named with it: that door's collider or sprite is off, and
        // no locked prompt shows.
        foreach (var (x, y, door) in new[] { (2, 12, "Disease Door Closed"), (8, 12, "locked office door"), (2, 16, "Locked cage") })
        {
            Place(x, y);
            Walk(1, 0, 30);
            Run("A");
            Walk(1, 0, 90);
            Assert.False(Get<BoxCollider2D>(door).enabled && Get<SpriteRenderer>(door).enabled);
            Assert.False(Showing("locked"));
        }
        Assert.True(Get<SpriteRenderer>("Disease Door Open").enabled);
        // The hatch past (10.5, 16) shows as locked until the key at (8, 16) is taken; after that,
        // walking on wins the level.
        Place(10.5f, 16);
        Walk(1, 0, 30);
        Assert.True(Showing("locked"));
        Place(8, 16);
        Walk(1, 0, 30);
        Run("A");
        Walk(1, 0, 90);
        Assert.Equal("EndingCutscene", Application.loadedLevelName);
    }

    [Fact]
    public void FearCueHoldsHerUntilItsTextBoxCloses()
    {
        Load("tutorial");
        // The fear cue at (5, 24) shows the fear mask and holds her: 30 frames of stick leave her
        // x unchanged, and she is released when the mask goes, within 120 frames.
        Place(5, 24);
        Walk(1, 0, 30);
        Assert.True(Hud.fearMask.enabled && Ingrid.interacting);
        float x = Find("Ingrid").transform.position.x;
        Walk(1, 0, 30);
        Assert.Equal(x, Find("Ingrid").transform.position.x);
        Until(() => !Hud.fearMask.enabled, 120);
        Assert.False(Ingrid.interacting);
    }

    [Fact]
    public void TriggersSpeedUpTheSpecialGuards()
    {
        Load("Level1");
        // Walking for 120 frames from (2, 36) in Level1 sets specialWolf's speed to 1 and
        // specialPolice's to 0.75.
        Place(2, 36);
        Walk(1, 0, 120);
        Assert.Equal(1f, Get<EnemyAI>("specialWolf").speed);
        Assert.Equal(0.75f, Get<EnemyAI>("specialPolice").speed);
    }

    [Fact]
    public void LightOnOffConeSwitchesItselfAndTheLight()
    {
        Load("tutorial");
        MeshRenderer cone = Find("Lamp Guard").GetComponentInChildren<MeshRenderer>();
        Light lamp = Get<Light>("Lamp");
        // The lamp's cone and light are off after 36 frames, and at (22, 100) she is not caught
        // while they are off. Thirty-four frames later both are on and she is caught; 36 more
        // frames switch them off again.
        Run("36");
        Assert.False(cone.enabled || lamp.enabled);
        Place(22, 100);
        Run("2");
        Assert.False(Ingrid.gameOver);
        Run("34");
        Assert.True(cone.enabled && lamp.enabled);
        Assert.True(Ingrid.gameOver);
        Run("36");
        Assert.False(cone.enabled || lamp.enabled);
    }
}
