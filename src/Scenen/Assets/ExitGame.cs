/*
 * A single exit click shows a help panel for two seconds, and a second click within half a second
 * loads the start scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitGame : MonoBehaviour {

   public GameObject theExitHelpPanel;

   float lastExitClick = -1.0f;

   IEnumerator hideExitHelpPanel(){
      yield return new WaitForSeconds(2.0f);
      theExitHelpPanel.SetActive(false);
   }

   public void exitClick(){
     if ((Time.time - lastExitClick) <= 0.5f){
       SceneManager.LoadScene("Start Game");
       // Resetting to -1 stops the next click from counting as the second click of a pair.
       lastExitClick = -1.0f;
     }
     else {
        lastExitClick = Time.time;
        theExitHelpPanel.SetActive(true);
        StartCoroutine(hideExitHelpPanel());
     }
   }

}
