using UnityEngine;
using UnityEngine.SceneManagement;

namespace Valvono.MagnetGo
{

  /// <summary>
  /// Teaches the game in a speech bubble, one lesson a tap while the game is frozen.
  /// </summary>
  public class TutorialControl : MonoBehaviour
  {

    public static TutorialControl instance{get;set;}

    public int step;
    public bool gameIsFreezed;

    private SpriteRenderer bubble;
    private TextMesh dialogue;
    private Vector3 bubbleScale;

    private readonly string[] lessons = {
      "Hi!\nI'm a little\nmagnet.",
      "My dad waits\nfor me up\nthere.",
      "Touch and hold\nthe screen.",
      "I follow your\nfinger left\nand right.",
      "Lightning gates\ncome down\nat me.",
      "If I touch\nthe lightning,\nit's over!",
      "Lead me\nthrough\nthe gap.",
      "Each gate\npassed is\na point.",
      "Ready?\nHere it\ncomes!"
    };

    void Awake()
    {
      instance = this;
      bubble = this.transform.Find("Bubble").GetComponent<SpriteRenderer>();
      dialogue = bubble.transform.Find("Text").GetComponent<TextMesh>();
    }

    void Start()
    {
      gameIsFreezed = true;
      ChangeText(lessons[step]);
      ScaleBubbleInstant(Vector3.zero);
      ScaleBubble(Vector3.one*3f);
    }

    void Update()
    {
      // The bubble eases toward its target scale.
      bubble.transform.localScale = Vector3.Lerp(bubble.transform.localScale,bubbleScale,Time.deltaTime*10f);

      if(!gameIsFreezed || !Input.GetMouseButtonDown(0))
        return;

      // Step 10 is the end, after the gate is passed.
      if(step == 10){
        PlayerPrefs.SetInt("Tutowial",1);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name,LoadSceneMode.Single);
        return;
      }

      ForwardStep();

      // After the ninth lesson the game runs and the gate comes.
      if(step == 9){
        gameIsFreezed = false;
        ScaleBubble(Vector3.zero);
      }else{
        ChangeText(lessons[step]);
      }
    }

    public void ChangeText(string text){
      dialogue.text = text;
    }

    public void ChangeDialoguePosition(Vector3 position){
      bubble.transform.position = position;
    }

    public void ChangeBubbleSize(Vector2 size){
      bubble.size = size;
    }

    public void ScaleBubbleInstant(Vector3 scale){
      bubble.transform.localScale = bubbleScale = scale;
    }

    public void ScaleBubble(Vector3 scale){
      bubbleScale = scale;
    }

    public void ForwardStep(){
      step++;
    }
  }
}
