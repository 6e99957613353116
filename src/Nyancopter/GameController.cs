/*
 * Runs one stage. Awake and Start reset the counters, may start Lobi recording, pick a random game
 * track, and on Forest stages 1–3 show the how-to dialog with time stopped. While State is Play,
 * Update shows the elapsed time and plays a noise every 20 seconds. Player calls StartGame on the
 * first touch, CatchMouse for each mouse, Goal on landing once all mice are caught, GoalAnimFinish
 * after the goal wait, and GameOver after falling into a hole. Goal stores the time, capped at
 * GameParam.MaxTimer, in GameManager.GoalTime.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;
using System;
using Kayac.Lobi.SDK;

namespace Nyancopter{
public class GameController : MonoBehaviour {

  public CharacterConfig DebugPlayerConfig;
  public GameObject TextStageNumber;
  public GameObject TextMouseCount;
  public GameObject TextGameTimer;
  public GameObject DialogHowToPlay;

  private int totalMouse;
  private int catchedMouse;
  private float gameStartTime;
  private int noiseCount;

  public GameState State { get; set; }
  public GameObject Player { get; set; }
  public GameObject GoalArrow { get; set; }

  private void Awake(){
    State = GameState.Ready;
    totalMouse= 0;
    catchedMouse = 0;
    // Starting at 1 makes the first noise play after 20 seconds, then after 40, 60 and so on.
    noiseCount = 1;

    // In debug builds a missing player config falls back to the one set in the inspector.
    if(Debug.isDebugBuild && GameManager.Instance.PlayerConfig == null){
      GameManager.Instance.PlayerConfig = DebugPlayerConfig;
    }

  }

  private void Start(){

    TextStageNumber.GetComponent<Text>().text = GameManager.Instance.PlayStageNumber.ToString();

    Log.D("録画: {0}", GameManager.Instance.IsRecMovie);
    if(GameManager.Instance.IsRecMovie){
      LobiRecBridge.SetGameSoundVolume(1f);
      LobiRecBridge.SetCapturePerFrame(2);
      LobiRecBridge.StartCapturing();
    }

    System.Random rand = new System.Random();

    // Next(5) returns 0 to 4, so each of the five tracks has an equal chance.
    int n = rand.Next(5);
    switch(n){
    case 0:
      SoundManager.Instance.PlayBGM("bgm_game_1");
      break;
    case 1:
      SoundManager.Instance.PlayBGM("bgm_game_2");
      break;
    case 2:
      SoundManager.Instance.PlayBGM("bgm_game_3");
      break;
    case 3:
      SoundManager.Instance.PlayBGM("bgm_game_4");
      break;
    case 4:
    default:
      SoundManager.Instance.PlayBGM("bgm_game_5");
      break;
    }

    if(GameManager.Instance.PlayFieldStage == FieldStage.Forest){

      if(GameManager.Instance.PlayStageNumber == 1 || GameManager.Instance.PlayStageNumber == 2 || GameManager.Instance.PlayStageNumber == 3){

        State = GameState.HowToPlay;
        Time.timeScale = 0f;
        // Closing the dialog returns to Ready and normal speed, so the next touch starts the game.
        DialogHowToPlay.GetComponent<DialogHowToPlay>().CloseCallback = () => {
          State = GameState.Ready;
          Time.timeScale = 1f;
        };
        DialogHowToPlay.SetActive(true);
      }
    }
  }

  private void Update(){
    if(State == GameState.Play){
      // Rounds to two places away from zero, e.g. 12.345 seconds becomes 12.35. Time.time does not
      // advance while timeScale is zero.
      float time = (float)Math.Round((Time.time - gameStartTime), 2, MidpointRounding.AwayFromZero);
      if(time > GameParam.MaxTimer){
        time = GameParam.MaxTimer;
      }
      TextGameTimer.GetComponent<Text>().text = string.Format("{0:0.00}", time);

      // With noiseCount 1 this fires once time passes 20, and the increment moves the next
      // threshold to 40.
      if(time > 20 * noiseCount){
        SoundManager.Instance.PlaySE("se_game_noise");
        noiseCount++;
      }
    }
  }

  private void OnDestroy(){

    Log.D("Destroy");
    // Returns before GameManager.Instance is used if no GameManager object is found.
    if(GameObject.Find("GameManager") == null){
      return;
    }
    if(GameManager.Instance.IsRecMovie){
      Log.D("Stop Captureing");
      LobiRecBridge.StopCapturing();
    }
  }

  public static GameController FindGameController(){
    return GameObject.Find("GameController").GetComponent<GameController>();
  }

  public void StartGame(){
    State = GameState.Play;
    gameStartTime = Time.time;
  }

  public void SetupPlayer(Vector2 playerStartPosition, float limitTopCameraPositionY){
    Player = Instantiate<GameObject>(GameManager.Instance.PlayerConfig.PlayerPrefab);
    // Raises the player by half its sprite height so its bottom sits on the start point.
    float playerHalfY = Player.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f;
    Player.transform.position = new Vector2(playerStartPosition.x, playerStartPosition.y + playerHalfY);

    GameCamera.FindGameCamera().SetPlayer(Player, limitTopCameraPositionY);
  }

  public void SetupMouseCount(int count){
    totalMouse = count;
    UpdateMouseCount();
  }

  public void CatchMouse(){
    catchedMouse++;
    UpdateMouseCount();
    if(IsAllCatchedMouse()){
      // GoalArrow has to be assigned before the last mouse is caught.
      GoalArrow.SetActive(true);
    }
  }

  public bool IsAllCatchedMouse(){
    // Uses >=, so a stage set up with zero mice counts as fully caught.
    return catchedMouse >= totalMouse;
  }

  public void Goal(){
    State = GameState.Goal;

    // Same rounding and cap as Update, so the shown time matches the stored goal time.
    float time = (float)Math.Round((Time.time - gameStartTime), 2, MidpointRounding.AwayFromZero);
    if(time > GameParam.MaxTimer){
      time = GameParam.MaxTimer;
    }
    TextGameTimer.GetComponent<Text>().text = string.Format("{0:0.00}", time);
    GameManager.Instance.GoalTime = time;
  }

  public void GoalAnimFinish(){
    Log.D("ゴール");
    Application.LoadLevel("Goal");
  }

  public void GameOver(){
    Application.LoadLevel("GameOver");
  }

  private void UpdateMouseCount(){
    TextMouseCount.GetComponent<Text>().text = string.Format("{0}/{1}", catchedMouse, totalMouse);
  }

}
}
