/*
 * Exercises each job of the game from start to finish. Every test loads a scene through Game.Load,
 * which first resets input, the time scale, the quit flag and the random source. The test then
 * drives the scene with typed input lines and checks the scene objects, the HUD, the sounds and
 * the recorders that note what happened. The positions passed to Place and the frame counts depend
 * on where things stand in each scene, so moving an object in a scene means retuning those
 * numbers. Keypad gathers the steps that open the Level3 keypad and enter digits.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;
using static Game;

/// <summary>One short test a job of the game, each started as the program starts it.</summary>
public class JobTests
{
    [Fact]
    public void MenuCursorPlaysQuitsAndStaysInView()
    {
        Assert.Equal("", Errors(() => Load("MainMenu")));
        Assert.False(Showing("locked") || Showing("objectiveBubble"));
        // Holding the stick left for 150 frames must leave the cursor on the left world edge of
        // the camera's view, to two decimal places, so the cursor is kept inside the view.
        Walk(-1, 0, 150);
        Assert.Equal(Camera.main.ViewportToWorldPoint(Vector3.zero).x, Find("Cursor").transform.position.x, 2);
        Walk(1, 0, 200);
        // The walks right and up only run the cursor against the other edges; nothing is asserted
        // about them before the cursor is moved by hand.
        Walk(0, 1, 20);
        Find("Cursor").transform.position = new Vector3(3, -2, 0);
        Run("");
        // Each A press follows an empty frame so that the cursor's new position is seen before the
        // button: at (3, -2) A quits, and at (3, 0) it starts the game.
        Run("A");
        Assert.True(Application.quit);
        // Game.Load clears the quit flag only when a scene loads, so it is cleared here before the
        // second press in the same scene.
        Application.quit = false;
        Find("Cursor").transform.position = new Vector3(3, 0, 0);
        Run("");
        Run("A");
        Assert.Equal("OpeningCutscene", Application.loadedLevelName);
    }

    [Fact]
    public void CutscenePlaysFullScreenThenLetsTheNextSceneIn()
    {
        Load("TransitionOne");
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.Equal("movie sound", Get<AudioSource>("Movie").played.Single().name);
        Assert.Contains(GUI.drawn, d => d.texture.name == "movie" && d.rect.width == UnityEngine.Screen.width);
        // After 80 frames the cutscene is still the loaded level; 20 more frames take the game to
        // Level1.
        Run("80");
        Assert.Equal("TransitionOne", Application.loadedLevelName);
        Run("20");
        Assert.Equal("Level1", Application.loadedLevelName);
        Load("Credits");
        Run("Start");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LoadingAnimationDecodesEveryFrameUpright()
    {
        Load("TransitionTwo");
        AnimatedGifDrawer gif = new GameObject("Gif").AddComponent<AnimatedGifDrawer>();
        // The GIF is read from the test's output folder, and with speed 1 two frames in a row must
        // draw different textures.
        gif.loadingGifPath = Path.Combine(AppContext.BaseDirectory, "marked.gif");
        gif.speed = 1;
        Run("");
        Texture2D shown = (Texture2D)GUI.drawn.Last().texture;
        Run("");
        Texture2D next = (Texture2D)GUI.drawn.Last().texture;
        Assert.NotSame(shown, next);
        // Which of the two textures is the GIF's first image depends on the parity of
        // Time.frameCount. The pixel checks then require that image's marks to be red at (0, 1)
        // and not at (1, 0), as they stand in the file.
        Texture2D first = Time.frameCount % 2 == 0 ? next : shown;
        Assert.Equal(1f, first.GetPixel(0, 1).r);
        Assert.Equal(0f, first.GetPixel(1, 0).r);
    }

    [Fact]
    public void StickWalksHerWithFootstepsUntilSomethingSolidIsAhead()
    {
        Load("tutorial");
        // Holding the stick right for 15 frames must move her past x 0.45, fire the Right walk
        // trigger and start the footsteps.
        Run("LeftJoystickX=1 15");
        Assert.True(Find("Ingrid").transform.position.x > 0.45f);
        Assert.True(Triggered(Ingrid.Animator, "Right"));
        Assert.True(Ingrid.source.isPlaying);
        // From (13, 28), 150 frames of walking right end between x 16.9 and 17.4, where something
        // solid stops her. The stop throws dust and silences the footsteps.
        Place(13, 28);
        Walk(1, 0, 150);
        Assert.InRange(Find("Ingrid").transform.position.x, 16.9f, 17.4f);
        Assert.True(Get<ParticleSystem>("Dust").emitted > 0);
        Assert.False(Ingrid.source.isPlaying);
    }

    [Fact]
    public void HoldingBSneaksSlowlyAndQuietly()
    {
        Load("tutorial");
        Place(3, 56.5f);
        // With B held, 30 frames move her from x 3 to 3.4 and swap her animator to Sneak without
        // making her noisy. The same 30 frames without B, from (0, -4), move her a whole unit.
        Run("B LeftJoystickX=1 30");
        Assert.Equal(3.4f, Find("Ingrid").transform.position.x, 3);
        Assert.Equal("Sneak", Ingrid.Animator.runtimeAnimatorController.name);
        Assert.False(Ingrid.noisy);
        Place(0, -4);
        Run("LeftJoystickX=1 30");
        Assert.Equal(1f, Find("Ingrid").transform.position.x, 3);
        Assert.Equal("Run", Ingrid.Animator.runtimeAnimatorController.name);
    }

    [Fact]
    public void StartPausesAndBackLeavesForTheMenu()
    {
        Load("tutorial");
        // Pausing sets the time scale to 0, so 10 frames of stick leave her at x 0; a second Start
        // restores a time scale of 1.
        Run("Start");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Showing("pause") && Showing("pauseArt"));
        Run("LeftJoystickX=1 10");
        Assert.Equal(0f, Find("Ingrid").transform.position.x);
        Run("Start");
        Assert.Equal(1f, Time.timeScale);
        // Back pressed while paused loads the menu, which runs at a time scale of 1 again.
        Run("Start");
        Run("Back");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HidingDrawsHerBehindUntilSheComesOut()
    {
        Load("tutorial");
        // From the start, 75 frames of walking right bring her to a hiding place, where the hide
        // prompt shows.
        Walk(1, 0, 75);
        Assert.True(Showing("hide"));
        Run("A");
        Assert.True(Triggered(Ingrid.Animator, "Hide_Right"));
        // After 23 frames of hiding she is drawn on the Background layer at order -1, behind the
        // scenery. The next A brings her out at (3, 0).
        Run("23");
        Assert.Equal("Background", Ingrid.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal(-1, Ingrid.GetComponent<SpriteRenderer>().sortingOrder);
        Run("A");
        Assert.False(Ingrid.isHiding);
        Assert.Equal(new Vector3(3, 0, 0), Find("Ingrid").transform.position);
        // After a third A and ten more frames the hide prompt is gone.
        Run("A");
        Run("10");
        Assert.False(Showing("hide"));
        // At (4.5, 100), hiding keeps her from a game over for 200 frames; once she comes out, the
        // game is over within 200 frames.
        Place(4.5f, 100);
        Run("");
        Run("A");
        Run("200");
        Assert.False(Ingrid.gameOver);
        Run("A");
        Until(() => Ingrid.gameOver, 200);
    }

    [Fact]
    public void NoteShowsWithAAndHidesWithB()
    {
        Load("tutorial");
        // The empty frame after Place lets her new position register before A reads the note. The
        // first scrapbook page then holds the tutorial page 3 image in its third Image.
        Place(6, 0);
        Run("");
        Run("A");
        Assert.True(Showing("story6"));
        Assert.Equal("tutorial page 3", Hud.scrapbook[0].GetComponentsInChildren<Image>()[2].sprite.name);
        Run("B");
        Assert.False(Showing("story6"));
        // A note whose image the scene leaves unassigned stops nothing else on the screen.
        Hud.story5 = null;
        Read(3, 4);
        Run("Start");
        Assert.True(Showing("pause"));
    }

    [Fact]
    public void PickingUpAndBreakingAndUnlocking()
    {
        Load("tutorial");
        // From (8, 0), 30 frames reach the pliers. Ninety more reach the wired gate, which A
        // removes, and that uses up the pliers.
        Place(8, 0);
        Walk(1, 0, 30);
        Run("A");
        Assert.True(Ingrid.inventory.containsItem("pliers"));
        Walk(1, 0, 90);
        Run("A");
        Assert.False(Find("wired gate"));
        Assert.False(Ingrid.inventory.containsItem("pliers"));
        Assert.True(Hud.eventCue.enabled);
        // The event cue raised at the gate must go away on its own between 60 and 120 frames
        // later.
        Assert.InRange(Until(() => !Hud.eventCue.enabled, 150), 60, 120);
        Place(2, 8);
        Walk(1, 0, 30);
        Run("A");
        Assert.True(Hud.textBoxes[2].enabled);
        // The A press at (11, 8) is what lets the Locked Door further right open and the House
        // sprite switch to its open image. At (11, 12) a door that is still locked shows the
        // locked prompt.
        Place(11, 8);
        Walk(1, 0, 30);
        Run("A");
        Walk(1, 0, 90);
        Assert.False(Find("Locked Door"));
        Assert.Equal("house open", Get<SpriteRenderer>("House").sprite.name);
        Place(11, 12);
        Walk(1, 0, 30);
        Assert.True(Showing("locked"));
    }

    [Fact]
    public void ScrapbookOpensTurnsPagesAndCloses()
    {
        Load("tutorial");
        // Y opens the scrapbook at page 0. A full press and release of the right trigger turns one
        // page, and B hides every page.
        Run("Y");
        Assert.True(Hud.scrapbook[0].enabled);
        Run("Right_Trigger=1");
        Run("Right_Trigger=0");
        Assert.True(Hud.scrapbook[1].enabled);
        Assert.False(Hud.scrapbook[0].enabled);
        Run("B");
        Assert.DoesNotContain(Hud.scrapbook, page => page.enabled);
    }

    [Fact]
    public void TextBoxShowsOnceForThreeAndAHalfSeconds()
    {
        Load("tutorial");
        // The text box met at (2, 24) shows for 60 to 120 frames, and then its trigger object is
        // gone, so it shows only once. The objective bubble clears between 5 and 5.1 seconds after
        // the load.
        Place(2, 24);
        Walk(1, 0, 30);
        Assert.True(Hud.textBoxes[1].enabled);
        Assert.InRange(Until(() => !Hud.textBoxes[1].enabled, 150), 60, 120);
        Assert.False(Find("textBox2"));
        Until(() => !Showing("objectiveBubble"), 60);
        Assert.InRange(Time.timeSinceLevelLoad, 5f, 5.1f);
    }

    [Fact]
    public void FearFillsInASoundRadiusAndConsumesHer()
    {
        Load("tutorial");
        GameScreen screen = Hud;
        // At (3, 56.5) the fear mark climbs by 0.01 each frame. Moved by hand to 7.55, the mark
        // shows the scared face and plays the fear-max sound; at 9.98, five frames are enough for
        // fear to consume her.
        Place(3, 56.5f);
        Run("");
        float start = screen.fearMark.transform.position.x;
        Run("");
        Assert.Equal(start + 0.01f, screen.fearMark.transform.position.x, 3);
        screen.fearMark.transform.position = new Vector3(7.55f, -3, 0);
        Run("");
        Assert.True(Showing("fearScared"));
        Assert.Contains(screen.fearMax, screen.source.played);
        screen.fearMark.transform.position = new Vector3(9.98f, -3, 0);
        Run("5");
        Assert.True(Ingrid.beingConsumedByFear);
        Assert.True(screen.consumingFearImage.enabled);
        // The game over screen follows within 1400 frames. She then respawns at the origin with
        // the mark at 5 or below.
        Until(() => Hud.gameOverScreen.enabled, 1400);
        Until(() => !Ingrid.gameOver, 150);
        Assert.Equal(Vector3.zero, Find("Ingrid").transform.position);
        Assert.True(screen.fearMark.transform.position.x <= 5);
    }

    [Fact]
    public void CheckpointOpensItsFlowerAndClosesTheOthers()
    {
        Load("tutorial");
        // Reaching the first flower at (2, 20) activates and opens it. Another 180 frames reach
        // the second flower, which plays the flower sound, closes the first and makes (9, 20) the
        // checkpoint.
        Place(2, 20);
        Walk(1, 0, 30);
        Assert.True(Get<FlowerFade>("Flower 1").active);
        Assert.Equal("open flower", Get<SpriteRenderer>("Flower 1").sprite.name);
        Walk(1, 0, 180);
        Animator flower = Get<Animator>("Flower 2");
        Assert.True(Triggered(flower, "active"));
        Assert.Contains(Ingrid.GetComponent<HandleCollisions>().audioFlower, Ingrid.source.played);
        Assert.True(Triggered(Get<Animator>("Flower 1"), "not_active"));
        Assert.Equal("closed flower", Get<SpriteRenderer>("Flower 1").sprite.name);
        Assert.Equal("open flower", Get<SpriteRenderer>("Flower 2").sprite.name);
        Assert.Equal(new Vector3(9, 20, 0), Ingrid.checkPointLocation);
    }

    [Fact]
    public void PatrolWalksTurnsAndCatchesHer()
    {
        Load("tutorial");
        GameObject guard = Find("Guard");
        // After 30 frames the guard is past x 1.5 with its animator on; after 60 more it waits at
        // x 6, showing its idle-right sprite.
        Run("30");
        Assert.True(guard.transform.position.x > 1.5f);
        Assert.True(guard.GetComponent<Animator>().enabled);
        Run("60");
        Assert.Equal(6f, guard.transform.position.x, 2);
        Assert.True(guard.GetComponent<EnemyAI>().isPause());
        Assert.Equal("idle right", guard.GetComponent<SpriteRenderer>().sprite.name);
        // The short walk at (2, 20) reaches the first checkpoint flower, so the later respawn
        // lands at (3, 20); at (3, 60) she stands in the patrol's way.
        Place(2, 20);
        Walk(1, 0, 10);
        Place(3, 60);
        Until(() => Ingrid.caughtByCop, 120);
        Run("");
        Assert.True(Triggered(Ingrid.Animator, "Caught"));
        Assert.Contains(Hud.dying, Hud.source.played);
        // The enemy game over screen shows 55 to 95 frames after the catch, and she respawns 1 to
        // 32 frames after that.
        Assert.InRange(Until(() => Hud.enemyGameOver.enabled, 120), 55, 95);
        Assert.InRange(Until(() => !Ingrid.gameOver, 60), 1, 32);
        Assert.Equal(new Vector3(3, 20, 0), Find("Ingrid").transform.position);
        Assert.False(Ingrid.gameOver);
    }

    [Fact]
    public void StationaryGuardSweepsAndCatchesHerInItsCone()
    {
        Load("tutorial");
        Transform cone = Find("Watcher").transform.FindChild("lightCollider");
        // After 30 frames the cone has turned to a positive z rotation. At (2.5, 80.5), even
        // sneaking with B held for 40 frames ends the game.
        Run("30");
        Assert.True(cone.rotation.z > 0);
        Place(2.5f, 80.5f);
        Run("B 40");
        Assert.True(Ingrid.gameOver);
    }

    [Fact]
    public void SoundMeterFillsWhileSheIsNoisyAndCatchesHerWhenFull()
    {
        Load("tutorial");
        Place(3, 56.5f);
        // At (3, 56.5), moving in either direction fills the meter: 5 frames light Sound1, 6 more
        // light Sound2, and 5 more light Sound3, which turns Sound2 dark. Five frames on a full
        // meter get her caught.
        Run("LeftJoystickX=1 5");
        Assert.True(Find("Sound1").GetComponent<SpriteRenderer>().enabled);
        Run("LeftJoystickX=-1 6");
        Assert.True(Find("Sound2").GetComponent<SpriteRenderer>().enabled);
        Run("LeftJoystickX=1 5");
        Assert.True(Find("Sound3").GetComponent<SpriteRenderer>().enabled);
        Assert.False(Find("Sound2").GetComponent<SpriteRenderer>().enabled);
        Run("LeftJoystickX=1 5");
        Assert.True(Ingrid.caughtByCop);
    }

    [Fact]
    public void LightConeTurnsWithItsGuardAndCatchesHerInside()
    {
        Load("tutorial");
        Transform cone = Find("RandomEnemy").transform.FindChild("Dynamic Cone");
        // The cone mesh starts with 6 vertices and after one frame faces 90 degrees about y. A
        // catch in this cone ends the game without setting caughtByCop.
        Assert.Equal(6, cone.GetComponent<MeshFilter>().mesh.vertices.Length);
        Run("");
        Assert.Equal(90f, Mathf.Round(cone.localEulerAngles.y));
        Place(2.5f, 100);
        Run("20");
        Assert.True(Ingrid.gameOver);
        Assert.False(Ingrid.caughtByCop);
    }

    [Fact]
    public void BossSpawnsChasesAndSendsTheGameBack()
    {
        Load("Level3");
        // The boss appears above y 139.9, near x 0 or near x 5. After 90 frames at (2.5, 139) it
        // has killed her, and 120 frames later the game is back at the opening cutscene.
        Vector3 boss = Find("Boss").transform.position;
        Assert.True(boss.y > 139.9f && (boss.x < 0.1f || boss.x > 4.9f));
        Place(2.5f, 139);
        Run("90");
        Assert.True(Ingrid.gameOver && Ingrid.bossKill);
        Run("120");
        Assert.Equal("OpeningCutscene", Application.loadedLevelName);
    }

    [Fact]
    public void KeypadTakesTheCodeAndWinsTheLevel()
    {
        Load("Level3");
        Keypad.Open();
        Assert.True(Ingrid.keypad);
        // Forty frames of stick move the keypad cursor to x 4. Entering 2608 shows digit 8 in the
        // fourth place and wins after 40 frames.
        Run("LeftJoystickX=1 40");
        Assert.Equal(4f, Find("Keypad Cursor").transform.position.x, 1);
        foreach (char digit in "2608") Keypad.Press(digit);
        Assert.Equal("digit 8", Hud.numbersEnteredKeypad[3].sprite.name);
        Run("40");
        Assert.Equal("EndingCutscene", Application.loadedLevelName);
    }

    [Theory]
    [InlineData("tutorial", "TransitionOne")]
    [InlineData("Level1", "TransitionTwo")]
    [InlineData("Level3", "EndingCutscene")]
    public void FinishWinsAndLoadsTheNextScene(string level, string next)
    {
        // Each listed level has its finish at (14, 20), and walking into it loads the scene that
        // follows.
        Load(level);
        Place(14, 20);
        Walk(1, 0, 30);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void AmbientLightsEyesToysSoundsMouseAndRumble()
    {
        Load("tutorial");
        Light flicker = Get<Light>("Flicker");
        // The flicker light is off after the first frame and comes on again within 16. The dog's
        // eyes close within 300 frames, and the special teddy bear has moved off y 28.
        Run("");
        Assert.False(flicker.enabled);
        Until(() => flicker.enabled, 16);
        Assert.Equal("wolf open", Get<SpriteRenderer>("Sleeping dog").sprite.name);
        Until(() => Get<SpriteRenderer>("Sleeping dog").sprite.name == "wolf closed", 300);
        Assert.NotEqual(28f, Find("TeddyBearSpecial").transform.position.y);
        // Walking back and forth across the creak plays it only once in all.
        Place(11, 24);
        Walk(1, 0, 60);
        Walk(-1, 0, 60);
        Walk(1, 0, 60);
        Assert.Single(Get<AudioSource>("Creak").played);
        AudioSource locked = Get<AudioSource>("9 Locked Door SFX");
        Place(10, 4);
        Walk(1, 0, 60);
        // Each bump into the locked door near (10, 4) plays the same number of sounds, so a second
        // bump doubles the first count.
        int bump = locked.played.Count;
        Walk(-1, 0, 60);
        Walk(1, 0, 60);
        Assert.True(bump > 0 && locked.played.Count == 2 * bump);
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The pointer goes to 640 - 432 = 208 across and 360 + 216 = 576 down, then to (0, 0). The
        // object under it logs both the mouse coming onto it and leaving it.
        Run("mouse=" + (640 - 6 * 72) + "," + (360 + 3 * 72));
        Run("mouse=0,0");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("mouse is on it", log.ToString());
        Assert.Contains("mouse is off it", log.ToString());
        Place(3, 56.5f);
        // Two noisy frames at (3, 56.5) leave the pad's left motor at 0.5, the last speed GamePad
        // kept.
        Run("LeftJoystickX=1 2");
        Assert.Equal(0.5f, GamePad.leftMotor);
    }
}

static class Keypad
{
    /// <summary>Reads a number note first, as she would, then opens the keypad at story9.</summary>
    public static void Open()
    {
        Read(3, 4);
        Place(3, 32);
        Run("");
        Run("A");
    }

    /// <summary>Puts the keypad cursor on a digit and presses A.</summary>
    public static void Press(char digit)
    {
        // Digits sit 2 units apart starting at x 2, so '0' goes to x 2 and '8' to 2 + 2 * 8 = 18.
        // The empty frame lets the cursor's new place be seen before A.
        Find("Keypad Cursor").transform.position = new Vector3(2 + 2 * (digit - '0'), -100, 0);
        Run("");
        Run("A");
    }
}
