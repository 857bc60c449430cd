using UnityEngine;

namespace OverheadPanel
{
   /// <summary>
   /// Base for panels that float above a world position and are placed on screen by their
   /// rectTransform.
   /// </summary>
   public abstract class OverheadPanelAbstract : MonoBehaviour
   {
      public static readonly string PrefabPath = "panel/overhead/overheadpanel";

      // Abstract -----------------------------------------------------
      public abstract bool existOwner { get; }
      public abstract bool dispEnable { get; }
      public abstract Vector3 position3D { get; }
      public abstract bool lerpPosition { get; }

      public abstract RectTransform rectTransform { get; }

      // Hidden prefab names stay hidden: a placeholder made from the encoded text, never the text.
      protected static string COP(string encoded) { return "hidden:" + encoded; }
   }
}
