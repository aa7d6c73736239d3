/*
 * Draws an outline around UI text by adding four offset copies of the glyph mesh in the effect
 * colour, one toward each diagonal. When the Text uses best fit, the offset shrinks in proportion
 * to the font size actually chosen, so the outline stays in scale as the text shrinks.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Effects/Extensions/BestFit Outline")]
    public class BestFitOutline : Shadow
    {
        protected BestFitOutline()
        { }

        public override void ModifyMesh(Mesh mesh)
        {
            if (!IsActive())
                return;

            var verts = new List<UIVertex>();
            using (var vh = new VertexHelper(mesh)) { vh.GetUIVertexStream(verts); }

            var text = GetComponent<Text>();
            var neededpadding = 1.0f;
            if (text && text.resizeTextForBestFit)
            {
                // Ratio of the chosen size to the maximum size minus one. With a maximum of 41 and
                // 20 chosen, the factor is 0.5, which halves effectDistance. Without best fit the
                // factor stays 1.
                neededpadding = (float)((float)text.cachedTextGenerator.fontSizeUsedForBestFit / (float)(text.resizeTextMaxSize - 1));
            }
            
            int start = 0;
            int end = verts.Count;

            // Each call appends as many vertices as its range holds, so end is read before the
            // next call and becomes that call's start. For example, six vertices grow to 30 after
            // four passes.
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * neededpadding, effectDistance.y * neededpadding);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * neededpadding, -effectDistance.y * neededpadding);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x * neededpadding, effectDistance.y * neededpadding);

            start = end;
            end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x * neededpadding, -effectDistance.y * neededpadding);

            // Rebuilds the mesh from the enlarged triangle stream, replacing its previous content.
            using (var vh = new VertexHelper())
            {
                vh.AddUIVertexTriangleStream(verts);
                vh.FillMesh(mesh);
            }
        }
    }
}
