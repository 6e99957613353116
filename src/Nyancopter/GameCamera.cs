/*
 * Fits the orthographic camera so its visible width stays a fixed share of the authored height,
 * then follows the player vertically. Awake resizes the camera and moves it so the bottom edge
 * stays put, and Start records the resulting height as the lower limit. Update clamps the player's
 * Y between that height and the upper limit passed to SetPlayer, and does nothing until SetPlayer
 * has been called.
 */
using UnityEngine;

namespace Nyancopter{
public class GameCamera : MonoBehaviour {

  private GameObject player;
  private Transform playerTrans;
  private float initCameraPositionY;
  private float limitTopCameraPositionY;

  private void Awake(){

    Camera cam = GetComponent<Camera>();

    // 画面の縦幅を維持した場合、横幅は960になるように高さを調整する
    float oldView = 2f * cam.orthographicSize;
    // Half-width in world units for 960 of the authored 1440 height, e.g. size 7.2 gives 4.8; on a
    // 1080x1920 screen the new size is 4.8 / 1080 * 1920 ≈ 8.53.
    float keepSize = (cam.orthographicSize / 1440f) * 960f;
    cam.orthographicSize = keepSize / Screen.width * Screen.height;
    
    // 調整後の高さ
    float newView = 2f * cam.orthographicSize;
    
    // 変更前と後の画面の高さの差を利用してカメラ座標Yを移動
    float posY = transform.position.y + ((newView - oldView) / 2);
    // Raising by half the height change keeps the bottom edge where it was before the resize.
    transform.position = new Vector3(transform.position.x, posY, transform.position.z);
  }

  private void Start(){
    // Start runs after Awake, so this stores the adjusted height.
    initCameraPositionY = transform.position.y;
  }

  private void Update(){
    if(player == null){
      return;
    }
    // The camera never goes below its start height or above the given limit.
    if(initCameraPositionY > playerTrans.position.y){
      transform.position = new Vector3(transform.position.x, initCameraPositionY, transform.position.z);
    }else if(limitTopCameraPositionY < playerTrans.position.y){
      transform.position = new Vector3(transform.position.x, limitTopCameraPositionY, transform.position.z);
    }else{
      transform.position = new Vector3(transform.position.x, playerTrans.position.y, transform.position.z);
    }
  }

  public static GameCamera FindGameCamera(){
    return GameObject.Find("GameCamera").GetComponent<GameCamera>();
  }

  public void SetPlayer(GameObject player, float limitTopCameraPositionY){
    this.player = player;
    this.playerTrans = player.transform;
    this.limitTopCameraPositionY = limitTopCameraPositionY;
  }
}
}
