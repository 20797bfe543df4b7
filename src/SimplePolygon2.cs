/*
 * SimplePolygon that starts visible, setting the flag before the base awake builds the mesh, which
 * can still clear it when no texture is found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimplePolygon2 : SimplePolygon
{
    protected override void onAwake()
    {
        this.visible = true;
        base.onAwake();
    }
}
