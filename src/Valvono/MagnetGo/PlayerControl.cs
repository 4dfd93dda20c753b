using UnityEngine;

namespace Valvono.MagnetGo
{

  /// <summary>
  /// The magnet: follows the finger left and right and ends the run when it touches a gate.
  /// </summary>
  public class PlayerControl : MonoBehaviour
  {

    void Update()
    {
      if(!GameControl.instance.isPlay || GameControl.instance.isOver)
        return;

      if(TutorialControl.instance && TutorialControl.instance.gameIsFreezed)
        return;

      Vector3 position = this.transform.position;

      if(Input.GetMouseButton(0)){
        position.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
        this.transform.position = position;
      }

      foreach(ObstacleControl gate in FindObjectsOfType<ObstacleControl>()){

        // A gate reaches the magnet within 0.3 units above or below it.
        float distance = gate.transform.position.y - position.y;
        if(distance > 0.3f || distance < -0.3f)
          continue;

        // The magnet is 0.6 units wide; the towers stand at the two edges of the gap.
        if(position.x - 0.3f < gate.transform.Find("Left Tower").position.x || position.x + 0.3f > gate.transform.Find("Right Tower").position.x){
          GameControl.instance.GameOver();
          return;
        }
      }
    }
  }
}
