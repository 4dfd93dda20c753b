// One test a job, played through the host's scene and actions in a fresh data folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvono.MagnetGo;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test begins with Scene.Load, which destroys the previous test's objects. Achievements and
/// activity calls still build up, because they live in static lists.
/// </summary>
public class Jobs
{
  static string Play(params string[] actions)
  {
    // A new folder each time means saved scores and settings never carry over between tests.
    var data = Directory.CreateTempSubdirectory().FullName;
    Scene.Load(data);
    // The static finger state can still be down from an earlier test, so "lift" releases it first.
    Do(["lift", .. actions]);
    return data;
  }

  static void Do(params string[] actions) => Array.ForEach(actions, Scene.Act);
  static void Shows(string line) => Assert.Contains(line, Scene.Lines());
  static ObstacleControl[] Gates => Object.FindObjectsOfType<ObstacleControl>();
  static Transform Canvas(string name) => InterfaceControl.instance.transform.Find("Canvas").Find(name);
  static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.gameObject.name == name);

  // Holds the finger over the middle of the next gate's gap.
  static void Steer(int frames)
  {
    for (; frames > 0; frames--)
    {
      // The target is the lowest gate that has not gone more than 0.3 units below the magnet at y
      // -2, which is the next gate it has to pass.
      var next = Gates.Where(g => g.transform.position.y > -2.3f).MinBy(g => g.transform.position.y);
      // The left tower plus 1 is the middle of the 2-unit gap, and ×192 + 540 turns it into
      // pixels. With no gate the finger stays at world x 0, which is pixel 540.
      Do($"touch {(next ? next.transform.Find("Left Tower").position.x + 1 : 0) * 192 + 540}");
    }
  }

  [Fact]
  public void MenuShowsTheBestAndWinks()
  {
    Application.persistentDataPath = Play();
    // The best score is saved and the scene reloaded, so the menu reads it on start.
    PlayerPrefs.SetInt("Scow", 7);
    Scene.Load(Application.persistentDataPath);
    Shows("Score: HI-SCORE: 7");
    var wink = Find<Image>("Eye Wink");
    // Waits up to 240 frames (4 s), one frame at a time, for the wink to appear. "wait 0.2" then
    // runs 12 frames.
    for (int f = 0; f < 240 && !wink.enabled; f++) Do("wait 0");
    Assert.True(wink.enabled);
    Do("wait 0.2");
    Assert.False(wink.enabled);
  }

  [Fact]
  public void SettingsFlipAndAreKept()
  {
    // Both settings are turned off and the scene reloaded, which shows they were kept in the prefs
    // file.
    Scene.Load(Play("click BGM", "click SFX"));
    Shows("SFX: grey");
    Do("click BGM");
    Shows("BGM: yellow");
    Assert.True(Find<AudioSource>("Music").isPlaying);
    Assert.Equal("1", Find<Image>("Image").sprite.name);
  }

  [Fact]
  public void BackKeyOpensAndClosesTheQuitDialog()
  {
    bool quit = false;
    Application.quitting += () => quit = true;
    Play("back", "click Play", "back", "back", "click No");
    var loading = Canvas("Loading").gameObject;
    // While the loading panel is up, back must leave the canvas animator with no flags set.
    loading.SetActive(true);
    Do("back");
    Assert.DoesNotContain(Scene.Lines(), l => l.StartsWith("Canvas"));
    loading.SetActive(false);
    Do("back", "click Yes");
    Assert.True(quit);
  }

  [Fact]
  public void SteeringThroughGatesScores()
  {
    Play("click Play", "wait 0");
    var first = Gates.Single();
    var gap = Scene.Lines().Single(l => l.StartsWith("gate")).Split(' ');
    // Splitting "gate: gap from x A to B" puts A at index 4 and B at index 6. 384 pixels is 2
    // units.
    Assert.Equal(384, int.Parse(gap[6]) - int.Parse(gap[4]));
    Steer(600);
    Shows("Score: SCORE: 5");
    // After 600 frames (10 s) the first gate has been destroyed, so it tests as false.
    Assert.False(first);
  }

  [Fact]
  public void AGateKeepsItsSpawnSpeed()
  {
    Play("click Play");
    Steer(200);
    var y = Gates.Select(g => g.transform.position.y).ToArray();
    Steer(1);
    // The first gate moves 0.05 units a frame, and the third, spawned after one point, moves
    // 0.051, to 3 decimal places.
    Assert.Equal(0.05f, y[0] - Gates[0].transform.position.y, 3);
    Assert.Equal(0.051f, y[2] - Gates[2].transform.position.y, 3);
  }

  [Fact]
  public void HittingAGateEndsTheRunAndKeepsTheBest()
  {
    var data = Play("click Play");
    Steer(300);
    // Pixel 0 is world x -2.8125, against the left edge, so the magnet hits the next gate.
    Do("touch 0", "wait 3");
    Shows("Canvas: play_game game_over");
    Shows("Last Score: 2");
    Shows("Notice: NEW HI-SCORE!");
    Scene.Load(data);
    Shows("Score: HI-SCORE: 2");
  }

  [Fact]
  public void AfterTheRunTheDadTalks()
  {
    Play("click Play", "touch 0", "wait 17");
    Shows("Dad Talk: Hmmm... I hope my son will come back soon.");
    Shows("achievement: ACHIEVEMENT_ID_RESPECT_YOUR_DAD 100");
  }

  [Fact]
  public void RestartStartsANewRun()
  {
    Play("click Play", "touch 0", "wait 3", "click Restart", "wait 0");
    Shows("Canvas: play_game");
    Assert.Single(Gates);
  }

  [Fact]
  public void ShareSendsThePicture()
  {
    var png = Play("click Play", "touch 0", "wait 3", "click Share") + "/SharedScore.png";
    var written = File.GetLastWriteTimeUtc(png);
    // Reads the first four bytes as a little-endian int and compares them with the start of the
    // PNG signature.
    Assert.Equal(0x474e5089, BitConverter.ToInt32(File.ReadAllBytes(png)));
    Assert.Contains($"File({png}))).putExtra(android.intent.extra.TEXT, ", Scene.Lines().Last());
    Shows("achievement: ACHIEVEMENT_ID_SHOW_OFF 100");
    Do("click Share");
    // An unchanged write time shows that a second share does not write the file again.
    Assert.Equal(written, File.GetLastWriteTimeUtc(png));
  }

  [Fact]
  public void SignInNamesThePlayerOnThePicture()
  {
    Play();
    // The stub signs in at once as the machine's user, so the shared picture shows that name.
    Assert.Equal(Environment.UserName, Canvas("Screenshot").Find("Player Box").Find("Player").GetComponent<Text>().text);
  }

  [Fact]
  public void TutorialTeachesThenBringsBackTheMenu()
  {
    // The first lesson shows when the tutorial starts, and one tap moves to the second.
    Play("click Tutorial", "wait 2", "tap");
    Shows("Text: My dad waits for me up there.");
    Assert.Empty(Gates);
    // Taps on lessons 2 to 9 unfreeze the game after the ninth, and one gate arrives.
    for (int lesson = 2; lesson <= 9; lesson++) Do("tap");
    Assert.Single(Gates);
    Do("wait 3");
    Shows("Text: You did it! You passed the lightning obstacle!");
    Shows("Score: SCORE: 0");
    // One more tap at step 10 reloads the scene, which brings back the menu showing the best
    // score.
    Do("tap");
    Shows("Score: HI-SCORE: 0");
  }
}
