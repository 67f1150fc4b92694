/*
 * Drives the in-level HUD every frame from flags on the Player: the fear meter marker and its face
 * art, the game-over and respawn sequence, scrapbook pages, story images, timed text boxes and
 * hints, pause art, hiding and locked prompts, and controller vibration. Update does nothing in
 * MainMenu. Elsewhere it calls the private handlers in a fixed order, and several of them clear
 * the Player flag they react to so each request is handled once. Fear is shown by moving fearMark
 * along x from the position recorded in Start toward endFearMeter. Scrapbook contents live in
 * static arrays so they survive scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using XInputDotNetPure;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// checkInteraction adds notes through the GameScreen on the object named Canvas, so notes it
/// unlocks land in that instance's scrapbook.
/// </summary>
public class GameScreen : MonoBehaviour {
 public Image consumingFearImage, prevConsumingFearImage, fearMask;
 public Image gameOverScreen, hint;
 public Player player;
 public Text gameOverText, winText, hide, locked;
 public RawImage fearHappy, fearNeutral, fearScared, fearMark, fearMeter = null;
 public Image item, item2, item3;
 public Image[] scrapbook;
 public Image enemyGameOver;
 public RawImage objectiveBubble, fearSparkles, fearSparkles1, fearSparkles2;
 public Text inventory;
 public RawImage eventCue = null;
 public Text fearCue, noisy, pause;
 public Image pauseArt;
 public GameObject startFearMeter, endFearMeter;
 public Boolean updated;
 /// <summary>
 /// Number of fear steps between an empty and a full meter; each step moves fearMark by
 /// incrementAmount.
 /// </summary>
 public float deltaFearLevel;
 public Vector2 lastFearPosition;
 private float incrementAmount;
 private Vector3 fearMarkStartPosition;
 private bool collectedConsumable;
 private float eventCueStart, fearCueStart, bubbleStart;
 /// <summary>
 /// startTime counts whole seconds since the level loaded and rises by at most one per frame; every
 /// cue timer here compares against it.
 /// </summary>
 private int startTime, time, invTextWidth;
 private GameObject boss;
 private bool isGameOver;
 private float caughtStart;
 private float enemyCaught;
 private bool firstCaught;
 /// <summary>
 /// Animator trigger hashes taken from XboxController; gameover uses entries 11 and 8.
 /// </summary>
 private int[] hashCodes;
	public AudioSource source;

	public AudioClip fearMid;
	public AudioClip fearMax;
	public AudioClip dying;

 #region Story elements
 public Image story1, story2, story3, story4, story5, story6, story7, story8, story9, story10, story11, story12, story13;
 public Image[] textBoxes;
 public Sprite[] fadeInTransitions;
 Boolean num1, num2;
 public Boolean num3, num4, textBox;
 Boolean foundNumbers;
 Boolean showedHint;
 Boolean showMask;
 private bool fearReachedMax;
 private bool beginTransition;
 private bool transitioning;
 /// <summary>
 /// Current frame in fadeInTransitions while the consume-by-fear fade plays.
 /// </summary>
 private int index;
 private bool caughtUIShowing;
 #endregion

 private int currScrapbookPage;
 /// <summary>
 /// One flag per scrapbook slot, kept across scene loads; slot j matches the j-th Image from
 /// GetComponentsInChildren on that page, where entry 0 is the page's own Image.
 /// </summary>
 private static bool[] tutorialScrapbook;
 private static bool[] level1Scrapbook;
 private static bool[] level3Scrapbook;

 public Image[] numbersEnteredKeypad;

 Boolean firstNumber;

 /// <summary>
 /// Next free slot on each page; updateScrapbook fills it and then advances it.
 /// </summary>
 private int scrapbookNumberTutorial;
 private int scrapbookNumberLevel1;
 private int scrapbookNumberLevel3;
 public Sprite[] tutorialScrapbookSprites;
 public Sprite[] level1ScrapbookSprites;
 public Sprite[] level3ScrapbookSprites;
 bool brotherNote;
 bool fatherNote;

 private static Sprite[] tutorialSprites;
 private static Sprite[] level1Sprites;
 private static Sprite[] level3Sprites;
 /// <summary>
 /// Code numbers already filed on the Level3 page, used to pick slots 4 and up.
 /// </summary>
 private int totalNumbers;

 #region Start
 // Use this for initialization
 void Start () {

  // When keypad digit images are assigned, at least four are expected, because the first four are
  // hidden here.
  if(numbersEnteredKeypad.Length != 0) {
    for(int i = 0; i < 4; i++){
      numbersEnteredKeypad[i].enabled = false;
    }
  }
  firstNumber = true;


  // The arrays are built on first use and rebuilt in MainMenu; otherwise they carry over, so
  // earlier notes stay in the scrapbook.
  if(tutorialScrapbook == null || Application.loadedLevelName.Equals("MainMenu"))
  {
    tutorialScrapbook = new bool[10];
    tutorialSprites = new Sprite[10];
  }
  // Slot 0 is the page image itself and tutorial slot 1 always holds the first tutorial sprite, so
  // new tutorial notes start at slot 2 and the other pages start at slot 1.
  tutorialScrapbook[1] = true;
  scrapbookNumberTutorial = 2;
  scrapbookNumberLevel1 = 1;
  scrapbookNumberLevel3 = 1;
  tutorialSprites[1] = tutorialScrapbookSprites[0];

  // Replaying Level1 or Level3 clears only that level's page.
  if(level1Scrapbook == null || Application.loadedLevelName.Equals("MainMenu") || Application.loadedLevelName.Equals("Level1"))
  {
    level1Scrapbook = new bool[10];
    level1Sprites = new Sprite[10];
  }
  if(level3Scrapbook == null || Application.loadedLevelName.Equals("MainMenu") || Application.loadedLevelName.Equals("Level3"))
  {
    level3Scrapbook = new bool[10];
    level3Sprites = new Sprite[10];
  }

  #region Story
  if (story1) story1.enabled = false;
  if (story2) story2.enabled = false;
  if (story3) story3.enabled = false;
  if (story4) story4.enabled = false;
  if (story5) story5.enabled = false;
  if (story6) story6.enabled = false;
  if (story7) story7.enabled = false;
  if (story8) story8.enabled = false;
  if (story9) story9.enabled = false;
  if (story10) story10.enabled = false;
  if (story11) story11.enabled = false;
  if (story12) story12.enabled = false;
  if (story13) story13.enabled = false;
  if (gameOverScreen) gameOverScreen.enabled = false;
  if (enemyGameOver) enemyGameOver.enabled = false;
  if (hint) hint.enabled = false;
  if (fearMask) fearMask.enabled = false;
  if (eventCue) eventCue.enabled = false;
  if (fearCue) fearCue.enabled = false;
  if (item) item.enabled = false;
  if (item2) item2.enabled = false;
  if (item3) item3.enabled = false;
  if (scrapbook.Length >= 0) {
   for (int i = 0; i < scrapbook.Length; i++) {
    scrapbook[i].enabled = false;
    Image[] scrapbookElements = scrapbook[i].GetComponentsInChildren<Image>();
    for (int j = 0; j < scrapbookElements.Length; j++) {
     scrapbookElements[j].enabled = false;
    }
   }
  }
  if (consumingFearImage) consumingFearImage.enabled = false;
  if (prevConsumingFearImage) prevConsumingFearImage.enabled = false;
  // The bubble starts visible; since bubbleStart is 0, Update hides it once startTime reaches 5.
  if(objectiveBubble) objectiveBubble.enabled = true;
  if(pause) {
   pauseArt.enabled = pause.enabled = false;
  }
  if(noisy) noisy.enabled = false;
  #endregion

  winText.enabled = gameOverText.enabled = hide.enabled = false;
  fearNeutral.enabled = fearScared.enabled = false;
  firstCaught = true;

  beginTransition = false;
  transitioning = false;
  index = 0;

  for(int i = 0; i < textBoxes.Length; i++) {
   textBoxes[i].enabled = false;
  }

  // The keypad cursor starts hidden and inert; checkInteraction switches it on for story9 in
  // Level3.
  GameObject keypadCursor = GameObject.Find("Keypad Cursor");
  if(keypadCursor) {
   Debug.Log("KEYPAD FOUND!");
   keypadCursor.GetComponent<Image>().enabled = false;
   keypadCursor.GetComponent<XboxController>().enabled = false;
   keypadCursor.GetComponent<CharacterController>().enabled = false;
  }
  

  startTime = 0;

  invTextWidth = 100;
  bubbleStart = 0;
  currScrapbookPage = 0;
  
  // Every fear position is measured from this x, so Start must run before the meter first moves.
  fearMarkStartPosition = fearMark.transform.position; 
  hashCodes = player.GetComponentInParent<XboxController>().getHashCodes();
 }
 #endregion


 /// <summary>
 /// levelNumber 0 fills the tutorial page, 1 the Level1 page, and any other value the Level3 page
 /// (scrapbook[2]). The sprite goes straight into the slot's Image and is also stored in the static
 /// arrays so processScrapbook can redraw it later. For example, the first tutorial call with
 /// spriteNumber 3 fills slot 2 and moves the counter to 3. Slots past 9 run off the 10-entry
 /// arrays.
 /// </summary>
 public void updateScrapbook(int spriteNumber, int levelNumber) {
  if(levelNumber == 0) {
   Image[] scrapbookImages = scrapbook[0].GetComponentsInChildren<Image>();
   scrapbookImages[scrapbookNumberTutorial].sprite = tutorialScrapbookSprites[spriteNumber];
   tutorialScrapbook[scrapbookNumberTutorial] = true; 
   tutorialSprites[scrapbookNumberTutorial] = tutorialScrapbookSprites[spriteNumber];
   scrapbookNumberTutorial++;
  } else if(levelNumber == 1) {
    Image[] scrapbookImages = scrapbook[1].GetComponentsInChildren<Image>();
    scrapbookImages[scrapbookNumberLevel1].sprite = level1ScrapbookSprites[spriteNumber];
    level1Scrapbook[scrapbookNumberLevel1] = true;
    level1Sprites[scrapbookNumberLevel1] = level1ScrapbookSprites[spriteNumber];
    scrapbookNumberLevel1++;
   } else {
    Image[] scrapbookImages = scrapbook[2].GetComponentsInChildren<Image>();
    scrapbookImages[scrapbookNumberLevel3].sprite = level3ScrapbookSprites[spriteNumber];
    level3Scrapbook[scrapbookNumberLevel3] = true;
    level3Sprites[scrapbookNumberLevel3] = level3ScrapbookSprites[spriteNumber];
    scrapbookNumberLevel3++;
   }
 }
 
 #region Update
 // Update is called once per frame
 void Update() {

  if(Application.loadedLevelName.Equals("MainMenu") == false) {
   time = (int)Time.timeSinceLevelLoad;

   // True once all four code notes (story names ending 5 to 8) have been opened.
   foundNumbers = num1 && num2 && num3 && num4;


   if(objectiveBubble.enabled && (bubbleStart + 5.0f <= startTime)) {
     objectiveBubble.enabled = false;
   }

   // Advances one second per frame until it catches up with the integer level time.
   if (time > startTime) {
    startTime++;
   }

   // Width of one fear step. For a meter 300 units wide and a deltaFearLevel of 1000, each step is
   // 0.3. Near a death radius each step becomes 0.313, so a full meter reaches 313 units.
   incrementAmount = (endFearMeter.transform.position.x - startFearMeter.transform.position.x) / deltaFearLevel;
   if(player.deathRadius != null) incrementAmount += 0.013f;
   checkInteraction();
   if(player.pause){
    pauseArt.enabled = pause.enabled = true;
   }
   else{ 
    pauseArt.enabled = pause.enabled = false;
   } 
   processScrapbook();
   if(Application.loadedLevelName.Equals("tutorial")) processEvent();
   checkTextBoxes();
   showHint();

   if (player.beatLevel) {
    processWin();
   }
   // While a menu, interaction or pause is open, the game-over sequence waits, and gameover
   // resumes it on the next frame that is free.
   if (player.gameOver == true && (player.interacting == false && player.scrapbookOpen == false && player.pause == false)) {
    gameover();
   }
   else
   {
    gameOverText.enabled = false;
   }
   // Both motors vibrate at half strength while the player moves noisily; any other state stops
   // vibration and hides the noisy text.
   if (player.noisy == true && player.moving == true && !player.pause && !player.interacting) {
    GamePad.SetVibration(0, 0.5F, 0.5F);
   }
   else
   {
    noisy.enabled = false;
    GamePad.SetVibration(0, 0.0F, 0.0F);
   }
   // The hide prompt appears only at the first hiding spot, because firstHide is cleared when it
   // shows.
   if (player.atHidingSpot == true && player.isHiding == false) {
    if(player.firstHide){
     hide.enabled = true;
     player.firstHide = false;
    }
   } else if ((player.atHidingSpot == true && player.isHiding == true) || player.atHidingSpot == false) {
    hide.enabled = false;
   } 
   if (player.locked == true) {
    locked.enabled = true;
   } else if (locked != null && player.locked == false) {
    locked.enabled = false;
   }

   checkConsumables();

   // The meter freezes during pause, interaction or scrapbook, but changeFearArt still runs so the
   // face matches the marker.
   if(player.pause == false && player.interacting == false && player.scrapbookOpen == false) {
    updateFearMeter();
   }
   changeFearArt();
   collectedConsumable = false;

  }
 }
 #endregion
 #region Process Scrapbook
 /// <summary>
 /// Shows only the current page while the scrapbook is open, and hides every page and child when it
 /// is closed.
 /// </summary>
 private void processScrapbook() {
  if(player.scrapbookOpen) {
      if(player.nextPage) {
        // Pages are clamped to 0..2 and each press flag is cleared, so one press turns one page.
        currScrapbookPage = Math.Min(2, currScrapbookPage+1);
        player.nextPage = false;
      } else if(player.prevPage) {
        currScrapbookPage = Math.Max(0, currScrapbookPage-1);
        player.prevPage = false;
      }

      for(int i = 0; i < scrapbook.Length; i++) {
        if(i == currScrapbookPage){
          scrapbook[currScrapbookPage].enabled = true;
          Image[] scrapbookImages = scrapbook[currScrapbookPage].GetComponentsInChildren<Image>();
          for(int j = 0; j < scrapbookImages.Length; j++) {
            // Page 0 reads the tutorial arrays, page 1 the Level1 arrays, and page 2 or later the
            // Level3 arrays.
            if(i == 0) {
             if(tutorialScrapbook[j]) {
              scrapbookImages[j].enabled = true;
              scrapbookImages[j].sprite = tutorialSprites[j];
             } else {
              scrapbookImages[j].enabled = false;
             }
            } else if(i == 1) {
             if(level1Scrapbook[j]) {
              scrapbookImages[j].enabled = true;
              scrapbookImages[j].sprite = level1Sprites[j];
             } else {
              scrapbookImages[j].enabled = false;
             }
            } else {
             if(level3Scrapbook[j]) {
              scrapbookImages[j].enabled = true;
              scrapbookImages[j].sprite = level3Sprites[j];
             } else {
              scrapbookImages[j].enabled = false;
             }
            }
          }
          // Re-enabled because index 0 of scrapbookImages is the page itself, and the loop may
          // have turned it off when that slot's flag is false.
          scrapbook[currScrapbookPage].enabled = true;
        } else {
          scrapbook[i].enabled = false;
          Image[] scrapbookImages = scrapbook[i].GetComponentsInChildren<Image>();
          for(int j = 0; j < scrapbookImages.Length; j++) {
            scrapbookImages[j].enabled = false;
          }
        }
      }
    } else {
      if (scrapbook.Length >= 0) {
       for (int i = 0; i < scrapbook.Length; i++) {
        scrapbook[i].enabled = false;
        Image[] scrapbookImages = scrapbook[i].GetComponentsInChildren<Image>();
        for (int j = 0; j < scrapbookImages.Length; j++) {
         scrapbookImages[j].enabled = false;
        }
       }
      }
      // Reopening the scrapbook always starts on the first page.
      currScrapbookPage = 0;
    }
 }
 #endregion
 #region Process Win
 /// <summary>
 /// Runs on every frame that beatLevel is set and loads the next scene by build index for the three
 /// named levels; other scenes only show winText.
 /// </summary>
 private void processWin() {
  winText.enabled = true;
  print(Application.loadedLevelName);
  if (Application.loadedLevelName == "tutorial") {
    Application.LoadLevel(3);
  }
  else if (Application.loadedLevelName == "Level1") {
    Application.LoadLevel(5);
  }
  else if (Application.loadedLevelName == "Level3") {
    Application.LoadLevel(8);
  }

 }
 #endregion
 #region Process Event
 /// <summary>
 /// Tutorial only: the event cue stays up for 3 seconds of startTime.
 /// </summary>
 private void processEvent() {
  if(player.eventCue) {
   eventCue.enabled = true;
   player.eventCue = false;
   eventCueStart = startTime;
  }

  if(eventCue && eventCue.enabled && (eventCueStart + 3.0f <= startTime)) {
   eventCue.enabled = false;
  }

  // The fear cue shows the mask, requests a text box and locks the player into interaction;
  // checkTextBoxes releases both through showMask.
  if(player.fearCue) {
   fearMask.enabled = true;
   player.textBox = true;
   player.fearCue = false;
   player.interacting = true;
   showMask = true;
  }
 }
 #endregion
 #region Show Hint
 /// <summary>
 /// Fires once when all numbers are found: it shows the hint for 3 seconds and adds Level3 sprite 1
 /// to the Level3 page.
 /// </summary>
 private void showHint() {
  if(foundNumbers && !showedHint) {
    showedHint = true;
    hint.enabled = true;
    fearCueStart = startTime;
    updateScrapbook(1, 2);
  }
  if (foundNumbers && showedHint && hint.enabled) {
    if(fearCueStart + 3.0f <= startTime) {
       textBox = false;
       hint.enabled = false;
   }
  }
 }
 #endregion
 #region Check Textboxes
 /// <summary>
 /// textToShow is 1-based, so textBoxes[textToShow-1] is the box shown; it must stay unchanged
 /// until the box closes.
 /// </summary>
 private void checkTextBoxes() {
  if(player.textBox) {
    textBox = true;
    player.textBox = false;
    textBoxes[player.textToShow-1].enabled = true;
    fearCueStart = startTime;
  }

  // A box closes after 3.5 seconds or as soon as the keypad is open.
  if((textBox && fearCueStart + 3.5 <= startTime) || player.keypad) {
    textBox = false;
    textBoxes[player.textToShow-1].enabled = false;
    if(showMask) {
     showMask = false;
     fearMask.enabled = false;
     player.interacting = false;
    }
   }
 }
 #endregion

 #region Check Interaction
 /// <summary>
 /// While interacting, this shows the story image named by storyName and records code notes; once
 /// interaction ends, it files numbers, hides the image and closes the keypad.
 /// </summary>
 private void checkInteraction() {
  if (player.interacting == true && player.atStoryElement == true) {
    if(!player.storyName.Equals(String.Empty)) {
      // Reflection looks up a public field whose name equals storyName, so storyName must name one
      // of the Image fields, such as story5.
      var element = (Image)this.GetType().GetField(player.storyName).GetValue(this);
      if(element) element.enabled = true;
      // The last character of the name decides the flag: names ending 5, 6, 7 and 8 set num1 to
      // num4, and any other ending sets none.
      char num = player.storyName[player.storyName.Length-1];
      switch(num) {
        case '5':
          num1 = true;
          break;
        case '6':
          num2 = true;
          break;
        case '7':
          num3 = true;
          break;
        case '8':
          num4 = true;
          break;
        default:
          break;
      }
      GameScreen script = GameObject.Find("Canvas").GetComponent<GameScreen>();
    
      if(Application.loadedLevelName.Equals("tutorial")) {
       // close button
       GameObject.Find("b close").GetComponent<Image>().enabled = true;
       // brotherNote and fatherNote make each note enter the scrapbook only once, even though this
       // runs every frame of the interaction.
       if(num == '6' && !brotherNote) {
         script.updateScrapbook(3, 0);
         brotherNote = true;
       } else if(num == '7' && !fatherNote){
         script.updateScrapbook(4, 0);
         fatherNote = true;
       }
      } else if(Application.loadedLevelName.Equals("Level1")) {
       if(num == '5' && !brotherNote) {
         script.updateScrapbook(3, 1);
         brotherNote = true;
       } else if(num == '6' && !fatherNote){
         script.updateScrapbook(6, 1);
         fatherNote = true;
       }
      }
    }
    // In Level3, story9 opens the keypad and turns on its cursor, image, input and movement.
    if(player.storyName.Equals("story9")) {
     if(Application.loadedLevelName.Equals("Level3")) {
      player.keypad = true;
      GameObject cursor = GameObject.Find("Keypad Cursor");
      cursor.GetComponent<Image>().enabled = true;
      cursor.GetComponent<XboxController>().enabled = true;
      cursor.GetComponent<CharacterController>().enabled = true;
     }
    } 
  }
  if (player.interacting == false) {
    if(!player.storyName.Equals(String.Empty)) {
      var element = (Image)this.GetType().GetField(player.storyName).GetValue(this); 
      int num = 0;
      if((player.storyName.Equals("story9") && Application.loadedLevelName.Equals("Level3")) == false) {
       if(element && element.enabled == true) {
        num = player.storyName[player.storyName.Length-1] - '0';
        if(Application.loadedLevelName.Equals("Level3") && (num >= 5 && num <= 8)) {
          // Code numbers fill Level3 slots 4 to 7 in the order found, and the sprite index is the
          // digit minus 3: 5 uses 2 and 8 uses 5. For example, finding story7 first puts sprite 4
          // in slot 4.
          level3Scrapbook[4 + totalNumbers] = true;
          if(num == 5) {
            level3Sprites[4 + totalNumbers] = level3ScrapbookSprites[2];
            totalNumbers++;
          } else if(num == 6) {
            level3Sprites[4 + totalNumbers] = level3ScrapbookSprites[3];
            totalNumbers++;
          } else if(num == 7) {
            level3Sprites[4 + totalNumbers] = level3ScrapbookSprites[4];
            totalNumbers++;
          } else if(num == 8) {
            level3Sprites[4 + totalNumbers] = level3ScrapbookSprites[5];
            totalNumbers++;
          }
          // The collected note object is deactivated so it cannot be read again.
          player.storyGameObject.SetActive(false);
          player.atStoryElement = false;
          // The first number found also queues text box 3.
          if(firstNumber) {
            player.textToShow = 3;
            player.textBox = true;
            firstNumber = false;
          }
        }
       }
      }
      if(element) {
        if(Application.loadedLevelName.Equals("tutorial")) {
         // close button
         GameObject.Find("b close").GetComponent<Image>().enabled = false;
        }
        element.enabled = false;
      }
    }
    // Closing the keypad hides the cursor and digit images and clears the entered code.
    if(player.storyName.Equals("story9") && Application.loadedLevelName.Equals("Level3")) {
     player.keypad = false;
     var cursor = GameObject.Find("Keypad Cursor");
     if(cursor) {
      cursor.GetComponent<Image>().enabled = false;
      cursor.GetComponent<XboxController>().enabled = false;
      cursor.GetComponent<CharacterController>().enabled = false;
      for(int i = 0; i < 4; i++) {
        numbersEnteredKeypad[i].enabled = false;
      }
      cursor.GetComponent<XboxController>().numbersEntered = 0;
      cursor.GetComponent<XboxController>().code = String.Empty;
     }
    }
  }
 }
 #endregion
 #region Fear Meter
 /// <summary>
 /// Each set of updated moves the marker one step right, up to the full mark at start plus
 /// incrementAmount times deltaFearLevel.
 /// </summary>
 private void updateFearMeter() {
  if (updated) {
   updated = false;
   if(fearMark.transform.position.x < fearMarkStartPosition.x+incrementAmount*deltaFearLevel) {
    fearMark.transform.position = new Vector2 (fearMark.transform.position.x + incrementAmount, fearMark.transform.position.y);
   }
  }
  // A full meter marks fear as the cause and starts game over.
  if(fearMark.transform.position.x >= fearMarkStartPosition.x+incrementAmount*deltaFearLevel) {
   fearReachedMax = true;
   player.gameOver = true;
  }
  // resetFear sends the marker back to the start at once.
  if(player.resetFear) {
   fearMark.transform.position = new Vector2(fearMarkStartPosition.x , fearMark.transform.position.y);
   player.resetFear = false;
  }
 }
 #endregion
 #region Gameover
 /// <summary>
 /// Runs each frame of game over as a state machine. A full fear meter plays a frame-by-frame fade.
 /// Being caught plays the dying animation. After that come the caught screen and then a respawn or
 /// a scene reload.
 /// </summary>
 private void gameover() {
   if(transitioning) 
   {
     // The fade ends after frame 29 or when a cop catches the player, and it shows the matching
     // full-screen image.
     if(index > 29 || player.caughtByCop)
     {
       caughtStart = startTime;
       if(player.caughtByCop)
       {
         enemyGameOver.enabled = true;
       }
       else 
       {
       gameOverScreen.enabled = true;
       }
       transitioning = false;
       player.caughtByCop = false;
       index = 0;
     }

     // Each time the current frame is fully opaque, it moves under prevConsumingFearImage and the
     // next frame fades in over 1.5 seconds; index can reach 30, so fadeInTransitions needs 31
     // entries.
     if(consumingFearImage.canvasRenderer.GetAlpha() >= 1.0)
     {
       prevConsumingFearImage.enabled = true;
       prevConsumingFearImage.sprite = fadeInTransitions[index];
       index++;
       consumingFearImage.sprite = fadeInTransitions[index];
       consumingFearImage.canvasRenderer.SetAlpha(0.0f);
       consumingFearImage.CrossFadeAlpha(1.0f, 1.5f, true);

     }
 }
 else if(firstCaught)
 {
   // Handles the first frame of a game over; firstCaught stops it from running again until the
   // respawn resets it.
   firstCaught = false;
  if(fearReachedMax)
  {
    player.beingConsumedByFear = true;
    transitioning = true;
    consumingFearImage.enabled = true;
       consumingFearImage.canvasRenderer.SetAlpha(0.0f);
       consumingFearImage.CrossFadeAlpha(1.0f, 1.5f, true);
  } else {
    // A game over caused by an enemy, not fear, plays the dying trigger and sound and starts the
    // 2.5-second wait.
    caughtStart = startTime;

    player.GetComponentInParent<XboxController>().updateAnimationTriggers(hashCodes[11]);
    player.Animator.SetTrigger(hashCodes[11]);
    source.PlayOneShot(dying);
  }
  
 } else if(transitioning == false && (caughtStart + 2.5 <= startTime) && caughtUIShowing == false) {
  // After 2.5 seconds the caught UI appears; enemyCaught starts a further one-second wait.
  enemyCaught = startTime;
  if(player.caughtByCop) {
    enemyGameOver.enabled = true;
  }
  caughtUIShowing = true;
 }
  else if(transitioning == false && (enemyCaught != 0) && (enemyCaught + 1.0 <= startTime) && caughtUIShowing == true){
   // A bossKill reloads build index 1; otherwise the player respawns at the checkpoint.
   caughtUIShowing = false;
   enemyGameOver.enabled = false;
   enemyCaught = 0;
   if(player.bossKill) {
     player.bossKill = false;
     Application.LoadLevel(1);
   } else {
      player.transform.position = player.checkPointLocation;
      player.respawn();
      gameOverScreen.enabled = false;
      enemyGameOver.enabled = false;

      // The restored fear is capped at half the meter. With the start at 100 and a width of 200,
      // the midpoint is 200, so a saved x of 250 comes back as 200.
      float midPoint = fearMarkStartPosition.x + (endFearMeter.transform.position.x - startFearMeter.transform.position.x)/2;
      fearMark.transform.position = new Vector2 (Mathf.Min(lastFearPosition.x, midPoint), lastFearPosition.y);
      fearReachedMax = false;
      prevConsumingFearImage.enabled = false;
      consumingFearImage.enabled = false;
      index = 0;
    }
    // Clears the dying trigger, ends game over and fires trigger 8 so the next catch starts fresh.
    player.Animator.ResetTrigger(hashCodes[11]);
   player.gameOver = false;
   enemyGameOver.enabled = false;
   hide.enabled = false;
   gameOverText.enabled = false;
   firstCaught = true;
   player.Animator.SetTrigger(hashCodes[8]);
  }
 }
 #endregion
 #region Check Consumables
 /// <summary>
 /// Each item is removed from the inventory as it is used and pulls the marker back by a fixed
 /// number of steps: TeddyBearSpecial 750, Bunny 500 and TeddyBear 300. When fewer steps remain,
 /// the marker goes to the start; for example, 200 steps and a Bunny leave it at the start.
 /// </summary>
 private void checkConsumables () {
  if (player.inventory.containsItem("TeddyBearSpecial")) {
   player.inventory.removeItem("TeddyBearSpecial");
   collectedConsumable = true;
   player.beingConsumedByFear = false;
   if(fearMark.transform.position.x >= fearMarkStartPosition.x+incrementAmount*750) {
    fearMark.transform.position = new Vector2 (fearMark.transform.position.x - (incrementAmount*750), fearMark.transform.position.y);
   } else if(fearMark.transform.position.x < fearMarkStartPosition.x+incrementAmount*750) {
    fearMark.transform.position = new Vector2 (fearMarkStartPosition.x, fearMark.transform.position.y);
   }
  }
  if (player.inventory.containsItem("TeddyBear")) {
   player.inventory.removeItem("TeddyBear");
   collectedConsumable = true;
   player.beingConsumedByFear = false;
   if(fearMark.transform.position.x >= fearMarkStartPosition.x+incrementAmount*300) {
    fearMark.transform.position = new Vector2 (fearMark.transform.position.x - (incrementAmount*300), fearMark.transform.position.y);
   } else if(fearMark.transform.position.x < fearMarkStartPosition.x+incrementAmount*300) {
    fearMark.transform.position = new Vector2 (fearMarkStartPosition.x, fearMark.transform.position.y);
   }
  }
  if (player.inventory.containsItem("Bunny")) {
   player.inventory.removeItem("Bunny");
   collectedConsumable = true;
   player.beingConsumedByFear = false;
   if(fearMark.transform.position.x >= fearMarkStartPosition.x+incrementAmount*500) {
    fearMark.transform.position = new Vector2 (fearMark.transform.position.x - (incrementAmount*500), fearMark.transform.position.y);
   } else if(fearMark.transform.position.x < fearMarkStartPosition.x+incrementAmount*500) {
    fearMark.transform.position = new Vector2 (fearMarkStartPosition.x, fearMark.transform.position.y);
   }
  }
    // Eating a consumable during the fear fade cancels the game over and clears its images and
    // state.
    if(!player.beingConsumedByFear)
    {
      if(prevConsumingFearImage.enabled || consumingFearImage.enabled)
      {
        fearReachedMax = false;
        prevConsumingFearImage.enabled = false;
        consumingFearImage.enabled = false;
        index = 0;
        player.gameOver = false;

        firstCaught = true;
        transitioning = false;
        gameOverText.enabled = false;
      }
    }
 }
 #endregion
 #region Change Art
 /// <summary>
 /// The face art is scared at 75 percent of the full distance, neutral at 50 percent and happy
 /// below that.
 /// </summary>
 private void changeFearArt() {
  if(fearMark.transform.position.x >= fearMarkStartPosition.x+incrementAmount*(0.75*deltaFearLevel)) {
   // The sound plays only on entering a state, because the face is checked before it is switched
   // on.
   if(!fearScared.enabled) {
	source.PlayOneShot(fearMax);
   }
   fearHappy.enabled= fearNeutral.enabled = false;
   fearScared.enabled = true;
  } else if(fearMark.transform.position.x >= fearMarkStartPosition.x+incrementAmount*(0.5*deltaFearLevel)) {
   if(!fearNeutral.enabled) {
	source.PlayOneShot(fearMid);
   }
   fearHappy.enabled = false;
   fearNeutral.enabled = true;
   fearScared.enabled = false;
  }else {
   fearHappy.enabled = true;
   fearNeutral.enabled = false;
   fearScared.enabled = false;
  }
  
 }
 #endregion

 /// <summary>
 /// Each item icon is hidden once its GameObject name is no longer in the player's inventory.
 /// </summary>
 void OnGUI() {
  if(item && !player.inventory.containsItem(item.name)) {
   item.enabled = false;
  }

  if(item2 && !player.inventory.containsItem(item2.name)) {
   item2.enabled = false;
  }

  if(item3 && !player.inventory.containsItem(item3.name)) {
   item3.enabled = false;
  }

 }

 /// <summary>
 /// Waits the given scaled seconds and then ends; it takes effect only when started with
 /// StartCoroutine.
 /// </summary>
 IEnumerator timer(float time) {
  yield return new WaitForSeconds(time);
 }
}
