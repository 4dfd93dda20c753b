/*
 * Drives the game's menu and HUD canvas: it wires button listeners in Start, shows the live score
 * or the saved high score in Update, and plays the post-game camera rise and typed dialogue once
 * the round is over. Sound toggles go through GameControl and are mirrored into button colours,
 * sprites and PlayerPrefs by CheckSetting. Sharing captures part of the screen once, caches it as
 * a PNG, and on device hands it to an Android send chooser. A static instance is set in Awake so
 * other scripts can trigger the game-over, high-score and player-name display methods.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MagnetGo;

namespace Valvono.MagnetGo
{

  public class InterfaceControl : MonoBehaviour
  {

    /// <summary>
    /// Reassigned in every Awake, so if two of these exist the one that woke last is the one
    /// reached through it.
    /// </summary>
    public static InterfaceControl instance{get;set;}

    void Awake()
    {
      instance = this;
      // Find returns null when no child has this exact name, so a renamed child makes GetComponent
      // throw here.
      gameAnimator = this.transform.Find("Canvas").GetComponent<Animator>();
      
      bgmInfo = bgmButton.transform.Find("Image").GetComponent<Image>();
      sfxInfo = sfxButton.transform.Find("Image").GetComponent<Image>();

      // Looked up from the score text's parent chain; PlayGame enables it only when the "Tutowial"
      // key exists and TutorialControl.instance is non-null.
      scoreAnimator = scoreInfo.GetComponentInParent<Animator>();
    }

    [Header("UI Component")]
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button tutorialButton,restartButton;
    [SerializeField]
    private Button yesButton,noButton,shareButton;
    [SerializeField]
    private Text scoreInfo,lastScoreInfo;
    [SerializeField]
    private GameObject loadingPanel;

    [Header("Setting Component")]
    [SerializeField]
    private Button bgmButton;
    [SerializeField]
    private Button sfxButton;
    [SerializeField]
    private Sprite[] bgmToogle;
    [SerializeField]
    private Sprite[] sfxToogle;

    [Header("Screenshot Component")]
    [SerializeField]
    private GameObject screenshot;
    [SerializeField]
    private Text screenshotScore;
    [SerializeField]
    private GameObject playerBox;
    [SerializeField]
    private Text playerInfo;

    [Header("Additional Component")]
    [SerializeField]
    private Image eyewink;
    [SerializeField]
    private TextMesh dadTalk;
    [SerializeField]
    private Animator dadCinematic;

    private Animator gameAnimator,scoreAnimator;
    private Image bgmInfo,sfxInfo;

    /// <summary>
    /// winkTime counts up each menu frame; _winkTime is the moment the current blink ends, redrawn
    /// between 2 and 4 seconds.
    /// </summary>
    private float winkTime,_winkTime;

    /// <summary>
    /// dadMissSon makes the end-of-game typing start only once; isCapturingScreen stops a second
    /// share coroutine while a capture is running.
    /// </summary>
    private bool dadMissSon,isCapturingScreen;
    /// <summary>
    /// Null until the first capture, after which later shares reuse the saved PNG instead of
    /// capturing again.
    /// </summary>
    private string shareFile;
    
    void Start()
    {

      // Listener
      playButton.onClick.AddListener(PlayGame);
      tutorialButton.onClick.AddListener(PlayTutorial);
      restartButton.onClick.AddListener(RestartGame);
      yesButton.onClick.AddListener(AgreeQuit);
      noButton.onClick.AddListener(CancelQuit);
      shareButton.onClick.AddListener(ShareScore);

      bgmButton.onClick.AddListener(ToogleBGM);
      sfxButton.onClick.AddListener(ToogleSFX);

      shareFile = null;

      // GetInt returns 0 when "Scow" has never been stored.
      scoreInfo.text = "HI-SCORE: "+PlayerPrefs.GetInt("Scow");
      _winkTime = winkTime = 0f;
      dadMissSon = isCapturingScreen = false;

      // Besides updating the buttons, these calls write the current settings back under "Begeem"
      // and "Esefex".
      CheckSetting("BGM");
      CheckSetting("SFX");
    }

    void Update()
    {
      // Three modes: during play it only refreshes the score text, after game over it runs the
      // ending sequence, and before play it handles the menu.
      if(GameControl.instance.isPlay){
        if(!GameControl.instance.isOver){
          scoreInfo.text="SCORE: "+GameControl.instance.score;
          return;
        }

        if(!dadCinematic.enabled){
          dadCinematic.enabled = true;
        }

        // Rises 2 units per second, frame-rate independent, until y reaches 9.95; the first frame
        // past that starts the dialogue and sets the flag so it is not restarted.
        if(this.transform.position.y < 9.95f){
          this.transform.Translate(Vector3.up*Time.deltaTime*2f);
        }else if(!dadMissSon){
          StartCoroutine(StartTyping("Hmmm... I hope\nmy son will come\nback soon."));
          dadMissSon = true;
        }

        return;
      }

      WinkingEye();
      
      // Escape opens or closes the quit dialog by flipping the animator bool, except while the
      // loading panel is active.
      if (Input.GetKeyDown(KeyCode.Escape)){
		if(!loadingPanel.activeInHierarchy){
		  GameControl.instance.PlaySFX(GameControl.instance.sfxIsPlaying);
          gameAnimator.SetBool("quit_game",!gameAnimator.GetBool("quit_game"));
		}
      }
    }

    public void PlayGame(){

      // Ignored while the quit dialog is open.
      if(gameAnimator.GetBool("quit_game"))
        return;
      
      // Both menu buttons are disabled so the start cannot be triggered twice.
      playButton.interactable = tutorialButton.interactable = false;
      playButton.GetComponent<Animator>().enabled = false;

      gameAnimator.SetTrigger("play_game");

      if(PlayerPrefs.HasKey("Tutowial") && TutorialControl.instance){
        scoreAnimator.enabled = true;
      }

      GameControl.instance.ChangeBGM();
      GameControl.instance.HasPlay();
    }

    private void PlayTutorial(){

      if(gameAnimator.GetBool("quit_game"))
        return;

      GameControl.instance.InitializeTutorial();
    }

    private void AgreeQuit(){

      if(!gameAnimator.GetBool("quit_game"))
        return;
      
      Application.Quit();
    }

    private void CancelQuit(){

      if(!gameAnimator.GetBool("quit_game"))
        return;
      
      GameControl.instance.PlaySFX(GameControl.instance.sfxIsPlaying);
      gameAnimator.SetBool("quit_game",false);
    }

    private void ToogleBGM(){

      // Flips the 0/1 setting; GameControl applies it and CheckSetting then reflects the new
      // value.
      if(GameControl.instance.bgmIsPlaying == 1){
        GameControl.instance.PlayBGM(0);
      }else{
        GameControl.instance.PlayBGM(1);
      }

      CheckSetting("BGM");
    }

    private void ToogleSFX(){

      if(GameControl.instance.sfxIsPlaying == 1){
        GameControl.instance.PlaySFX(0);
      }else{
        GameControl.instance.PlaySFX(1);
      }

      CheckSetting("SFX");
    }

    private void CheckSetting(string keyValue){

      if(keyValue == "BGM"){
        // The setting is used directly as an index, so it must be 0 or 1 and each toggle array
        // needs at least two sprites.
        bgmButton.GetComponent<Image>().color = GameControl.instance.bgmIsPlaying == 1 ? Color.yellow : Color.grey;
        PlayerPrefs.SetInt("Begeem",GameControl.instance.bgmIsPlaying);
        bgmInfo.sprite = bgmToogle[GameControl.instance.bgmIsPlaying];
      }else{
        sfxButton.GetComponent<Image>().color = GameControl.instance.sfxIsPlaying == 1 ? Color.yellow : Color.grey;
        PlayerPrefs.SetInt("Esefex",GameControl.instance.sfxIsPlaying);
        sfxInfo.sprite = sfxToogle[GameControl.instance.sfxIsPlaying];
      }

    }

    private void RestartGame(){

      // Sets the "Restaw" flag to 1 before reloading the active scene from scratch.
      PlayerPrefs.SetInt("Restaw",1);
      SceneManager.LoadScene(SceneManager.GetActiveScene().name,LoadSceneMode.Single);

    }

    private void ShareScore(){

      // Presses during a capture are dropped.
      if(!isCapturingScreen)
        StartCoroutine(UploadScreenshot());

    }

    private IEnumerator UploadScreenshot(){

      if(shareFile == null){

        //Save Score
        screenshot.SetActive(true);
        screenshotScore.text = lastScoreInfo.text;

        isCapturingScreen = true;

        //Capture Screenshot
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        // Keeps the bottom 70% of the screen, since the rect starts at the origin; a 1080x1920
        // screen gives a 1080x1344 image.
        Texture2D screenTexture = new Texture2D(width,(int)(height*0.7f),TextureFormat.RGB24,false);
        screenTexture.ReadPixels(new Rect(0,0,width,(int)(height*0.7f)),0,0);
        screenTexture.Apply();

        // The screenshot overlay is only shown for the captured frame.
        screenshot.SetActive(false);

        byte[] pngFile = screenTexture.EncodeToPNG();
        // Encoded bytes are kept, so the texture is freed right away.
        Destroy(screenTexture);

        shareFile = Path.Combine (Application.persistentDataPath, "SharedScore.png");
        
        File.WriteAllBytes(shareFile,pngFile);

      }

    // In the editor the image is saved but no share intent is sent; the achievement is still
    // unlocked.
    if(!Application.isEditor){

      // Android Sharing
      AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
      AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
      intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));

      AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

      // Getting Package Name is must be required
      AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
      string pack = context.Call<string>("getPackageName");

      // getUriForFile needs the package name plus ".fileprovider" to build a content URI the
      // receiving app can open.
      string authority = pack + ".fileprovider";

      // Find path file for your game
      AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File",shareFile);

      AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
      AndroidJavaObject uri = fileProvider.CallStatic<AndroidJavaObject>("getUriForFile",context,authority,fileObject);

      intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_STREAM"),uri);
      intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),"https://play.google.com/store/apps/details?id=com.valvono.magnetGo Can you beat my score?");
      intentObject.Call<AndroidJavaObject>("setType","image/png");
      AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser",intentObject,"Share your new score!");

      currentActivity.Call("startActivity",jChooser);
      }

      GPGSControl.instance.UnlockAchievement(GPGSIds.achievement_show_off);

      isCapturingScreen = false;

    }

    public void PlayerScreenshot(){

      playerBox.SetActive(true);

      playerInfo.GetComponent<RectTransform>().sizeDelta = new Vector2(120f,20f);
      playerInfo.text = PlayerPrefs.GetString("Neim");

    }

    public void GameOverTransition(){

      // Drops the first 7 characters, the "SCORE: " prefix Update writes, so "SCORE: 42" becomes
      // "42".
      lastScoreInfo.text = scoreInfo.text.Remove(0,7);
      gameAnimator.SetTrigger("game_over");

    }

    public void NewHighScore(){

      lastScoreInfo.transform.parent.Find("Notice").GetComponent<Text>().enabled = true;

    }

    private IEnumerator StartTyping(string currentText){

      // Waits 4 seconds before the text starts to appear.
      yield return new WaitForSeconds(4f);

      dadTalk.text = string.Empty;
      int letterIndex = 0;

      // Types all but the last character, one per 0.1 s, then writes the whole string; for "abc",
      // "a" and "ab" appear before "abc".
      while(letterIndex < currentText.Length-1){
        dadTalk.text+=currentText[letterIndex];
        letterIndex++;
        yield return new WaitForSeconds(0.1f);
      }

      dadTalk.text = currentText;

      GPGSControl.instance.UnlockAchievement(GPGSIds.achievement_respect_your_dad);
    }

    private void WinkingEye(){
      winkTime+=Time.deltaTime;

      // The wink image shows during the last 0.125 s before _winkTime; with _winkTime at 3 it is
      // visible from 2.875 to 3, then a new interval starts.
      if(winkTime > _winkTime - 0.125f){
        eyewink.enabled = true;

        if(winkTime > _winkTime){
          eyewink.enabled = false;
          _winkTime = Random.Range(2f,4f);
          winkTime = 0f;
        }

      }
    }
  }
}
