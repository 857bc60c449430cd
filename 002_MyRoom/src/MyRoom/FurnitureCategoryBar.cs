/*
 * A highlightable bar for one furniture category, whose nested metadata carries only that
 * category's integer id.
 */
using UnityEngine;

namespace MyRoom
{
    public class FurnitureCategoryBar : HighlightBarBase
    {
        public class BarMetaData
        {
            public int category_id;

            public BarMetaData()
            {
            }

            public BarMetaData(int category_id)
            {
                this.category_id = category_id;
            }
        }
    }
}
