/*
 * Sets the background sprite for the current field stage and opens the pause dialog from the pause
 * button or when the app goes to the background. Pausing stores the controller's current state in
 * the dialog so that resuming can restore it, then sets State to Pause and stops time.
 */
using UnityEngine;
using Belravio;
using UnityEngine.UI;

namespace Nyancopter{
public class GameGUIController : MonoBehaviour {

  public GameObject DialogPause;
  public GameObject ImageBackground;

  public Sprite BackgroundForest;
  public Sprite BackgroundSnow;
  public Sprite BackgroundVolcano;

  private void Start(){

    NativePlugin.SendAnalyticsScreen("ゲーム");

    switch(GameManager.Instance.PlayFieldStage){
    case FieldStage.Forest:
      ImageBackground.GetComponent<Image>().sprite = BackgroundForest;
      break;
    case FieldStage.Snow:
      ImageBackground.GetComponent<Image>().sprite = BackgroundSnow;
      break;
    case FieldStage.Volcano:
      ImageBackground.GetComponent<Image>().sprite = BackgroundVolcano;
      break;
    }
  }

  /// <summary>
  /// Skips Ready and Pause. Pausing again while paused would store Pause as the previous state, and
  /// resuming would stay paused.
  /// </summary>
  private void OnApplicationPause(bool pauseStatus){
    if(pauseStatus){
      if(GameController.FindGameController().State != GameState.Ready
        && GameController.FindGameController().State != GameState.Pause){
        OnPause();
      }
    }
  }

  public void ClickPause(){
    SoundManager.Instance.PlaySE("se_select_button");
    OnPause();
  }

  private void OnPause(){

    // Has to run before State is set to Pause, or the dialog would remember Pause instead.
    DialogPause.GetComponent<DialogPause>().PrevState = GameController.FindGameController().State;
    GameController.FindGameController().State = GameState.Pause;
    Time.timeScale = 0f;
    DialogPause.SetActive(true);
  }
}
}
