/*
 * Sends each trigger entry on this child object to the Player on its parent, which decides what
 * the contact means.
 */
using UnityEngine;

namespace Nyancopter{
/// <summary>
/// 子の当たり判定をPlayerスクリプトへ通知する
/// </summary>
public class PlayerCollider : MonoBehaviour {

  private void OnTriggerEnter2D(Collider2D other){
    transform.parent.gameObject.GetComponent<Player>().TriggerChild(other);
  }

}
}
