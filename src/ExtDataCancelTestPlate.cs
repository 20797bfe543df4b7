/*
 * Loads a plate icon texture through the external asset bundle loader and applies it to the
 * PlateIcon polygon. StartLoad cancels any load still held in currentExtResourceLoader before it
 * starts another, and the completion callback sets the texture and drops the reference. Plate
 * number 2 starts a second load right after the first. Its first request therefore gets IsCanceled
 * set whenever that request has not yet completed and cleared the reference.
 */
using UnityEngine;
using LocalExt;
using System;

public class ExtDataCancelTestPlate : LocalMono {

	private string IconPath = String.Empty; 
	private SimplePolygon icon;
	public int TestNo;

	private ResourceLoader<Texture> currentExtResourceLoader = null;


	protected override void onAwake() {
		base.onAwake();

		this.icon = this.GetComponentFromChildren<SimplePolygon>("PlateIcon");
		this.icon.visible = true; this.icon.DirtyFlag = true;
	}

	public void StartLoad() {
		IconPath = "common/Food/thm/thm_r_ex_stuff_008.png.unity3d";

		if(ExternalDataLoader.GetIsUseExtData(IconPath) == true) {

			// Marks the earlier request canceled before its reference is overwritten and lost.
			if(this.currentExtResourceLoader != null) {
				this.currentExtResourceLoader.IsCanceled = true;
				this.currentExtResourceLoader = null;
			}
			
			Debug.Log("131118_StartLoading/" + IconPath + " PlateY/" + this.gameObject.transform.localPosition.y + " No/" + this.TestNo);


			currentExtResourceLoader = SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
				SystemScene.ForCoroutineObj, 
				IconPath, 
				(Texture arg)=>{
					this.setupIcon(arg);
					currentExtResourceLoader = null;
				},
				"PecipePlateComponent"+TestNo
			);
		}


		if(this.TestNo == 2) {
			IconPath = "common/Food/thm/thm_r_ex_stuff_009.png.unity3d";

			// If external data does not apply to the second path, the first load is left running.
			if(ExternalDataLoader.GetIsUseExtData(IconPath) == false) { return; }

			if(this.currentExtResourceLoader != null) {
				this.currentExtResourceLoader.IsCanceled = true;
				this.currentExtResourceLoader = null;
			}
			
			Debug.Log("131118_StartLoading/" + IconPath + " PlateY/" + this.gameObject.transform.localPosition.y + " No/" + this.TestNo);


			currentExtResourceLoader = SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
				SystemScene.ForCoroutineObj, 
				IconPath, 
				(Texture arg)=>{
					this.setupIcon(arg);
					currentExtResourceLoader = null;
				},
				"PecipePlateComponent"+TestNo
				);
		}
	}

	protected override void onStart() {	
		base.onStart();
	}

	protected override void onUpdate() {	
		base.onUpdate();
	}

	public void setupIcon(Texture tex) {
		Debug.Log("131118_Loaded/TexName = " + tex.name + " PlateY/" + this.gameObject.transform.localPosition.y + " No/" + this.TestNo);

		this.icon.ChangeTexture(tex);
		this.icon.visible = true;
		this.icon.DirtyFlag = true;		
		
	}

}
