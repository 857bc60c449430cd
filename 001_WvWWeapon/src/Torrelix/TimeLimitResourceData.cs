/*
 * Builds a dictionary of time-limited resource entries keyed by id, each with a resource type and
 * a display name. Outside Japanese, the name is replaced from StringTable, trying a six-digit
 * zero-padded key before the plain one.
 */
namespace Torrelix
{
    public class TimeLimitResourceData : DataDicAbstract<int, TimeLimitResourceElement>
    {
        public TimeLimitResourceData() : base() {}

        public override bool Create(byte[] bytes)
        {
            return Create(bytes, ReadKey, ReadElement, KeyGet);
        }

        int KeyGet(TimeLimitResourceElement element) { return element.id; }

        int ReadKey(BinaryStreamReader reader)
        {
            return reader.ReadInt();
        }

        TimeLimitResourceElement ReadElement(BinaryStreamReader reader)
        {
            TimeLimitResourceElement element = new TimeLimitResourceElement();
            element.id				= reader.ReadInt();
            // The stored int is cast straight to the enum: 0 is None, 1 is GameGacha, 2 is
            // PaidShop. Other numbers are kept as unnamed values.
            element.type			= (TimeLimitResourceElement.ResourceType)reader.ReadInt();
            element.name			= reader.ReadShortString();

            //多言語対応 ここから
            if (StringTable.languageType != LanguageType.Japanese)
            {
                string inputWord = null;
                // ver100版対応 idは必ず6桁の文字列のｶｷﾞﾆ分が来る前提
                if (StringTable.XlsDataDictionary.TryGetValue("TimeLimitResource" + string.Format("{0:000000}", element.id) + "_1", out inputWord) || // ver100 から 必ずこっちに入る
                    StringTable.XlsDataDictionary.TryGetValue("TimeLimitResource" + element.id + "_1", out inputWord))
                {
                    element.name = inputWord;
                }
            }
            //多言語対応 ここまで

            return element;
        }
        /// <summary>
        /// Plain key lookup through the base dictionary.
        /// </summary>
        public TimeLimitResourceElement find(int id)
        {
            return FindInternal(id);
        }
    }

    /// <summary>
    /// One resource row with id, type and display name.
    /// </summary>
    public class TimeLimitResourceElement
    {
        public enum ResourceType : int
        {
            None,
            GameGacha,
            PaidShop,
        }

        public int          id;
        public ResourceType type;
        public string       name;

        public TimeLimitResourceElement()
        {
        }
    }

}
