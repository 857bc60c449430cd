/*
 * Serializable struct of five strings, with sequential, one-byte-packed layout requested for
 * marshalling in declared order.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[System.Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct FixedStringTableData
{
    public string fixedString0;		//!< 固定文字列(A+1)
    public string fixedString1;		//!< 固定文字列(B+1)
    public string fixedString2;		//!< 固定文字列(C+1)
    public string fixedString3;		//!< 固定文字列(D+1)
    public string fixedString4;		//!< 固定文字列(E+1)
}
