/*
 * Finds the two child plates RecipePlate1 and RecipePlate2, numbers them 1 and 2, and starts each
 * plate's icon load once a fade-in has been prepared.
 */
using UnityEngine;
using LocalExt;

public class ExtDataCancelTest : LocalMono {

	private const int plateNum = 2;
	private ExtDataCancelTestPlate[] plate = new ExtDataCancelTestPlate[plateNum];


	protected override void onAwake() {
		base.onAwake();
	}

	protected override void onStart() {	
		base.onStart();

		SystemScene.fpp.PrepareFadeInState(()=>{});

		for(int i=0; i<plateNum; i++) { 
			int num = i+1;
			this.plate[i] = this.GetComponentFromChildren<ExtDataCancelTestPlate>("RecipePlate"+num);
		}


		// Both plates are looked up before any load starts.
		for(int i=0; i<plateNum; i++) { 
			this.plate[i].TestNo = i+1;
			this.plate[i].StartLoad();
		}
	}

	
	protected override void onUpdate() {		
		base.onUpdate();
	}

}
