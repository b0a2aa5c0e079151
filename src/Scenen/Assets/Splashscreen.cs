/*
 * Fades in an image on the splash scene and loads the start scene after secondsToWait seconds, or
 * at once through loadGameNow. Escape quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour {

   public Image toFade;
   float alpha;

   public int secondsToWait = 3;
   float fadeSpeed = 1;

    void Awake ()
    {
        alpha = 0;
        fade();
        StartCoroutine(loadGame());
    }

    // Update is called once per frame
    void Update ()
    {
       fade();
       if (Input.GetKeyDown(KeyCode.Escape)){
         Application.Quit();
       }
    }

   public void fade(){
     // With fadeSpeed 1, alpha rises from 0 to full in about one second of frames, and Clamp01
     // keeps it within 0 to 1.
     alpha += fadeSpeed * Time.deltaTime;
     alpha = Mathf.Clamp01(alpha);

     Color temp = toFade.color;
     temp.a = alpha;
     toFade.color = temp;
   }

   public void loadGameNow(){
     SceneManager.LoadScene("Start Game");
   }

   IEnumerator loadGame(){
     yield return new WaitForSeconds(secondsToWait);
     SceneManager.LoadScene("Start Game");
   }


}
