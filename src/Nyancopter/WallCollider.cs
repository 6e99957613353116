/*
 * Reports Wall contacts from this child object to the Player on its parent through CollideBlock,
 * both on entry and on each stay, and does nothing after a game over or goal.
 */
using UnityEngine;

namespace Nyancopter{
public class WallCollider : MonoBehaviour {

  private GameController controller;

  private void Start(){
    controller = GameController.FindGameController();
  }

  private void OnTriggerEnter2D(Collider2D other){

    // Returns until Start has stored a controller.
    if(controller == null){
      return;
    }

    if(controller.State == GameState.GameOver || controller.State == GameState.Goal){
      return;
    }

    if(other.CompareTag("Wall")){
      transform.parent.gameObject.GetComponent<Player>().CollideBlock();
    }
  }

  private void OnTriggerStay2D(Collider2D other){

    if(controller == null){
      return;
    }

    if(controller.State == GameState.GameOver ||controller.State == GameState.Goal){
      return;
    }

    // Repeats on every physics step in contact, so a wall still touched after PlayerRobot's
    // invincibility ends causes its second hit.
    if(other.CompareTag("Wall")){
      transform.parent.gameObject.GetComponent<Player>().CollideBlock();
    }
  }
}
}
