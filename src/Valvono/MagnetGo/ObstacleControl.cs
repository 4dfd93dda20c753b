/*
 * Moves one lightning gate down the screen each frame at the speed taken from GameControl when it
 * spawns, scoring once as it passes y -2.3 and destroying itself below y -6. On spawn it opens a
 * 2-unit gap at a random horizontal offset by stretching the left and right electric sprites and
 * shifting the towers and sources to the gap's edges. In the tutorial the gap position is fixed
 * and slightly wider, and step 9 freezes the game and moves the tutorial on. After game over,
 * gates stop scrolling and only settle back toward y 4.7.
 */
using UnityEngine;

namespace Valvono.MagnetGo
{

    public class ObstacleControl : MonoBehaviour
    {
      private float speed;
      private bool passed;

      private Transform leftTower,rightTower;
      private Transform leftSource,rightSource;
      private SpriteRenderer leftElectric,rightElectric;

      void Start(){
		
		InitializeChild();
		
		passed = false;
		speed = GameControl.instance.GetGameSpeed();
		
		SetPosition();
      }

      void Update(){
		
		if(GameControl.instance.isOver){

		  if(this.transform.position.y > 4.7f){
		    // After game over a gate above y 4.7 drifts down toward it at speed/44 per frame.
		    this.transform.Translate(Vector3.down * speed/44);
		  }

		  return;
		}

		// The pass check below still runs in the frame the gate is destroyed.
		if(this.transform.position.y < -6f){
			Destroy(this.gameObject);
		}

		// passed ensures the score or the tutorial step fires only once per gate.
		if(!passed){
			if(this.transform.position.y < -2.3f){
			  
			  if(!TutorialControl.instance)
			    GameControl.instance.AddScore();

			  passed = true;

			  if(TutorialControl.instance && TutorialControl.instance.step == 9){
			    TutorialControl.instance.gameIsFreezed = true;
			    TutorialControl.instance.ChangeText("You did it!\nYou passed\nthe lightning\nobstacle!");
			    TutorialControl.instance.ChangeDialoguePosition(Vector3.up * 0.39f);
			    TutorialControl.instance.ChangeBubbleSize(Vector2.right + Vector2.up * 0.7f);
			    TutorialControl.instance.ScaleBubbleInstant(Vector3.zero);
			    TutorialControl.instance.ScaleBubble(Vector3.one * 3f);
			    TutorialControl.instance.ForwardStep();
			  }
			}
		}

		// While the tutorial is frozen, the gate holds its position.
		if(TutorialControl.instance && TutorialControl.instance.gameIsFreezed)
		  return;

        // Moves a fixed amount per frame, not scaled by Time.deltaTime.
        this.transform.Translate(Vector3.down * speed);

      }

      private void InitializeChild(){
		leftTower = this.transform.Find("Left Tower");
		rightTower = this.transform.Find("Right Tower");
		leftSource = this.transform.Find("Left Source");
		rightSource = this.transform.Find("Right Source");
		leftElectric = this.transform.Find("Left Electric").GetComponent<SpriteRenderer>();
		rightElectric = this.transform.Find("Right Electric").GetComponent<SpriteRenderer>();
      }

      private void SetPosition(){

        // Example: left electric at x -2.5 and leftWidth 1 give a gap from -1.5 to 0.5; with the
        // right electric at 2.5, rightWidth is 2.
        float leftWidth = TutorialControl.instance == null ? Random.Range(0.5f,2.075f) : 2.075f;
        float gapStart = leftElectric.transform.position.x + leftWidth;
        float gapEnd = gapStart + 2f;
        float rightWidth = rightElectric.transform.position.x - gapEnd;

        //Left
        leftElectric.size+=Vector2.right*leftWidth;
        leftTower.position+=Vector3.right*gapStart;
        leftSource.position+=Vector3.right*gapStart;

        // In the tutorial the left side is pulled back 0.4, widening the gap to 2.4 units.
        if(TutorialControl.instance){
           leftElectric.size+=Vector2.left*0.4f;
           leftTower.position+=Vector3.left*0.4f;
           leftSource.position+=Vector3.left*0.4f;
        }

        //Right
        rightSource.position+=Vector3.right*gapEnd;
        rightTower.position+=Vector3.right*gapEnd;
        rightElectric.size+=Vector2.right*rightWidth;

      }

    }
}
