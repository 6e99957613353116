/*
 * A glider that survives one hit. The first CollideBlock starts Damage, which holds State at
 * Invincible for two seconds; any later hit ends the game as in Player. It also checks block and
 * obstacle contact on every trigger stay, so a contact still going on once invincibility ends
 * counts as the second hit.
 */
using UnityEngine;
using System.Collections;

namespace Nyancopter{

/// <summary>
/// ロボットクラス。
/// 1回目の衝突はダメージのみで、2回目の衝突でアウト。
/// </summary>
public class PlayerRobot : Player {

  private bool damage = false;

  protected override void Start(){
    base.Start();
    damage = false;
  }

  private void OnTriggerStay2D(Collider2D other){

    // Invincible is not excluded here, so contacts reach CollideBlock, which ignores them.
    if(controller.State == GameState.GameOver || controller.State == GameState.Goal || controller.State == GameState.Pause){
      return;
    }

    if(other.CompareTag("Block") || other.CompareTag("Obstacle")){

      if(groundColliderLeft.IsGround() || groundColliderRight.IsGround()){
        return;
      }
      CollideBlock();
    }
  }

  public override void CollideBlock(){

    // 被ダメージ中のgameState
    if(controller.State == GameState.Invincible){
      return;
    }

    if(damage){

      SoundManager.Instance.PlaySE("se_game_failure");

      controller.State = GameState.GameOver;

      if(moveLeft){
        animator.Play("GameOverLeft");
      }else{
        animator.Play("GameOverRight");
      }

      rigitbody.velocity = Vector2.zero;
      rigitbody.gravityScale = 5f;

      Destroy(groundColliderLeft.gameObject);
      Destroy(groundColliderRight.gameObject);
    }else{

      StartCoroutine(Damage());
    }
  }

  private IEnumerator Damage(){
    animator.Play("Damage");
    // Player.Update does not stop on Invincible, so the robot keeps flying.
    controller.State = GameState.Invincible;

    // ここのwait秒数でダメージ時の無敵秒数調整。
    yield return new WaitForSeconds(2f);

    // A goal reached while invincible stays the goal.
    if(controller.State == GameState.Invincible){
      controller.State = GameState.Play;
      animator.Play("Dummy");
    }

    // 2回目に当たった時アウト
    damage = true;
  }

}
}
