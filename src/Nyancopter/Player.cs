/*
 * A touch-controlled glider. Update passes each touch to HandleTouch: the first finger held sets
 * direction by screen half and keeps the glider rising, and another finger on the opposite half
 * sets boost. MoveCharacter then sets a diagonal velocity, up while touching and down otherwise,
 * with speed growing from the last touch start or release. Landing on StartGoal ground with no
 * touch stops the glider, and once all mice are caught it reaches the goal. Child colliders report
 * contacts through TriggerChild. Subclasses change the three speed properties or override
 * CollideBlock.
 */
using UnityEngine;
using System.Collections;
using Belravio;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Nyancopter{

public class Player : MonoBehaviour {

  protected GameController controller;
  protected Rigidbody2D rigitbody;
  protected Animator animator;
  protected GroundCollider groundColliderLeft;
  protected GroundCollider groundColliderRight;

  // 表示している画面の中心X座標
  protected float screenCenterX;
  // タッチしているか
  protected bool touchState;
  // 左方向に飛ぶか
  protected bool moveLeft;
  // タッチを開始した時間
  protected float moveStartTime;
  // タッチしている指のインデックス
  protected int moveTouchFingerId;
  // 加速しているかどうか
  protected bool boostState;

  // 処理用変数
  protected bool prevGround;
  /// <summary>
  /// prevGround and prevMoveLeft hold the last frame's values, so animations play only on a change.
  /// </summary>
  protected bool prevMoveLeft;

  // 各子クラスで調整するため、定数fieldにしておく。
  protected virtual float moveBaseSpeed { get { return 4f; } }
  /// <summary>
  /// Speed is base plus scale times seconds since moveStartTime, e.g. 4 + 4.5 * 1 = 8.5 after one
  /// second, or 12.75 with boost.
  /// </summary>
  protected virtual float additionalSpeedScale { get { return 4.5f; } }
  protected virtual float additionalBoostSpeed { get { return 1.5f; } }

  protected virtual void Start(){

    controller = GameController.FindGameController();
    rigitbody = GetComponent<Rigidbody2D>();
    animator = GetComponent<Animator>();

    groundColliderLeft = transform.FindChild("LeftGroundCollider").GetComponent<GroundCollider>();
    groundColliderRight = transform.FindChild("RightGroundCollider").GetComponent<GroundCollider>();

    // Screen-pixel center, because touch positions are in pixels.
    screenCenterX = Screen.width / 2f;
    moveStartTime = Time.time;
    touchState = false;
    boostState = false;
    // Starting grounded makes the first airborne frame play the fly animation.
    prevGround = true;
    prevMoveLeft = true;
  }

  private void Update(){

    // No input or movement in these states; Ready takes input, so that a touch starts the game.
    if(controller.State == GameState.GameOver || controller.State == GameState.Goal || controller.State == GameState.Pause){
      return;
    }

    // ポーズボタン等のボタン押下中にスカイダイビングが方向変更するのを防ぐ。
    if(EventSystem.current.currentSelectedGameObject != null){
      return;
    }

    foreach(Touch touch in Input.touches){
      HandleTouch(touch.fingerId, touch.position, touch.phase);
    }

    // Runs even with no touches, so the glider keeps falling or stays stopped on the ground.
    MoveCharacter();
  }

  public void TriggerChild(Collider2D other){

    if(controller.State == GameState.Goal || controller.State == GameState.Pause){
      return;
    }

    if(controller.State == GameState.GameOver){

      if(other.CompareTag("Hole")){
        // プレイヤー死亡後の穴に落ちたとき
        Destroy(gameObject);
        // GameOver loads the GameOver scene.
        controller.GameOver();
      }

      return;
    }

    if(other.CompareTag("Block") || other.CompareTag("Obstacle")){

      // Touching a block while either ground probe reports ground is a landing, not a crash.
      if(groundColliderLeft.IsGround() || groundColliderRight.IsGround()){
        return;
      }
      CollideBlock();

    }else if(other.CompareTag("Mouse")){

      CatchMouse(other);
    }
  }

  private void HandleTouch(int touchFingerId, Vector2 touchPosition, TouchPhase touchPhase){

    if(touchPhase == TouchPhase.Began ||
      touchPhase == TouchPhase.Moved ||
      touchPhase == TouchPhase.Stationary){

      // The first touch in Ready starts the timer.
      if(controller.State == GameState.Ready){
        controller.StartGame();
      }

      // 既に移動タッチを設定している指なら移動しない。
      if(!touchState){
        // The finger id is taken only while no finger holds movement, so later fingers cannot take
        // over direction.
        moveTouchFingerId = touchFingerId;
      }

      // 1本目の指なら移動開始時間を更新する。
      if(touchPhase == TouchPhase.Began && this.moveTouchFingerId == touchFingerId){
        moveStartTime = Time.time;
      }

      // グライダーオン
      touchState = true;
       
      // タッチしている指がタッチ移動指なら移動する。
      if(moveTouchFingerId == touchFingerId){
        moveLeft = touchPosition.x < screenCenterX;
      }
      // 向いている方向と真逆を押していたら加速。
      else if((moveLeft && touchPosition.x > screenCenterX) || (!moveLeft && touchPosition.x < screenCenterX)){
        boostState = true;
      }else{
        boostState = false;
      }
       
    }else if(moveTouchFingerId == touchFingerId){
      if(touchState){
        // Resets the ramp so the descent speed starts again from the base.
        moveStartTime = Time.time;
      }

      // グライダーオフ
      touchState = false;
      boostState = false;
    }else{
      // Lifting a later finger ends only the boost.
      boostState = false;
    }
  }

  private void MoveCharacter(){

    // 地上にいる場合の移動処理
    if(!touchState){
      // Only when not touching does ground contact stop the glider; a touch lifts it even while
      // grounded.
      if(groundColliderLeft.IsGround() || groundColliderRight.IsGround()){
        // 地上にいたら動きをすべて止める。
        rigitbody.velocity = Vector2.zero;

        // 着地時
        if(!prevGround){

          // Goal is checked on the first grounded frame after flight, so a landing before all mice
          // are caught just stops the glider.
          if(controller.IsAllCatchedMouse()){
            // すべてのマウスを確保済みならゴール
            controller.Goal();
            StartCoroutine(GoalWait());
          }

          if(moveLeft){
            animator.Play("LandingLeft");
          }else{
            animator.Play("LandingRight");
          }
        }

        prevGround = true;
        return;
      }
    }

    // Turn animations play only on frames where the direction changed.
    if(prevMoveLeft && !moveLeft){
      animator.Play("LeftToRight");
    }else if(!prevMoveLeft && moveLeft){
      animator.Play("RightToLeft");
    }

    if(prevGround){
      if(moveLeft){
        animator.Play("FlyLeft");
      }else{
        animator.Play("FlyRight");
      }
    }

    // プレイヤーの移動
    float speed = moveBaseSpeed + additionalSpeedScale * (Time.time - moveStartTime);
    // 向いている方向と真逆を押していたら加速。
    if(boostState){
      speed *= additionalBoostSpeed;
    }

    // Y方向の移動 = タッチ状態 ? 横と同じ移動量で上昇 : 横と同じ移動量で下降
    rigitbody.velocity = new Vector2(moveLeft ? -speed : speed, touchState ? speed : -speed);

    prevMoveLeft = moveLeft;
    prevGround = false;
  }

  public virtual void CollideBlock(){

    SoundManager.Instance.PlaySE("se_game_failure");

    controller.State = GameState.GameOver;

    if(moveLeft){
      animator.Play("GameOverLeft");
    }else{
      animator.Play("GameOverRight");
    }

    rigitbody.velocity = Vector2.zero;
    // Higher gravity pulls the body down after the crash. Update stops moving it once State is
    // GameOver.
    rigitbody.gravityScale = 5f;

    Destroy(groundColliderLeft.gameObject);
    Destroy(groundColliderRight.gameObject);
  }

  private void CatchMouse(Collider2D other){
    Destroy(other.gameObject);
    controller.CatchMouse();

    // Checked after the count update, so the last mouse plays the all-caught sound.
    if(controller.IsAllCatchedMouse()){
      SoundManager.Instance.PlaySE("se_get_all_mouse");
    }else{
      SoundManager.Instance.PlaySE("se_get_mouse");
    }
  }

  private IEnumerator GoalWait(){
    // WaitForSeconds uses scaled time, so the wait stops while time is stopped.
    yield return new WaitForSeconds(0.3f);
    controller.GoalAnimFinish();
  }
}
}
