/*
 * Purchase result codes: NONE is 0, OK is 1 and NG is 2.
 */
using UnityEngine;
internal enum PayItemPurchasedResult
{
    PAYITEMPURCHASED_NONE,
    PAYITEMPURCHASED_OK,
    PAYITEMPURCHASED_NG
}
