/*
 * Panel component that finds its child polygons and its Hour, Minute and Second digit displays by
 * name on awake, then makes the polygons visible. Its methods change the destination icon, toggle
 * the main parts and give several parts one shared material. The digit displays are exposed as
 * properties for other code to drive.
 */
using UnityEngine;
using LocalExt;

public class HakenPartsCode : LocalMono
{
    SimplePolygon bg;
    SimplePolygon ikisaki;

    // 帰ってくるまでののこり時間
    public NokorijikanDigit3Code Hour { get; set; }
    public NokorijikanDigit3Code Minute { get; set; }
    public NokorijikanDigit3Code Second { get; set; }


    public SimplePolygon Yobimodosu { get; set; }
    public SimplePolygon Hirottamono { get; set; }

    SimplePolygon col1;
    SimplePolygon col2;
    SimplePolygon downPanel;
    /// <summary>
    /// Each visibility change here is paired with DirtyFlag = true, as these components do whenever
    /// they change a polygon.
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();
        this.bg = this.GetComponentFromChildren<SimplePolygon>("Bg");
        this.ikisaki = this.GetComponentFromChildren<SimplePolygon>("Ikisaki");
        this.ikisaki.visible = true;
        this.ikisaki.DirtyFlag = true;
        this.Yobimodosu = this.GetComponentFromChildren<SimplePolygon>("Yobimodosu");
        this.Yobimodosu.visible = true;
        this.Yobimodosu.DirtyFlag = true;
        this.Hirottamono = this.GetComponentFromChildren<SimplePolygon>("Hirottamono");
        this.Hirottamono.visible = true;
        this.Hirottamono.DirtyFlag = true;
        this.downPanel = this.GetComponentFromChildren<SimplePolygon>("DownPanel");
        this.downPanel.visible = true;
        this.downPanel.DirtyFlag = true;
        this.Hour = this.GetComponentFromChildren<NokorijikanDigit3Code>("Hour");
        this.Minute = this.GetComponentFromChildren<NokorijikanDigit3Code>("Minute");
        this.Second = this.GetComponentFromChildren<NokorijikanDigit3Code>("Second");
        this.col1 = this.GetComponentFromChildren<SimplePolygon>("Col1");
        this.col1.visible = true;
        this.col1.DirtyFlag = true;
        this.col2 = this.GetComponentFromChildren<SimplePolygon>("Col2");
        this.col2.visible = true;
        this.col2.DirtyFlag = true;
        // Runs after every lookup, so bg and the button polygons are set when its null checks run.
        this.setVisible(true);
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    /// <summary>
    /// Picks the destination image by moving the texture source top in steps of 50 from 281:
    /// destination 0 reads from 281 and destination 2 from 381.
    /// </summary>
    public void SetIkisaki(int ikisakiNo)
    {
        this.ikisaki.TextureSourceTop = 281 + ikisakiNo * 50;
        this.ikisaki.DirtyFlag = true;
    }


    /// <summary>
    /// Returns false without changing anything if bg, Yobimodosu or Hirottamono is missing;
    /// ikisaki, the down panel, col1, col2 and the digits are untouched.
    /// </summary>
    public bool setVisible(bool b)
    {
        if (this.bg == null)
            return false;
        if (this.Yobimodosu == null)
            return false;
        if (this.Hirottamono == null)
            return false;

        this.bg.visible = b;
        this.Yobimodosu.visible = b;
        this.Hirottamono.visible = b;

        this.bg.DirtyFlag = true;
        this.Yobimodosu.DirtyFlag = true;
        this.Hirottamono.DirtyFlag = true;


        return true;
    }

    /// <summary>
    /// Only Yobimodosu, Hirottamono and ikisaki take the material; bg, the down panel, col1 and
    /// col2 keep theirs.
    /// </summary>
    public void SetMaterial(Material mat)

    {
        this.Yobimodosu.SetMaterial(mat);
        this.Hirottamono.SetMaterial(mat);
        this.ikisaki.SetMaterial(mat);
    }
}
