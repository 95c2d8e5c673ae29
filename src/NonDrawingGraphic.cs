/*
 * A UI Graphic that draws nothing: it clears its mesh and ignores material and vertex dirtying, so
 * it can still receive raycasts without rendering.
 */
using UnityEngine.UI;
 
public class NonDrawingGraphic : Graphic
{
 
    public override void SetMaterialDirty() { return; }
 
    public override void SetVerticesDirty() { return; }
 
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        return;
    }
}
