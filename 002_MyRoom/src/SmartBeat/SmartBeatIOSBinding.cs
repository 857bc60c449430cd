/*
 * Declares an empty class with no members or behavior.
 */
using UnityEngine;

namespace SmartBeat
{
  public class SmartBeatIOSBinding
  {
  }
}
