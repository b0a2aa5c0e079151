/*
 * Runs one round of a memory game. Start reads the level from PlayerPrefs, loads sprites and clips
 * from Resources, builds a shuffled grid of card pairs and creates one button per card. The first
 * click of a pair shows a card and plays its clip. The second click shows another card and starts
 * a coroutine that compares the two. The processAnswer flag blocks clicks while that coroutine
 * runs. When every pair is found, the level, click count and elapsed seconds go to PlayerPrefs for
 * the Game Over scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

   public Button prefabButton;

   public AudioSource theAudioSource;

   public RectTransform theGrid;
   public Sprite kartenhintergrund;

   public AudioClip acRight;
   public AudioClip acWrong;
   public AudioClip acSuccess;

   public float secondsToWait = 1;

   private Button[] bttn;
   private int[] theGridCards;
   private Sprite[] theSprites;
   private AudioClip[] theAudio;
   private string[] theNames;

   Sprite hintergrund;

   int bttnLength;

   int rows;
   int cols;

   int guesses;
   int toGuess;

   int level;

   bool firstClick = true;
   bool processAnswer;
   int firstClickObject = -1;

   /// <summary>
   /// Shows the card's picture and enlarges the button by 10%. Disabling the button stops the same
   /// card from being clicked again.
   /// </summary>
   void aufdecken(int i){
     Transform child = bttn[i].GetComponent<Transform>().Find("Image");
     child.GetComponent<Image>().sprite = theSprites[theGridCards[i]];
     child.gameObject.SetActive(true);
     bttn[i].enabled = false;
     bttn[i].transform.localScale = 1.1f * Vector2.one;
   }

   void zudecken(int i){
     bttn[i].enabled = true;
     Transform child = bttn[i].GetComponent<Transform>().Find("Image");
     child.gameObject.SetActive(false);
     bttn[i].transform.localScale = 1f * Vector2.one;
   }

   /// <summary>
   /// Only the button's background becomes transparent; the revealed picture stays, and the button
   /// stays disabled from aufdecken.
   /// </summary>
   void entfernen(int i){
     bttn[i].GetComponent<Image>().color = new Color32(255,255,255,0);
   }

   /// <summary>
   /// Comparison waits until the second card's clip has finished playing.
   /// </summary>
   IEnumerator ClickObjectFinish(int i){
     // A card value indexes both theSprites and theAudio, so a card's picture and its sound share
     // an index.
     theAudioSource.clip = theAudio[theGridCards[i]];
     theAudioSource.Play();
     yield return new WaitForSeconds(theAudioSource.clip.length);
     if (theGridCards[i] == theGridCards[firstClickObject]){
        entfernen(i);
        entfernen(firstClickObject);
        theAudioSource.clip = acRight;
        theAudioSource.Play();
        yield return new WaitForSeconds(theAudioSource.clip.length);
        toGuess--;
        // toGuess starts at half the card count, so zero means every pair is found; the Game Over
        // scene loads after the success clip.
        if (toGuess == 0){
          PlayerPrefs.SetInt("Level", level);
          PlayerPrefs.SetInt("Guesses", guesses);
          PlayerPrefs.SetInt("Duration", (int)Time.timeSinceLevelLoad);
          theAudioSource.clip = acSuccess;
          theAudioSource.Play();
          yield return new WaitForSeconds(theAudioSource.clip.length);
          SceneManager.LoadScene("Game Over");
        }
     }
     else {
        zudecken(i);
        zudecken(firstClickObject);
        theAudioSource.clip = acWrong;
        theAudioSource.Play();
     }
     // These flags reset only after all waits, so clicks stay blocked until the pair is settled.
     firstClick = true;
     processAnswer = false;
   }

   void ClickObject(int i) {
     if (processAnswer){
       return;
     }
     processAnswer = true;
     // Every card click counts, so clearing the 3 pairs of level 1 without a miss gives 6.
     guesses ++;
     if (firstClick){
       aufdecken(i);
       theAudioSource.clip = theAudio[theGridCards[i]];
       theAudioSource.Play();
       firstClickObject = i;
       firstClick = false;
       // The first card needs no waiting, so clicks are accepted again at once.
       processAnswer = false;
     }
     else {
       aufdecken(i);
       StartCoroutine(ClickObjectFinish(i));
     }
   }

   void initGrid(){
     var grid = theGrid.GetComponent<GridLayoutGroup>();
     var cellSize = grid.cellSize;
     // Levels 1 to 4 give 6, 8, 10 and 12 cards, and the two small grids get larger cells.
     switch (level){
        case 1:
            cols = 3;
            rows = 2;
            cellSize = 1.5f * cellSize;
            break;
        case 2:
            cols = 4;
            rows = 2;
            cellSize = 1.2f * cellSize;
            break;
        case 3:
            cols = 5;
            rows = 2;
            break;
        case 4:
            cols = 4;
            rows = 3;
            break;
     }
     grid.cellSize = cellSize;
     grid.constraintCount = cols;

     bttnLength = rows*cols;
     bttn = new Button[bttnLength];
     theGridCards = new int[bttnLength];
     guesses = 0;
     toGuess = bttnLength / 2;

     // Marks sprite indices already used so each picture appears in exactly one pair. The loop
     // needs at least half as many sprites as cards.
     bool[] used = new bool[theSprites.Length];
     for (int i = 0; i < used.Length; i++){
       used[i] = false;
     }

     for (int i = 0; i < bttnLength / 2; i++){
       int t = Random.Range(0, used.Length);
       while (used[t]){
         t = Random.Range(0, used.Length);
       }
       used[t] = true;
       // Each pair fills two adjacent slots: picks 4 and 1 give [4,4,1,1] before the shuffle.
       theGridCards[2*i] = t;
       theGridCards[2*i+1] = t;
     }
     // Fisher–Yates shuffle: slot i swaps with a random slot from i up to the last, because the
     // integer Random.Range excludes its upper bound.
     for (int i = 0; i < bttnLength; i++){
       int t = Random.Range(i, bttnLength);
       int a = theGridCards[t];
       theGridCards[t] = theGridCards[i];
       theGridCards[i] = a;
     }
   }

    void Start ()
    {
        level = PlayerPrefs.GetInt("Level");
        theSprites = Resources.LoadAll<Sprite>("Level1/Bilder");
        hintergrund = Resources.Load<Sprite>("Level1/Hintergrund");
        theAudio = Resources.LoadAll<AudioClip>("Level1/Audio");
        theNames = new string[]{"Diplodocus", "Allosaurus", "Parasaurolophus", "Ankylosaurus", "Brachiosaurus", "Tyrannosaurus", "Dilophosaurus", "Apatosaurus", "Gallimimus", "Stegosarus", "Triceratops", "Velociraptor", "Kronosaurus", "Plesiosaurus"};
        initGrid();
        for (int i = 0; i < bttnLength; i++){
          var button = Instantiate(prefabButton);
          button.transform.SetParent(theGrid, false);
          button.transform.localScale = Vector2.one;
          button.transform.localPosition = new Vector2(0,0);
          // The loop variable i is shared by all iterations, so each listener captures its own
          // copy of the index.
          int objectNumber = i;
          button.onClick.AddListener(() => ClickObject(objectNumber));
          bttn[i] = button;
        }

    }

    // Update is called once per frame
    void Update ()
    {
       // Escape leaves the round and goes back to the start scene.
       if (Input.GetKeyDown(KeyCode.Escape)){
         SceneManager.LoadScene("Start Game");
       }

    }

}
