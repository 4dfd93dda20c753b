// The scene "Game" as its file holds it, [SerializeField] fields filled by name; its screen; the actions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Valvono.MagnetGo;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the scene in code, reads the screen back as text lines, and turns action words into input
/// and frames. Load must run before Lines or Act, because only Load sets the data folder and
/// registers the builder.
/// </summary>
public static class Scene
{
  /// <summary>
  /// The Java activity object, made once for the whole process. Lines prints the calls made on it,
  /// so calls from earlier loads stay listed after a reload.
  /// </summary>
  static readonly AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

  public static void Load(string dataPath)
  {
    // The data path is set before the scene is built, so every PlayerPrefs read in the scripts'
    // Awake and Start uses the file in this folder.
    Directory.CreateDirectory(Application.persistentDataPath = dataPath);
    // The builder is registered before loading, because LoadScene looks builders up by name. A
    // later LoadScene from a script (a restart or the end of the tutorial) rebuilds through the
    // same Build.
    SceneManager.Register("Game", Build);
    SceneManager.LoadScene("Game", LoadSceneMode.Single);
    // One frame runs Awake, Start and a first Update, so the menu is ready before the first Lines
    // call.
    MonoBehaviour.RunFrame();
  }

  // A plain object is made with Make<Transform>.
  static T Make<T>(string name, Component parent) where T : Component, new()
  {
    var c = new GameObject(name).AddComponent<T>();
    c.transform.SetParent(parent?.transform);
    return c;
  }

  static void Fill(Component script, params object[] fields)
  {
    // Reads the arguments as name, value pairs and writes private instance fields of the script's
    // own type. A misspelt name makes GetField return null, so SetValue throws. An odd count
    // throws when it reads past the end of the array.
    for (int i = 0; i < fields.Length; i += 2) script.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
  }

  static void Build()
  {
    // The camera is made first, so Camera.main, which takes the first camera found, is this one.
    Make<Camera>("Main Camera", null);
    Make<GPGSControl>("GPGS", null);
    Make<PlayerControl>("Magnet", null).transform.position = new Vector3(0, -2);

    var obstacle = Make<ObstacleControl>("Obstacle", null);
    foreach (var n in new[] { "Left Tower", "Right Tower", "Left Source", "Right Source" }) Make<Transform>(n, obstacle);
    Make<SpriteRenderer>("Left Electric", obstacle).transform.position = new Vector3(-2.8f, 0);
    Make<SpriteRenderer>("Right Electric", obstacle).transform.position = new Vector3(2.8f, 0);
    obstacle.transform.position = new Vector3(0, 6);
    var tutorial = Make<TutorialControl>("Tutorial", null);
    // TutorialControl.Awake looks up this Bubble and Text pair by name.
    Make<TextMesh>("Text", Make<SpriteRenderer>("Bubble", tutorial));
    var game = Make<GameControl>("Game", null);
    Fill(game, "obstacle", obstacle.gameObject, "tutorial", tutorial.gameObject, "bgm", Make<AudioSource>("Music", game),
      "sfx", Make<AudioSource>("Sound", game), "gameMusic", new AudioClip());

    var ui = Make<InterfaceControl>("Interface", null);
    var canvas = Make<Animator>("Canvas", ui);
    Button Button(string name) => Make<Button>(name, canvas);
    // The Image on the button itself is the colour that Lines reports. The child called Image is a
    // separate component.
    Button Toggle(string name) { var b = Button(name); b.gameObject.AddComponent<Image>(); Make<Image>("Image", b); return b; }
    Sprite[] Sprites() => new[] { new Sprite { name = "0" }, new Sprite { name = "1" } };
    var play = Button("Play");
    play.gameObject.AddComponent<Animator>();
    var last = Make<Transform>("Last Score Panel", canvas);
    var notice = Make<Text>("Notice", last);
    var loading = Make<Transform>("Loading", canvas);
    var shot = Make<Transform>("Screenshot", canvas);
    var box = Make<Transform>("Player Box", shot);
    var wink = Make<Image>("Eye Wink", canvas);
    var dad = Make<Animator>("Dad", ui);
    Fill(ui, "playButton", play, "tutorialButton", Button("Tutorial"), "restartButton", Button("Restart"), "yesButton", Button("Yes"),
      "noButton", Button("No"), "shareButton", Button("Share"), "scoreInfo", Make<Text>("Score", Make<Animator>("Score Panel", canvas)),
      "lastScoreInfo", Make<Text>("Last Score", last), "loadingPanel", loading.gameObject, "bgmButton", Toggle("BGM"), "sfxButton", Toggle("SFX"),
      "bgmToogle", Sprites(), "sfxToogle", Sprites(), "screenshot", shot.gameObject, "screenshotScore", Make<Text>("Screenshot Score", shot),
      "playerBox", box.gameObject, "playerInfo", Make<RectTransform>("Player", box).gameObject.AddComponent<Text>(), "eyewink", wink, "dadTalk", Make<TextMesh>("Dad Talk", ui), "dadCinematic", dad);
    notice.text = "NEW HI-SCORE!";
    // Lines skips disabled Text, so the notice only shows up once a script enables it.
    notice.enabled = wink.enabled = dad.enabled = false;
    // Inactive objects are not found by FindObjectsOfType and their scripts do not run, so these
    // stay hidden until a script activates them or copies them.
    foreach (var c in new Component[] { obstacle, tutorial, loading, shot, box }) c.gameObject.SetActive(false);
  }

  // Texts, animator flags, setting colours, gates' gaps in screen pixels, achievements and the activity's calls.
  public static List<string> Lines()
  {
    var lines = new List<string>();
    void Add(Component c, string text) { if (!string.IsNullOrEmpty(text)) lines.Add(c.gameObject.name + ": " + text.Replace('\n', ' ')); }
    foreach (var t in Object.FindObjectsOfType<Text>()) if (t.enabled) Add(t, t.text);
    foreach (var t in Object.FindObjectsOfType<TextMesh>()) Add(t, t.text);
    // The flags that are set are joined with spaces, as in "Canvas: play_game game_over". An
    // animator with no flags set adds no line.
    foreach (var a in Object.FindObjectsOfType<Animator>()) Add(a, string.Join(" ", a.parameters));
    // Only buttons with an Image on their own object are reported, which here means the two
    // toggles. Any colour other than yellow reads as grey.
    foreach (var b in Object.FindObjectsOfType<Button>()) if (b.GetComponent<Image>() is Image i) Add(b, i.color == Color.yellow ? "yellow" : "grey");
    foreach (var g in Object.FindObjectsOfType<ObstacleControl>())
    {
      // The camera shows 10 units of height.
      var x = new[] { "Left Tower", "Right Tower" }.Select(n => Math.Round(g.transform.Find(n).position.x * Screen.height / 10 + Screen.width / 2)).ToArray();
      // A gate whose two towers share one x prints no line.
      if (x[0] != x[1]) lines.Add($"gate: gap from x {x[0]} to {x[1]}");
    }
    // Achievements are kept in a static list, so they build up over every load in the process.
    lines.AddRange(Social.reports.Select(r => "achievement: " + r));
    lines.AddRange(activity.calls.Select((c, i) => $"activity {i + 1}: {c}"));
    return lines;
  }

  public static void Act(string action)
  {
    // The split keeps everything after the first space as one argument, so button names with
    // spaces still match. Click, touch or wait with no argument throws.
    var word = action.Split(' ', 2);
    var mid = new Vector3(Screen.width / 2, Screen.height / 2);
    switch (word[0])
    {
      case "click":
        // Only active buttons are searched. An unknown, hidden or non-interactable name does
        // nothing.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == word[1]);
        if (button && button.interactable) button.onClick.Invoke();
        break;
      // The finger goes down at the given pixel x, halfway up the screen. A second touch while the
      // finger is held moves it without counting as a new press.
      case "touch": Input.SetFinger(true, new Vector3(float.Parse(word[1]), mid.y)); break;
      case "lift": Input.SetFinger(false, mid); break;
      case "back": Input.PressBack(); break;
      case "tap":
        // The finger stays down for exactly one frame, and the frame at the end of Act then runs
        // with it lifted.
        Input.SetFinger(true, mid);
        MonoBehaviour.RunFrame();
        Input.SetFinger(false, mid);
        break;
      case "wait":
        // This loop runs s*60 - 1 frames, and the frame at the end of Act makes s*60. For example,
        // wait 3 gives 179 + 1 = 180 frames, wait 0.2 gives 12, and wait 0 gives 1.
        for (int f = 1; f < float.Parse(word[1]) * 60; f++) MonoBehaviour.RunFrame();
        break;
    }
    // Each action, including an unknown word, ends with one frame, which also clears the back key
    // and the press.
    MonoBehaviour.RunFrame();
  }
}
