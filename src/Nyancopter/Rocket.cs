/*
 * Moves the object up at 5 units per second. On an ObstacleRepeater trigger it drops to y equal to
 * minus its sprite height, keeping x, so it loops.
 */
using UnityEngine;

namespace Nyancopter{
public class Rocket : MonoBehaviour {

  private Rigidbody2D rigitbody;

  private void Start(){
    rigitbody = GetComponent<Rigidbody2D>();
    rigitbody.velocity = new Vector2(0f, 5f);
  }

  private void OnTriggerEnter2D(Collider2D other){

    if(other.CompareTag("ObstacleRepeater")){

      SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
      transform.position = new Vector2(transform.position.x, -spriteRenderer.bounds.size.y);
    }
  }
}
}
