/*
 * A LocalMono scene whose hooks only forward to the base class and add no behaviour of their own.
 */
using UnityEngine;

public class DummyScene : LocalMono {
	protected override void onAwake(){
		base.onAwake();
	}
	
	protected override void onStart() {
		base.onStart();
	}
	
	protected void setupTitle(){
	}

	protected override void onUpdate(){
		base.onUpdate();
	}
}
