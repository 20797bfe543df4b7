/*
 * Builds and owns a textured quad with four vertices. A float pixel rectangle (TextureSourceLeft,
 * Top, Width, Height) sets both the quad's size and its UVs in the first material that has a main
 * texture, and one uniform vertex color covers the mesh. calculateParams rebuilds all of this in a
 * fixed order: on awake, on every frame in edit mode, and in play mode whenever DirtyFlag is set,
 * checked in Update and LateUpdate. LateUpdate clears DirtyFlag and applies visible to the
 * Renderer, and OnDestroy releases the mesh. SetAlpha also defers its work to that rebuild.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class SlideSimplePolygon : LocalMono
{
    public bool visible { get; set; }
    public bool DirtyFlag { get; set; }

    public Color BaseColor = Color.white;     // color by meshcolor

    /// <summary>
    /// Floats let the sampled region move by fractions of a pixel per frame.
    /// </summary>
    public float TextureSourceLeft = 0;
    public float TextureSourceTop = 0;
    public float TextureSourceWidth = 0;
    public float TextureSourceHeight = 0;

    public bool IsMeshCollider = false;

    //-------------------------------------------
    Mesh myMesh;
    bool validTextureFlag;
    /// <summary>
    /// Protected, so derived classes can read the texture found by the last rebuild.
    /// </summary>
    protected Texture texture;

    //-------------------------------------------
    protected override void onAwake()
    {
        base.onAwake();

        this.myMesh = null;
        this.calculateParams();
    }

    //-------------------------------------------------------------------------
    protected override void onUpdate()
    {
        base.onUpdate();
        bool isEditor = !Application.isPlaying;

        // In edit mode the quad is rebuilt on every frame so inspector edits show at once.
        if (isEditor)
        {
            calculateParams();
        }
        else if (this.DirtyFlag)
        {
            this.calculateParams();
        }
    }

    //-------------------------------------------------------------------------
    protected override void onLateUpdate()
    {
        base.onLateUpdate();

        // Catches flags raised after this object's Update in the same frame, so changes show
        // before rendering.
        if (this.DirtyFlag)
        {
            this.calculateParams();
        }

        this.DirtyFlag = false;

        // set visible
        this.GetComponent<Renderer>().enabled = this.visible;
    }

    //-------------------------------------------------------------------------
    private void OnDestroy()
    {
        destroySafety(myMesh);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 透明度を設定します
    /// </summary>
    /// <param name="a"></param>
    public void SetAlpha(float a)
    {
        this.BaseColor.a = a;

        // The new alpha reaches the vertices at the next rebuild rather than immediately.
        DirtyFlag = true;
    }

    //-------------------------------------------------------------------------
    // 継承先と処理のタイミングをあわせるために呼び出しを分けています
    //-------------------------------------------------------------------------
    protected virtual void onPreCalculateParams()
    {
    }

    //-------------------------------------------------------------------------
    private void calculateParams()
    {
        // 指定が無い時はメッシュを作成します
        if (this.myMesh == null)
        {
            // Created once; later rebuilds reuse the same mesh object.
            this.myMesh = MeshCreator.CreateMesh();
            this.myMesh.name = "SimplePolygon";
            this.GetComponent<MeshFilter>().mesh = this.myMesh;
        }

        // 処理を行います
        onPreCalculateParams();
        // checkTexture must run before reculclateUv, which reads the texture it finds.
        checkTexture();
        this.recalculateSize();
        // refreshColor only recolors as many entries as the mesh's colors array already holds.
        this.refreshColor();
        this.reculclateUv();

        //  mesh collider
        MeshCollider mc = this.gameObject.GetComponent<MeshCollider>();

        // The collider is added on demand and shares this mesh; when IsMeshCollider is off, an
        // existing MeshCollider is removed.
        if (this.IsMeshCollider == true)
        {
            if (mc == null)
            {
                mc = this.gameObject.AddComponent<MeshCollider>();
            }
            mc.sharedMesh = this.myMesh;
        }
        else
        {
            destroySafety(mc);
        }

        // Nothing here sets visible back to true when a texture appears later.
        if (!this.validTextureFlag)
        {
            this.visible = false;
        }

        this.DirtyFlag = false;
    }


    //-------------------------------------------------------------------------
    // mesh
    void recalculateSize()
    {
        // set left/right/top/bottom
        float left = 0.5f * this.TextureSourceWidth;
        float right = 0.5f * this.TextureSourceWidth;
        float top = 0.5f * this.TextureSourceHeight;
        float bottom = 0.5f * this.TextureSourceHeight;

        // set vector3
        this.myMesh.vertices = new[]
        {
            new Vector3(-left, top, 0),
            new Vector3( right,  top, 0),
            new Vector3(-left, -bottom, 0),
            new Vector3( right, -bottom, 0)
        };
    }

    //-------------------------------------------------------------------------
    void reculclateUv()
    {
       
        // Without a texture, the mesh keeps whatever UVs it had.
        if (this.texture == null)
        {
            return;
        }


        float top = this.TextureSourceTop / (float)this.texture.height;
        // A left edge of 300 in a 256-wide texture gives u of about 1.17; coordinates outside 0 to
        // 1 sample according to the texture's wrap mode.
        float left = this.TextureSourceLeft / (float)this.texture.width;
        float width = this.TextureSourceWidth / (float)this.texture.width;
        float height = this.TextureSourceHeight / (float)this.texture.height;


        this.myMesh.uv = new[]
        {
            new Vector2(left, 1 - top),
            new Vector2(left + width, 1 - top),
            new Vector2(left , 1 - top - height),
            new Vector2(left + width, 1 - top - height)
        };
    }

    //-------------------------------------------------------------------------
    void refreshColor()
    {
        Color[] colors = this.myMesh.colors;

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = this.BaseColor;
        }

        this.myMesh.colors = colors;
    }

    //-------------------------------------------------------------------------
    void checkTexture()
    {
        Material[] materials = this.GetComponent<MeshRenderer>().materials;
       
        this.validTextureFlag = true;

        this.texture = null;

        if (materials.Length == 0)
        {
            // An empty material list is logged as an error, and the polygon is hidden at the end
            // of the rebuild.
            Debug.LogError("material is null !!!");
            this.validTextureFlag = false;
            return;
        }

        // The first non-null material with a main texture supplies the texture.
        this.validTextureFlag = false;

        foreach (Material material in materials)
        {
            if (material == null)
            {
                continue;
            }

            if (material.mainTexture != null)
            {
                this.texture = material.mainTexture;
                this.validTextureFlag = true;
                break;
            }
        }
    }

    //-------------------------------------------------------------------------
    public void SetMaterial(Material i_m)
    {
        this.gameObject.GetComponent<MeshRenderer>().material = i_m;
    }

    //-------------------------------------------------------------------------
    // add v.4.4.0 コンポーネントを取ってでテクスチャを設定する
    public void ChangeTexture(Texture tex)
    {
        if (tex != null)
        {
            // Each call logs the incoming texture's name.
            Debug.Log("tex.name = " + tex.name);
        }

        // Renderer.materials returns this renderer's own material instances, so only this object's
        // textures change. DirtyFlag is not raised, so the UVs follow the new texture at the next
        // rebuild.
        Material[] materials = this.GetComponent<MeshRenderer>().materials;

        if (materials.Length == 0)
        {
            return;
        }

        foreach (Material material in materials)
        {
            if (material == null)
            {
                continue;
            }
            material.mainTexture = tex;
        }
    }
}
