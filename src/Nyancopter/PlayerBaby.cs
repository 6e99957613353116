using UnityEngine;

namespace Nyancopter{
/// <summary>
/// 乳幼児クラス。
/// </summary>
public class PlayerBaby : Player {

}
}
