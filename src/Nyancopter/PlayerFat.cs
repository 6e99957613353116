/*
 * Slower glider: base speed 3, ramp 3.5 per second, and a boost factor of 1, so boosting adds no
 * speed.
 */
using UnityEngine;

namespace Nyancopter{
/// <summary>
/// 肥満体クラス。
/// </summary>
public class PlayerFat : Player {

  protected override float moveBaseSpeed { get { return 3f; } }
  protected override float additionalSpeedScale { get { return 3.5f; } }
  protected override float additionalBoostSpeed { get { return 1f; } }
}
}
