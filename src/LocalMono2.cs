/*
 * Base component that turns a dirty flag into one onRedraw call. SetDirtyFlag marks the flag, and
 * whichever comes first, the next playing update or late update, clears it and redraws. onInit
 * runs once from onAwake, while in the editor both onInit and onRedraw run on every editor update
 * regardless of the flag.
 */
using UnityEngine;
using LocalExt;

public class LocalMono2 : LocalMono
{
    bool _dirtyFlag = false;
    protected virtual bool dirtyFlag{
        get { return _dirtyFlag; }
        set { _dirtyFlag = value; }
    }

    public void SetDirtyFlag()
    {
        this.dirtyFlag = true;
    }

    protected virtual void onInit(){
    }
    protected virtual void onRedraw(){
    }

    protected override void onAwake()
    {
        base.onAwake();
        this.onInit();
    }

    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying ();
        if (this.dirtyFlag)
        {
            this.dirtyFlag = false;
            this.onRedraw();
        }
    }

    protected override void onLateUpdatePlaying() {
        base.onLateUpdatePlaying();
        if (this.dirtyFlag)
        {
            this.dirtyFlag = false;
            this.onRedraw();
        }
    }

    protected override void onEditorUpdate()
    {
        base.onEditorUpdate();
        this.onInit();
        this.onRedraw();
    }

};
