using UnityEngine;

namespace Nyancopter{
public class DialogPause : MonoBehaviour {

  public GameState PrevState { get; set; }

  public void ClickResume(){
    SoundManager.Instance.PlaySE("se_select_button");
    GameController.FindGameController().State = PrevState;
    // Restores the time scale that OnPause set to zero, so resumed play runs at normal speed;
    // under the how-to dialog time stays stopped until that dialog is closed.
    Time.timeScale = PrevState == GameState.HowToPlay ? 0f : 1f;
    gameObject.SetActive(false);
  }

  public void ClickMap(){
    SoundManager.Instance.PlaySE("se_select_button");
    // Reset before loading the map, otherwise the next scene would start frozen.
    Time.timeScale = 1f;
    Application.LoadLevel("FieldMap");
  }
}
}
