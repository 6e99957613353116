/*
 * Enumerates four result values, implicitly numbered 0 (Done) through 3 (NoIntentApp).
 */
using UnityEngine;

namespace Belravio
{
	public enum SNSResult
	{
		Done,
		Cancelled,
		NotAccount,
		NoIntentApp,
	}
}
