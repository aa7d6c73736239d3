// Stand-in for the UI gradient effect that src/ uses (Gradient, in the global namespace as its
// callers find it): it colours a graphic's vertices from topColor at the top to bottomColor at the
// bottom.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gradient : BaseMeshEffect
{
	public Color topColor = Color.white;
	public Color bottomColor = Color.black;

	public override void ModifyMesh(VertexHelper vh)
	{
		var verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);
		if (verts.Count == 0) return;
		float top = float.MinValue, bottom = float.MaxValue;
		foreach (UIVertex v in verts) { top = Mathf.Max(top, v.position.y); bottom = Mathf.Min(bottom, v.position.y); }
		for (int i = 0; i < verts.Count; i++)
		{
			UIVertex v = verts[i];
			v.color = Color.Lerp(bottomColor, topColor, top > bottom ? (v.position.y - bottom) / (top - bottom) : 1f);
			verts[i] = v;
		}
		vh.AddUIVertexTriangleStream(verts);
	}
}
