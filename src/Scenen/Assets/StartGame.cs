using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start menu: choosing a level plays that level's announcement clip, then saves the level to
/// PlayerPrefs for the game scene and loads it.
/// </summary>
public class StartGame : MonoBehaviour {

   public AudioSource theAudio;

   public GameObject theInfoPanel;

   AudioClip[] theLevelAudio;

   public void toggleInfoPanel(){
     theInfoPanel.SetActive(!theInfoPanel.activeInHierarchy);
   }

  IEnumerator LoadLevelMain(int level){
    // Level n plays clip n-1, so level numbers start at 1 and the clips must be in level order.
    theAudio.clip = theLevelAudio[level - 1];
    theAudio.Play();
    yield return new WaitForSeconds(theAudio.clip.length);
    // The level is saved only after the clip ends, just before the game scene reads it.
    PlayerPrefs.SetInt("Level", level);
    SceneManager.LoadScene("Play Game");
  }

  public void LoadLevel(int level){
    StartCoroutine(LoadLevelMain(level));
  }

  void Start () {
     theLevelAudio = Resources.LoadAll<AudioClip>("Level/Audio");
  }

   void Update() {
       // Escape quits the application from the menu.
       if (Input.GetKeyDown(KeyCode.Escape)){
         Application.Quit();
       }

  }

}
