using UnityEngine;

namespace Valvono.MagnetGo
{

  /// <summary>
  /// Signs the player in to Google Play Games and unlocks achievements.
  /// </summary>
  public class GPGSControl : MonoBehaviour
  {

    public static GPGSControl instance{get;set;}

    void Awake()
    {
      instance = this;
    }

    void Start()
    {
      // The signed-in name is saved for the player box of the shared picture.
      Social.localUser.Authenticate((bool success) => {
        if(success){
          PlayerPrefs.SetString("Neim",Social.localUser.userName);
          InterfaceControl.instance.PlayerScreenshot();
        }
      });
    }

    public void UnlockAchievement(string id){

      if(Social.localUser.authenticated)
        Social.ReportProgress(id,100.0,(bool success) => {});
    }
  }
}
