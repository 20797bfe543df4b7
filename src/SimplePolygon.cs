/*
 * Builds and owns a textured quad with four vertices. Its size comes from TextureSourceWidth and
 * TextureSourceHeight, its UVs from a pixel rectangle in the first material that has a main
 * texture, and its color is one uniform vertex color. calculateParams rebuilds all of this in a
 * fixed order: on awake, on every frame in edit mode, and in play mode whenever DirtyFlag is set,
 * checked in both Update and LateUpdate. LateUpdate then clears DirtyFlag and applies visible to
 * the Renderer, and OnDestroy releases the mesh. Setters such as SetGrayOut only change fields and
 * raise DirtyFlag.
 */
using UnityEngine;


/// <summary>
/// Later GetComponent calls for MeshRenderer and MeshFilter rely on these components being present.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class SimplePolygon : LocalMono
{
    /// <summary>
    /// Defaults to false; this class only ever clears it, when no texture is found, and LateUpdate
    /// copies it to the Renderer.
    /// </summary>
    public bool visible { get; set; }
    public bool DirtyFlag { get; set; }

    public Color BaseColor = Color.white;     // color by meshcolor

    /// <summary>
    /// Pixel rectangle sampled from the texture; the top offset is measured from the texture's top
    /// edge, because the UVs use 1 - top.
    /// </summary>
    public int TextureSourceLeft = 0;
    public int TextureSourceTop = 0;
	public int TextureSourceWidth = 0;
	public int TextureSourceHeight = 0;
	
	public bool IsMeshCollider = false;

    //-------------------------------------------
    Mesh myMesh;
    /// <summary>
    /// Set by checkTexture; false hides the polygon at the next rebuild.
    /// </summary>
    bool validTextureFlag;
    Texture texture;

    //-------------------------------------------
    protected override void onAwake()
    {
        base.onAwake();

        // Clearing the mesh makes calculateParams create a fresh one.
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
        // The alpha is always stored; before any mesh exists it takes effect at the first rebuild.
        this.BaseColor.a = a;
        if (this.myMesh == null)
        {
            return;
        }

        this.refreshColor();

        this.myMesh.RecalculateBounds();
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
            this.myMesh.name = "SimplePolygon2";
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

        this.myMesh.RecalculateBounds();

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
        this.myMesh.vertices = new []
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


        // For a 256×256 texture with left 64, top 0, width 64 and height 32, u runs from 0.25 to
        // 0.5 and v from 1 down to 0.875.
        float top = (float)this.TextureSourceTop / (float)this.texture.height;
        float left = (float)this.TextureSourceLeft / (float)this.texture.width;

        float width = (float)this.TextureSourceWidth / (float)this.texture.width;
        float height = (float)this.TextureSourceHeight / (float)this.texture.height;


        this.myMesh.uv = new []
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

        // The first non-null material with a main texture supplies the texture; an empty material
        // list or no textured material leaves the flag false.
        this.validTextureFlag = true;

        this.texture = null;

        if (materials.Length == 0)
        {
            this.validTextureFlag = false;
            return;
        }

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
    // add v.4.4.0 コンポーネントを取ってでテクスチャを設定する
    public void ChangeTexture(Texture tex)
    {
        // Renderer.materials returns this renderer's own material instances, so only this object's
        // textures change. DirtyFlag is not raised, so the UVs follow the new texture's size at
        // the next rebuild.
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

    //-------------------------------------------------------------------------
    public void SetMaterial(Material i_m)
    {
        this.gameObject.GetComponent<MeshRenderer>().material = i_m;
    }

    //-------------------------------------------------------------------------
    public void SetLocalPosition(float x, float y)
    {
        //ローカル設定
        Vector3 pos = this.transform.localPosition;
        pos.x = x;
        pos.y = y;
		this.transform.localPosition = pos;
    }

    //-------------------------------------------------------------------------
    public void SetLocalPosition(Vector2 v)
    {
        //ローカル設定
        Vector3 pos = this.transform.localPosition;
        pos.x = v.x;
        pos.y = v.y;
        this.transform.localPosition = pos;
    }

    //-------------------------------------------------------------------------
    //x,yの位置を数値で返す
	public Vector3 GetLocalPosition()
	{
		return this.transform.localPosition;		
	}
	
    //-------------------------------------------------------------------------
    // グローバル設定
    public void SetGrobalPosition(float x, float y)
    {
        //グローバル設定
        Vector3 pos = this.transform.position;
        // Only x and y are replaced; z keeps its current world value.
        pos.x = x;
        pos.y = y;
        this.transform.position = pos;
    }

    //-------------------------------------------------------------------------
    // グローバル設定
    public void SetGrobalPosition(Vector2 v)
    {
        //グローバル設定
        Vector3 pos = this.transform.position;
        pos.x = v.x;
        pos.y = v.y;
        this.transform.position = pos;
    }

    //-------------------------------------------------------------------------
    //x,yの位置を数値で返す
    public Vector3 GetGrobalPosition()
    {
        return this.transform.position;
    }


    //-------------------------------------------------------------------------
    // グレーアウトさせる
    public void SetGrayOut(bool b)
    {
        // Gray-out uses 0.4 gray, otherwise white; both are opaque, so an alpha set by SetAlpha is
        // replaced by 1.
        Color col = new Color();

        if (b)
        {
            col.r = 0.4f;
            col.g = 0.4f;
            col.b = 0.4f;
            col.a = 1.0f;
        }
        else
        {
            col.r = 1.0f;
            col.g = 1.0f;
            col.b = 1.0f;
            col.a = 1.0f;
        }

        this.BaseColor = col;
        // The new color reaches the vertices at this frame's rebuild.
        this.DirtyFlag = true;
    }
}
