using UnityEngine;

namespace Valvono.MagnetGo
{

  /// <summary>
  /// Keeps the run's state, score and speed, spawns the gates and plays the music and sounds.
  /// </summary>
  public class GameControl : MonoBehaviour
  {

    public static GameControl instance{get;set;}

    public bool isPlay,isOver;
    public int score;
    public int bgmIsPlaying,sfxIsPlaying;

    [SerializeField]
    private GameObject obstacle,tutorial;
    [SerializeField]
    private AudioSource bgm,sfx;
    [SerializeField]
    private AudioClip gameMusic;

    private float speed,spawnTime;

    void Awake()
    {
      instance = this;

      // Music and sound stay on (1) until the player turns them off.
      bgmIsPlaying = PlayerPrefs.GetInt("Begeem",1);
      sfxIsPlaying = PlayerPrefs.GetInt("Esefex",1);
    }

    void Start()
    {
      // Gates move 0.05 units a frame at the start of a run.
      speed = 0.05f;
      PlayBGM(bgmIsPlaying);

      // RestartGame sets the flag before the reload, so a restart goes straight into a run.
      if(PlayerPrefs.GetInt("Restaw") == 1){
        PlayerPrefs.SetInt("Restaw",0);
        InterfaceControl.instance.PlayGame();
      }
    }

    void Update()
    {
      if(!isPlay || isOver || (TutorialControl.instance && TutorialControl.instance.gameIsFreezed))
        return;

      // One gate every 1.5 seconds; the timer starts at zero, so the first comes at once.
      spawnTime-=Time.deltaTime;
      if(spawnTime <= 0f){
        Instantiate(obstacle);
        spawnTime = 1.5f;
      }
    }

    public float GetGameSpeed(){
      return speed;
    }

    public void AddScore(){
      score++;
      // Each point makes the next gates 0.001 units a frame faster.
      speed+=0.001f;
    }

    public void PlayBGM(int isPlaying){

      bgmIsPlaying = isPlaying;

      if(isPlaying == 1){
        bgm.Play();
      }else{
        bgm.Stop();
      }
    }

    public void PlaySFX(int isPlaying){

      sfxIsPlaying = isPlaying;

      if(isPlaying == 1)
        sfx.Play();
    }

    public void ChangeBGM(){

      bgm.clip = gameMusic;

      if(bgmIsPlaying == 1)
        bgm.Play();
    }

    public void HasPlay(){
      isPlay = true;
    }

    public void InitializeTutorial(){
      Instantiate(tutorial);
      InterfaceControl.instance.PlayGame();
    }

    public void GameOver(){

      isOver = true;
      InterfaceControl.instance.GameOverTransition();

      if(score > PlayerPrefs.GetInt("Scow")){
        PlayerPrefs.SetInt("Scow",score);
        InterfaceControl.instance.NewHighScore();
      }
    }
  }
}
