/*
 * Moves the object left at 5 units per second and wraps it back to the right whenever it reaches
 * an ObstacleRepeater trigger.
 */
using UnityEngine;

namespace Nyancopter{
public class Airplane : MonoBehaviour {

  private Rigidbody2D rigitbody;

  private void Start(){
    rigitbody = GetComponent<Rigidbody2D>();
    rigitbody.velocity = new Vector2(-5f, 0f);
  }

  private void OnTriggerEnter2D(Collider2D other){

    if(other.CompareTag("ObstacleRepeater")){

      // Visible world width is twice the orthographic half-height times the aspect, e.g. size 5
      // and aspect 1.5 give 15.
      float worldScreenWidth = Camera.main.orthographicSize * 2 * Camera.main.aspect;
      transform.position = new Vector2(worldScreenWidth, transform.position.y);
    }
  }
}
}
