/*
 * Faster glider: base 5, ramp 5.5 per second, boost doubles, e.g. one second in, boosted speed is
 * (5 + 5.5) * 2 = 21.
 */
using UnityEngine;

namespace Nyancopter{
/// <summary>
/// マッチョクラス。
/// </summary>
public class PlayerMuscle : Player {

  protected override float moveBaseSpeed { get { return 5f; } }
  protected override float additionalSpeedScale { get { return 5.5f; } }
  protected override float additionalBoostSpeed { get { return 2f; } }
}
}
