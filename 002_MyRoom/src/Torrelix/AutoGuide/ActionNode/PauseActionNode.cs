using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Torrelix.AutoGuide.ActionNode
{
  /// <summary>
  /// A wait whose default length comes from the AUTOGUIDE_PAUSE_TIME constant.
  /// </summary>
  public class PauseActionNode : WaitForSecondsActionNode
  {
    private static bool IsLoadedConst;
    public static float CONST_AUTOGUIDE_PAUSE_TIME = 0.5f;
    
    /// <summary>
    /// Pause node constructor.
    /// Set duration is optional. Default value is -1, that means pause time will be set to CONST_AUTOGUIDE_PAUSE_TIME.
    /// </summary>
    public PauseActionNode(float duration = -1)
    {
      // The constant is read once per process, by the first instance.
      if ( !IsLoadedConst )
        LoadConsts();
      this.Duration = duration;
    }

    new public float Duration
    {
      get => base.Duration;

      set
      {
        // Any negative value, including the default -1, means the configured pause time.
        if ( value < 0 )
          base.Duration = CONST_AUTOGUIDE_PAUSE_TIME;
        else
          base.Duration = value;
      }
    }
    
    private static void LoadConsts()
    {
      ConstElement element = global::GlobalResources.GLOBAL_RESOURCES.constData.Find("AUTOGUIDE_PAUSE_TIME");
      // Without the entry, 0.5 seconds stays the pause time.
      if ( element != null )
        CONST_AUTOGUIDE_PAUSE_TIME = float.Parse(element.value[0]);
      IsLoadedConst = true;
    }
  }
}
