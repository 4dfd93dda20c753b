// One test a job, played through the host's scene and actions in a fresh data folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvono.MagnetGo;
using Xunit;
using Object = UnityEngine.Object;

public class Jobs
{
  static string Play(params string[] actions)
  {
    var data = Directory.CreateTempSubdirectory().FullName;
    Scene.Load(data);
    Do(actions.Prepend("lift").ToArray());
    return data;
  }

  static void Do(params string[] actions) => Array.ForEach(actions, Scene.Act);
  static void Shows(string line) => Assert.Contains(line, Scene.Lines());
  static ObstacleControl[] Gates => Object.FindObjectsOfType<ObstacleControl>();
  static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.gameObject.name == name);

  // Holds the finger over the middle of the next gate's gap.
  static void Steer(int frames)
  {
    for (; frames > 0; frames--)
    {
      var next = Gates.Where(g => g.transform.position.y > -2.3f).MinBy(g => g.transform.position.y);
      Do($"touch {(next ? next.transform.Find("Left Tower").position.x + 1 : 0) * 192 + 540}");
    }
  }

  [Fact]
  public void MenuShowsTheBestAndWinks()
  {
    Application.persistentDataPath = Play();
    PlayerPrefs.SetInt("Scow", 7);
    Scene.Load(Application.persistentDataPath);
    Shows("Score: HI-SCORE: 7");
    var wink = Find<Image>("Eye Wink");
    for (int f = 0; f < 240 && !wink.enabled; f++) Do("wait 0");
    Assert.True(wink.enabled);
    Do("wait 0.2");
    Assert.False(wink.enabled);
  }
}
