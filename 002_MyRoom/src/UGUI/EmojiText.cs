/*
 * Renders emoji inside a UGUI Text by swapping each emoji in the string for a placeholder
 * character, so the text generator lays out a glyph slot for it. That glyph is then made
 * transparent, and a textured quad from a separate emoji font is drawn over the same place. The
 * overridden text getter feeds the rest: it escapes /uXXXX sequences, rebuilds the string and
 * refills emojiReplacements. OnPopulateMesh then reads those positions to collect emoji quads into
 * the shared emojiVh, which UpdateGeometry pushes into a mesh on a hidden child CanvasRenderer.
 * Material, clipping and culling overrides keep that second renderer in step with the main one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


namespace UGUI
{
    /// <summary>
    /// Assumes each text element of the generated string maps to exactly one four-vertex quad, in
    /// string order.
    /// </summary>
    public class EmojiText : Text
    {
        #region fields


        /// <summary>
        /// Inserted into the generated string in place of each emoji so layout reserves space for
        /// it.
        /// </summary>
        private static readonly char emojiReplace = '■';

        /// <summary>
        /// These buffers are static, so every instance shares them; each instance fills emojiVh in
        /// OnPopulateMesh and UpdateGeometry consumes it right after.
        /// </summary>
        private static readonly UIVertex[] tempVerts = new UIVertex[4];
        private static readonly VertexHelper emojiVh = new VertexHelper();
        private static readonly TextElementEnumeratorEx textEnumrator = new TextElementEnumeratorEx(null);

        private static readonly Regex richStyleMatcher = new Regex(@"<i>|</i>|<b>|</b>");

        //Regex matches unicode escape chars e.g. /uE56F
        private static readonly Regex unicodeEscapeMatcher = new Regex(@"/u([0-9A-Fa-f]{4})");

        /// <summary>
        /// emoji font
        /// </summary>
        private static NguiDynamicFont emojiFont_;
        /// <summary>
        /// Loaded from Resources on first access and kept for later calls.
        /// </summary>
        private static NguiDynamicFont emojiFont
        {
            get
            {
                if (emojiFont_ == null)
                    emojiFont_ = Resources.Load<NguiDynamicFont>("EmojiFont");
                return emojiFont_;
            }
        }

        /// <summary>
        /// Links the index of a text element in the rewritten string to the emoji element it
        /// replaced.
        /// </summary>
        private struct PosEmojiTuple
        {
            public PosEmojiTuple(int p, string s)
            {
                pos = p;
                emoji = s;
            }
            public int pos;
            public string emoji;
        }

        /// <summary>
        /// emoji texts
        /// </summary>
        private List<PosEmojiTuple> emojiReplacements = new List<PosEmojiTuple>();

        /// <summary>
        /// Only the setter marks the cache dirty, so a change to showRawText or
        /// escapeUnicodeCharacter is not seen until the text itself changes.
        /// </summary>
        private bool textDirty = true;
        private string cachedText = string.Empty;

        /// <summary>
        /// work mesh for emoji mesh
        /// </summary>
        private static Mesh emojiWorkMesh_;
        private static Mesh emojiWorkMesh
        {
            get
            {
                if (emojiWorkMesh_ == null)
                {
                    emojiWorkMesh_ = new Mesh();
                    emojiWorkMesh_.name = "EmojiWorkMesh";
                    emojiWorkMesh_.hideFlags = HideFlags.HideAndDontSave;
                }

                return emojiWorkMesh_;
            }
        }


        /// <summary>
        /// escape unicode character or not
        /// </summary>
        public bool escapeUnicodeCharacter = true;

        /// <summary>
        /// When true, the text is drawn unchanged and no emoji geometry or replacements are
        /// produced.
        /// </summary>
        public bool showRawText;
        /// <summary>
        /// Vertical offsets, in local units, added to every text vertex and to every emoji quad.
        /// </summary>
        public float characterBaseline;
        public float emojiBaseline;
        #endregion

        #region public methods

        private static string RemoveRichTextStyleTags(string t)
        {
            var m = richStyleMatcher.Match(t);
            if (m != null && m.Success)
                return RemoveRichTextStyleTags(t.Substring(0, m.Index) + m.Groups[1].ToString() + t.Substring(m.Index + m.Length));

            return t;
        }

        #endregion

        #region Unity methods

        #region properties
        #region override properties

        /// <summary>
        /// The getter rewrites the string and, as a side effect, refills emojiReplacements. The
        /// generator and layout therefore work on the placeholder version of the text.
        /// </summary>
        public override string text
        {
            get
            {
                // In play mode the rewrite is cached until the setter sees a new value; outside
                // play mode it runs on every read.
                if (Application.isPlaying)
                {
                    if (!textDirty)
                        return cachedText;
                    cachedText = UpdateReplacements(base.text);
                    textDirty = false;
                    return cachedText;
                }
                return UpdateReplacements(base.text);
            }
            set
            {
                if (base.text != value)
                {
                    base.text = value;
                    textDirty = true;
                }
            }
        }

        /// <summary>
        /// Measured on the rewritten text, so each emoji counts as one placeholder glyph.
        /// </summary>
        public override float preferredWidth
        {
            get
            {
                var settings = GetGenerationSettings(Vector2.zero);

                return cachedTextGeneratorForLayout.GetPreferredWidth(text, settings) / pixelsPerUnit;
            }
        }

        public override float preferredHeight
        {
            get
            {
                // Height is measured with the width fixed to the current rect width, so wrapping
                // is taken into account.
                var settings = GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0.0f));

                return cachedTextGeneratorForLayout.GetPreferredHeight(text, settings) / pixelsPerUnit;
            }
        }

        #endregion

        #region private properties
        private CanvasRenderer m_EmojiCanvasRenderer;
        /// <summary>
        /// On first access this creates a hidden child GameObject with its own CanvasRenderer,
        /// which draws the emoji mesh with the emoji font texture.
        /// </summary>
        private CanvasRenderer emojiCanvasRenderer
        {
            get
            {
                if (!m_EmojiCanvasRenderer)
                {
                    var go = new GameObject("EmojiCanvasRenderer");
                    m_EmojiCanvasRenderer = go.AddComponent<CanvasRenderer>();
                    m_EmojiCanvasRenderer.hideFlags = HideFlags.HideAndDontSave;
                    go.hideFlags = HideFlags.HideAndDontSave;
                    go.transform.SetParent(transform, false);
                }

                return m_EmojiCanvasRenderer;
            }
        }

        /// <summary>
        /// Emoji processing is on unless showRawText is set.
        /// </summary>
        private bool shouldEmojilize { get { return !showRawText; } }
        #endregion
        #endregion

        #region function

        /// <summary>
        /// Replaces every occurrence of the first matched escape, then recurses until no escape
        /// remains. For example "x/u0041y" becomes "xAy".
        /// </summary>
        private static string EscapeUnicodeChar(string inputString)
        {
            var match = unicodeEscapeMatcher.Match(inputString);
            string ret;
            while (match != null && match.Success)
            {
                string unicodeChar;
                try
                {
                    unicodeChar = Char.ConvertFromUtf32(System.Convert.ToInt32(match.Groups[1].ToString(), 16));
                    string temp = inputString.Replace(match.Groups[0].ToString(), unicodeChar);
                    ret = EscapeUnicodeChar(temp);
                }
                catch
                {
                    // If conversion throws, the string is returned as it stands, keeping any
                    // replacements made by outer calls.
                    ret = inputString;
                }

                return ret;
            }

            return inputString;
        }
        #endregion


        protected override void OnDisable()
        {
            base.OnDisable();
            // Checks the backing field so that disabling does not create the child renderer just
            // to clear it.
            if (m_EmojiCanvasRenderer)
                emojiCanvasRenderer.Clear();
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // The base pass builds the text quads from the text property, and the loop below
            // relies on the emojiReplacements that this read fills.
            base.OnPopulateMesh(toFill);

            if (!shouldEmojilize)
                return;

            UIVertex v = new UIVertex();

            if (characterBaseline != 0)
            {
                for (int i = 0; i < toFill.currentVertCount; i++)
                {
                    toFill.PopulateUIVertex(ref v, i);
                    v.position = new Vector3(v.position.x, v.position.y + characterBaseline, v.position.z);
                    toFill.SetUIVertex(v, i);
                }
            }

            // Cleared on each pass, so after the loop emojiVh holds only this instance's emoji
            // quads.
            emojiVh.Clear();

            int emojiTexWidth = emojiFont.texture.width;
            int emojiTexHeight = emojiFont.texture.height;
            for (int i = 0; i < emojiReplacements.Count; i++)
            {
                //Get the square we need
                var f = emojiReplacements[i];
                BMGlyph fontChar = emojiFont.bmFont.GetGlyph(f.emoji);

                //We need to find the quad associated with this character
                int index = f.pos * 4;
                // Skips emoji missing from the font and positions whose quad lies beyond the
                // generated vertices, such as text cut off by overflow. For example, pos 1 maps to
                // vertices 4 to 7.
                if (fontChar == null || index > toFill.currentVertCount - 4)
                    continue;

                //Set to blank
                for (int j = 0; j < 4; j++)
                {
                    // The shifted position is saved for the emoji quad; the original glyph keeps
                    // that position but becomes transparent, so only the emoji shows.
                    toFill.PopulateUIVertex(ref v, index + j);
                    v.position = new Vector3(v.position.x, v.position.y + emojiBaseline, v.position.z);
                    tempVerts[j] = v;
                    v.color = Color.clear;
                    toFill.SetUIVertex(v, index + j);
                }

                // Glyph y is measured from the top of the texture, so it is flipped into UV space.
                // With height 256, y 0 and glyph height 32, top is 1 and bottom is 0.875.
                float left = (float)fontChar.x / emojiTexWidth;
                float top = (float)(emojiTexHeight - fontChar.y) / emojiTexHeight;
                float right = (float)(fontChar.x + fontChar.width) / emojiTexWidth;
                float bottom = (float)(emojiTexHeight - fontChar.y - fontChar.height) / emojiTexHeight;
                //Fill this quad with CharacterInfo based sprite

                tempVerts[0].color = color;
                // UVs are set corner by corner on the assumption that vertices run top-left,
                // top-right, bottom-right, bottom-left.
                tempVerts[0].uv0 = new Vector2(left, top);

                tempVerts[1].color = color;
                tempVerts[1].uv0 = new Vector2(right, top);

                tempVerts[2].color = color;
                tempVerts[2].uv0 = new Vector2(right, bottom);

                tempVerts[3].color = color;
                tempVerts[3].uv0 = new Vector2(left, bottom);

                emojiVh.AddUIVertexQuad(tempVerts);
            }
        }

        /// <summary>
        /// Must run after the base call, which triggers OnPopulateMesh and so fills emojiVh before
        /// it is written into the shared work mesh.
        /// </summary>
        protected override void UpdateGeometry()
        {
            base.UpdateGeometry();

            if (shouldEmojilize)
            {
                emojiVh.FillMesh(emojiWorkMesh);
                emojiCanvasRenderer.SetMesh(emojiWorkMesh);
            }
        }

        public override void SetClipRect(Rect clipRect, bool validRect)
        {
            base.SetClipRect(clipRect, validRect);

            // Without a child renderer there is nothing to clip, and the check avoids creating one
            // here.
            if (!m_EmojiCanvasRenderer)
                return;

            if (validRect)
                emojiCanvasRenderer.EnableRectClipping(clipRect);
            else
                emojiCanvasRenderer.DisableRectClipping();
        }

        /// <summary>
        /// Reading the property here creates the child renderer even when it is only cleared.
        /// </summary>
        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            if (!shouldEmojilize)
            {
                emojiCanvasRenderer.Clear();
                return;
            }

            // When the component is inactive, the material and texture are not pushed to the child
            // renderer.
            if (!IsActive())
                return;

            emojiCanvasRenderer.materialCount = 1;
            emojiCanvasRenderer.SetMaterial(materialForRendering, 0);
            emojiCanvasRenderer.SetTexture(emojiFont.texture);
        }

        /// <summary>
        /// Copies the main renderer's cull state so the emoji quads show and hide together with the
        /// text.
        /// </summary>
        public override void Cull(Rect clipRect, bool validRect)
        {
            base.Cull(clipRect, validRect);

            emojiCanvasRenderer.cull = canvasRenderer.cull;
        }

        #endregion


        /// <summary>
        /// Escaping runs before the emoji scan, so escaped code points can themselves become emoji
        /// replacements.
        /// </summary>
        private string UpdateReplacements(string inputString)
        {
            //Split input string into a list of emojis and words
            //If emoji replacement is enabled or not
            if (!shouldEmojilize)
                return inputString;

            if (escapeUnicodeCharacter)
                inputString = EscapeUnicodeChar(inputString);

            inputString = UpdateEmojiReplacements(inputString);

            return inputString;
        }

        /// <summary>
        /// Returns null or empty input unchanged with no replacements. For example, for elements a,
        /// an accepted emoji and b, it returns a, placeholder, b with one entry at pos 1.
        /// </summary>
        private string UpdateEmojiReplacements(string inputString)
        {
            emojiReplacements.Clear();

            if (string.IsNullOrEmpty(inputString))
                return inputString;

            StringBuilder sb = new StringBuilder();
            StringBuilder replacedSb = new StringBuilder();

            int replacedCount = 0;

            textEnumrator.UpdateText(inputString);

            // Walks the string one text element at a time and turns each into a code point for
            // classification.
            while (textEnumrator.MoveNext())
            {
                string c = textEnumrator.Current;
                int charCode = NguiDynamicFont.GetUtf32CodePoint(c);

                // These two code points are dropped and do not advance the position, so later
                // positions still line up with the generated quads.
                if (IsVariationSelector(charCode))
                {
                    continue;
                }

                if (IsEmoji(charCode))
                {
                    sb.Append(emojiReplace);
                    replacedSb.Append(c);

                    // replacedCount is the index of this element in the output string, which
                    // OnPopulateMesh multiplies by four to find its quad.
                    emojiReplacements.Add(new PosEmojiTuple(replacedCount, c));
                }
                else
                {
                    sb.Append(c);
                }

                replacedCount++;
            }

            if (replacedSb.Length > 0)
            {
                // All emoji of this text are passed to the font in one call, before OnPopulateMesh
                // looks up their glyphs.
                emojiFont.updateCache(replacedSb.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Inclusive code-point ranges treated as emoji; anything outside them is passed through as
        /// ordinary text.
        /// </summary>
        private bool IsEmoji(int charCode)
        {
            return (1792 <= charCode && charCode <= 1871) ||
                (1920 <= charCode && charCode <= 2159) ||
                (2560 <= charCode && charCode <= 3583) ||
                (3712 <= charCode && charCode <= 4351) ||
                (4608 <= charCode && charCode <= 7423) ||
                (8192 <= charCode && charCode <= 11903) ||
                (42240 <= charCode && charCode <= 42559);
        }

        private bool IsVariationSelector(int charCode)
        {
            return charCode == 65038 || charCode == 65039;
        }
    }
}
