/*
 * Shows the level, click count and seconds that the game scene stored in PlayerPrefs. Nochmal or
 * the Escape key returns to the start scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour {

   public Text resultText;
   public Text durationText;

   int level;
   int guesses;
   int duration;

   public void Nochmal(){
     SceneManager.LoadScene("Start Game");
   }

   void Start () {
      level = PlayerPrefs.GetInt("Level");
      guesses = PlayerPrefs.GetInt("Guesses");
      duration = PlayerPrefs.GetInt("Duration");
      // The German text praises the player and names the tries needed for the level.
      resultText.text = "Super!\nDu hast " + guesses + " Versuche\nfür Spielstufe " + level + " benötigt.";
      durationText.text = "Zeit: " + duration + " Sekunden.";
   }


    void Update ()
    {
      if (Input.GetKeyDown(KeyCode.Escape)){
       SceneManager.LoadScene("Start Game");
      }
    }

}
