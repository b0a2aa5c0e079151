// Console host: the Unity player's and the scene files' part. It builds each scene with its wiring,
// runs frames, reads commands (click N, esc, wait S) and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// clickables is refilled by every Screen call in print order, and click N takes entry N-1 of the
/// screen printed last, so a number is only valid for that screen.
/// </summary>
public static class Host {
  /// <summary>
  /// 1/16 s is a binary fraction, so Time.time sums stay exact: sixteen frames make exactly 1 s,
  /// which the printed times in the tests rely on.
  /// </summary>
  const float frame = 1 / 16f;
  static List<GameObject> clickables = new();

  static GameObject Make(string name, bool active = true) { var g = new GameObject(name); g.SetActive(active); return g; }
  static void Button(string name, Action click) => Make(name).AddComponent<Button>().onClick.AddListener(click);
  static AudioClip Sound(string name) => Resources.Load<AudioClip>("Sounds/" + name);

  /// <summary>
  /// Called by SceneManager.Frame after the old scene's root objects not marked kept are destroyed;
  /// it builds the named scene's objects and sets the fields its scripts read.
  /// </summary>
  static void Build(string scene) {
    if (scene == "Splash") {
      var splash = Make("SplashScreen").AddComponent<SplashScreen>();
      splash.toFade = Make("Logo").AddComponent<Image>();
      Button("Tap", splash.loadGameNow);
    }
    if (scene == "Start Game") {
      var menu = Make("StartGame").AddComponent<StartGame>();
      menu.theAudio = menu.gameObject.AddComponent<AudioSource>();
      menu.theInfoPanel = Make("InfoPanel", false);
      // Copying i gives each lambda its own level; the for loop's variable is shared, so capturing
      // it would make every button load level 5.
      for (int i = 1; i <= 4; i++) { int level = i; Button("Level" + i, () => menu.LoadLevel(level)); }
      Button("Info", menu.toggleInfoPanel);
      var music = Make("MusicPlayer").AddComponent<MusicPlayer>();
      music.theAudio = music.gameObject.AddComponent<AudioSource>();
      (music.theAudio.clip, music.theAudio.loop) = (Sound("music"), true);
      Make("MusicToggle").AddComponent<Toggle>().onValueChanged.AddListener(music.ToggleMusic);
    }
    if (scene == "Play Game") {
      var game = Make("GameController").AddComponent<GameController>();
      game.theAudioSource = game.gameObject.AddComponent<AudioSource>();
      game.theGrid = (RectTransform)Make("Grid").transform;
      game.theGrid.gameObject.AddComponent<GridLayoutGroup>();
      game.kartenhintergrund = Resources.Load<Sprite>("Level1/Hintergrund");
      var card = Make("Card");
      game.prefabButton = card.AddComponent<Button>();
      card.AddComponent<Image>().sprite = game.kartenhintergrund;
      Make("Image", false).AddComponent<Image>().transform.SetParent(card.transform);
      // Detaches the card and drops it and its child from GameObject.all, so it is never printed
      // or destroyed by a scene load, yet Instantiate can still copy it.
      GameObject.Destroy(card); // a prefab, not in the scene
      (game.acRight, game.acWrong, game.acSuccess) = (Sound("right"), Sound("wrong"), Sound("success"));
      var exit = Make("ExitGame").AddComponent<ExitGame>();
      exit.theExitHelpPanel = Make("ExitHelpPanel", false);
      Button("Exit", exit.exitClick);
    }
    if (scene == "Game Over") {
      var over = Make("GameOver").AddComponent<GameOver>();
      over.resultText = Make("Result").AddComponent<Text>();
      over.durationText = Make("Duration").AddComponent<Text>();
      Button("Nochmal", over.Nochmal);
    }
  }

  /// <summary>
  /// Frame applies a pending load only at its end, so a zero-length frame shows Splash without
  /// advancing time; Time.time itself is not reset here.
  /// </summary>
  public static string Start() {
    Application.quitting = false;
    SceneManager.build = Build;
    SceneManager.LoadScene("Splash");
    SceneManager.Frame(0);
    return Screen();
  }

  public static string Do(string command) {
    var words = command.Split(' ');
    if (words[0] == "click") {
      var g = clickables[int.Parse(words[1]) - 1];
      g.GetComponent<Button>()?.Click();
      if (g.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = !toggle.isOn;
    }
    // The key counts as down for the first frame only, because the loop below clears it after each
    // frame.
    if (words[0] == "esc") Input.down = KeyCode.Escape;
    // Other commands run one frame; wait runs whole frames, rounding up: wait 0.1 runs 2 frames
    // (0.125 s) and wait 1.9 runs 31 (1.9375 s).
    float seconds = words[0] == "wait" ? float.Parse(words[1]) : frame;
    for (float t = 0; t < seconds && !Application.quitting; t += frame) { SceneManager.Frame(frame); Input.down = null; }
    return Screen();
  }

  static string Screen() {
    clickables.Clear();
    return $"== {SceneManager.scene}, {Time.time} s\n" + string.Concat(GameObject.all.Where(g => g.transform.parent == null).Select(g => Show(g, "")));
  }

  static string Show(GameObject g, string indent) {
    // An inactive object hides its whole subtree, which then gets no click numbers.
    if (!g.activeSelf) return "";
    var line = indent + g.name;
    if (g.GetComponent<Text>() is Text text) line += " \"" + text.text?.Replace("\n", "\\n") + "\"";
    // An image without a sprite prints an empty name, as in Logo [ 0.5].
    if (g.GetComponent<Image>() is Image image) line += $" [{image.sprite?.name} {image.color.a}]";
    if (g.GetComponent<AudioSource>() is { isPlaying: true } audio) line += " ♪ " + audio.clip.name;
    var toggle = g.GetComponent<Toggle>();
    if (toggle != null) line += toggle.isOn ? " on" : " off";
    if (g.GetComponent<Button>() != null || toggle != null) { clickables.Add(g); line += $" ({clickables.Count})"; }
    return line + "\n" + string.Concat(g.transform.children.Select(c => Show(c.gameObject, indent + "  ")));
  }

  static void Main() {
    Console.WriteLine(Start());
    string line;
    while (!Application.quitting && (line = Console.ReadLine()) != null) Console.WriteLine(Do(line));
    Console.WriteLine(Application.quitting ? "The game quit." : "End of input.");
  }
}
