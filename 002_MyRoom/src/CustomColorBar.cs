/*
 * Bar type whose color and alpha setters do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class CustomColorBar : BarBase
{
    public virtual void SetColor(Color color) {}
    public virtual void SetAlpha(float alpha) {}

}
