/*
 * Result codes starting at 1 for WobAdd and for password view, question and change checks.
 */
using UnityEngine;
internal enum WobAddResult
{
    WOBADD_LACK = 1,
    WOBADD_OVER,
    WOBADD_NOT
}
internal enum PasswordViewResult
{
    PASSWORDVIEW_UNMATCH = 1
}
internal enum PasswordQuestionResult
{
    PASSWORDQUESTION_UNMATCH = 1
}
internal enum PasswordChangeResult
{
    PASSWORDCHANGE_UNMATCH = 1
}
