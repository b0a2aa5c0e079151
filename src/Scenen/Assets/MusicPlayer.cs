/*
 * Keeps one background music player alive across scenes through static fields. The first instance
 * survives scene loads and plays the music. Each later instance connects its scene's toggle to
 * that first player and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class MusicPlayer : MonoBehaviour {

   static bool audioBegin = false;
   public AudioSource theAudio;
   static bool playMusic = true;
   static MusicPlayer thePlayer;

   static Toggle musicToggle;

   public void ToggleMusic(){
     // musicToggle is static and is reset in each Start, so this reads the current scene's toggle.
     playMusic = musicToggle.isOn;
     if (playMusic){
       theAudio.Play();
     }
     else {
       theAudio.Pause();
     }
   }

   void Start () {
     musicToggle = GameObject.Find("MusicToggle").GetComponent<Toggle>();
     if (!audioBegin){
       thePlayer = this;
       DontDestroyOnLoad(gameObject);
       audioBegin = true;
       if (playMusic){
         theAudio.Play();
       }
     }
     else {
       musicToggle.onValueChanged.AddListener(delegate {thePlayer.ToggleMusic();});
       Destroy(gameObject);
     }
     // Matches the toggle to the shared music state after a scene change.
     if (musicToggle.isOn != playMusic){
       musicToggle.isOn = playMusic;
     }
   }


    void Update () {
    }



}
