/*
 * Reports whether this object's box collider rests on a StartGoal platform. It takes the bottom
 * center of the box, casts a flat box 0.01 units down against the StartGoal layer only, and counts
 * a hit only when it carries the StartGoal tag and its top is not above the probe point.
 */
using UnityEngine;

namespace Nyancopter{
public class GroundCollider : MonoBehaviour {

  protected BoxCollider2D colliderGround;

  private void Start(){
    colliderGround = GetComponent<BoxCollider2D>();
  }

  public bool IsGround(){

    // Returns false before Start has fetched the collider, or when the object is inactive.
    if(gameObject == null || colliderGround == null || !gameObject.activeSelf){
      return false;
    }

    Vector2 physicsChildPos = transform.position;
    physicsChildPos += Vector2.up * colliderGround.offset.y;
    physicsChildPos += Vector2.right * colliderGround.offset.x;
    // 当たり判定の下端(状態面)から始めて短いレイを飛ばす。
    physicsChildPos += Vector2.down * (colliderGround.size.y / 2);

    Debug.DrawRay(physicsChildPos, Vector2.down, Color.red);
    // The box spans the collider's full width, so contact under either end counts.
    RaycastHit2D hit2d = Physics2D.BoxCast(physicsChildPos, new Vector2(colliderGround.size.x, 0.01f), 0f, Vector2.down, 0.01f, 1 << Layer.StartGoal);

    if(hit2d.transform == null || !hit2d.transform.CompareTag("StartGoal")){
      return false;
    }

    // レイが物体に当たっていたら接地
    BoxCollider2D blockCollider2D = hit2d.transform.GetComponent<BoxCollider2D>();

    // ブロックの当たり判定の上端を求める。
    // ブロック当たり判定上端 = ブロックワールド座標Y + ブロックBoxColliderオフセットY + ブロック当たり判定の半サイズY
    float targetTopY = hit2d.transform.position.y + blockCollider2D.offset.y + (blockCollider2D.size.y * 0.5f);

    // A block whose top is above the probe point, as in a side contact, does not count as ground.
    return targetTopY <= physicsChildPos.y;
  }
}
}
