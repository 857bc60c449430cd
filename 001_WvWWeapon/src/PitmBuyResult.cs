/*
 * Buy result codes for Pitm, whose only value is LACK at 1.
 */
using UnityEngine;
internal enum PitmBuyResult{
	PITMBUY_LACK = 1,
}
