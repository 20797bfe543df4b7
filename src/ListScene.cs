using UnityEngine;

public class ListScene : LocalMono
{
    public ListScene()
    {
    }


    protected override void onStart()
    {
        base.onStart();
    }

    // ReSharper disable once InconsistentNaming
    protected override void onUpdate()
    {
        base.onUpdate();
        // Runs after the base per-frame update, passing this scene's name as a literal string.
        MouseProcess("ListScene");
    }
}
