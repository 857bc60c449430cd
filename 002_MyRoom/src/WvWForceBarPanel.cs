/*
 * Draws three coloured bars side by side, red, then blue, then green, which split one fixed total
 * width by each side's share of points, plus a name label and a formatted point label. Init has to
 * run first, because it records the full width that SetForce later divides. SetForcePoint turns
 * raw points into fractions and passes them to SetForce. That method sets each bar's x scale and
 * then lines the bars up from the left edge. Subclasses can override Init and SetForce and reach
 * the bars through the protected properties.
 */
using UnityEngine;

public class WvWForceBarPanel : MonoBehaviour
{
    [SerializeField] private UILabel m_ForceNameLabel = null;
    [SerializeField] private UILabel m_PointLabel = null;
    [SerializeField] private UISprite m_RedBar = null;
    [SerializeField] private UISprite m_BlueBar = null;
    [SerializeField] private UISprite m_GreenBar = null;

    private float m_BarSizeX = 0;

    public string ForceNameText { get { return m_ForceNameLabel.text; } set { m_ForceNameLabel.text = value; } }
    public string PointText { get { return m_PointLabel.text; } set { m_PointLabel.text = value; } }
    protected UISprite RedBar { get { return m_RedBar; } }
    protected UISprite Bluebar { get { return m_BlueBar; } }
    protected UISprite GreenBar { get { return m_GreenBar; } }
    protected float BarSizeX { get { return m_BarSizeX; } set { m_BarSizeX = value; } }

    public virtual void Init()
    {
        ForceNameText = NDefine.UI.WVW.HOUR;
        SetPoint(0);

        // The full width is three times the red bar's x scale as it stands now. A scale of 100
        // gives 300. The value is read before SetForce changes that scale. Until Init runs, the
        // width is 0, so every bar falls back to width 1.
        m_BarSizeX = m_RedBar.transform.localScale.x * 3.0f;
    }

    public void SetPoint(int point)
    {
        PointText = string.Format(StringTable.GetStringTable(StringTable.TableData.STT_WVW_WINDOW_SCORE_PANEL_POINT), point);
    }

    public void SetForcePoint(int redPoint, int bluePoint, int greenPoint)
    {
        // The sum is a float, so the divisions below give fractions. For example, 30, 10 and 60
        // give 0.3, 0.1 and 0.6.
        float total = redPoint + bluePoint + greenPoint;
        // 아무 점수도 없다면
        if (total == 0)
        {
            // 임의의 값으로 바를 설정해둡니다.
            SetForce(0, 0, 0);
        }
        else
        {
            // 진영의 총 점수 대비 점수의 퍼센트를 구하여 그 값으로 바를 설정합니다.
            SetForce(redPoint / total, bluePoint / total, greenPoint / total);
        }
    }

    public virtual void SetForce(float redPar, float bluePar, float greenPar)
    {
        Vector3 redScale = m_RedBar.transform.localScale;
        redScale.x = (m_BarSizeX) * redPar;

        Vector3 blueScale = m_BlueBar.transform.localScale;
        blueScale.x = (m_BarSizeX) * bluePar;

        Vector3 greenScale = m_GreenBar.transform.localScale;
        greenScale.x = (m_BarSizeX) * greenPar;

        // A zero width becomes 1, so no bar is scaled to nothing. With no points at all, all three
        // bars are 1 wide.
        if (redScale.x == 0) redScale.x = 1;
        if (blueScale.x == 0) blueScale.x = 1;
        if (greenScale.x == 0) greenScale.x = 1;

        m_RedBar.transform.localScale = redScale;
        m_BlueBar.transform.localScale = blueScale;
        m_GreenBar.transform.localScale = greenScale;

        Vector3 redPosition = m_RedBar.transform.localPosition;
        // Red starts at the left edge, and each later bar starts where the previous one ends. With
        // width 300 and shares 0.3, 0.1 and 0.6, red sits at -150 and is 90 wide, blue at -60 and
        // 30 wide, green at -30 and 180 wide, ending at 150.
        redPosition.x = -(m_BarSizeX * 0.5f);

        Vector3 bluePosition = m_BlueBar.transform.localPosition;
        bluePosition.x = redPosition.x + redScale.x;

        Vector3 greenPosition = m_GreenBar.transform.localPosition;
        greenPosition.x = bluePosition.x + blueScale.x;

        m_RedBar.transform.localPosition = redPosition;
        m_BlueBar.transform.localPosition = bluePosition;
        m_GreenBar.transform.localPosition = greenPosition;
    }
}
