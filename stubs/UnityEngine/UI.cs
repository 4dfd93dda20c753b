// Stands in for the engine's UI and scene modules: only the members that are called.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
  public class Button : Behaviour
  {
    public readonly ButtonClickedEvent onClick = new();
    public bool interactable = true;

    public class ButtonClickedEvent
    {
      Action listeners;
      public void AddListener(Action call) => listeners += call;
      public void Invoke() => listeners?.Invoke();
    }
  }

  public class Image : Behaviour { public Sprite sprite; public Color color; }
  public class Text : Behaviour { public string text; }
}

namespace UnityEngine.SceneManagement
{
  public enum LoadSceneMode { Single }
  public record struct Scene(string name);

  // Loading destroys every object and builds the scene again with the builder that the host registers.
  public static class SceneManager
  {
    static readonly Dictionary<string, Action> builders = new();
    static string active;
    public static void Register(string name, Action build) => builders[name] = build;
    public static Scene GetActiveScene() => new(active);

    public static void LoadScene(string name, LoadSceneMode mode)
    {
      foreach (var g in Object.all.ToArray()) Object.Destroy(g);
      builders[active = name]();
    }
  }
}
