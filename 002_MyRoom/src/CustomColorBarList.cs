/*
 * Keeps one color and alpha for every bar of a BarListManager list. SetColor and SetAlpha store
 * the value and push it to the cached CustomColorBar components. RecreateBar rebuilds that cache
 * after the base recreates the bars and applies the stored values, so new bars match the last
 * settings.
 */
using UnityEngine;

public class CustomColorBarList : BarListManager
{
    [SerializeField]
    CustomColorBar m_custom_color_bar_prefab = null;
    [SerializeField]
    Color m_bar_color = Color.white;
    [SerializeField]
    float m_bar_alpha = 1.0f;

    /// <summary>
    /// Empty until RecreateBar runs, so earlier SetColor and SetAlpha calls only store their value.
    /// </summary>
    CustomColorBar[] m_custom_color_bar_list = new CustomColorBar[0];


    /// <summary>
    /// Keeps the base prefab and the typed prefab field in step.
    /// </summary>
    public CustomColorBar dynamic_size_bar_prefab
    {
        set
        {
            bar_prefab = value;
            m_custom_color_bar_prefab = value;
        }
    }


    public void SetColor(Color color)
    {
        m_bar_color = color;
        CustomColorBar[] bar_list = m_custom_color_bar_list;
        for(int i = 0; i < bar_list.Length; ++i)
        {
            CustomColorBar custom_color_bar = bar_list[i];
            custom_color_bar.SetColor(color);
        }
    }


    public void SetAlpha(float alpha)
    {
        m_bar_alpha = alpha;
        var bar_list = m_custom_color_bar_list;
        for(int i = 0; i < bar_list.Length; ++i)
        {
            var custom_color_bar = bar_list[i];
            custom_color_bar.SetAlpha(alpha);
        }
    }

    protected override void RecreateBar(int start_index)
    {
        base.RecreateBar(start_index);
        var bar_list = this.bar_list;
        int bar_list_count = bar_list.Count;
        m_custom_color_bar_list = new CustomColorBar[bar_list_count];
        // The cache covers the whole bar_list, not only bars from start_index onward, and each bar
        // must carry a CustomColorBar component.
        for(int i = 0; i < bar_list_count; i++)
        {
            var custom_color_bar = bar_list[i].GetComponent<CustomColorBar>();
            custom_color_bar.SetColor(m_bar_color);
            custom_color_bar.SetAlpha(m_bar_alpha);
            m_custom_color_bar_list[i] = custom_color_bar;
        }
    }
}
