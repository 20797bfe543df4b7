/*
 * Shows tutorial and help dialogs built from the tutorial data rows for an id, and records in the
 * user's save data which tutorials have been seen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialCode : LocalMono {

	private SystemScene systemScene = null;
	private MesWin07Component mesWin07 = new MesWin07Component();

	protected override void onUpdate() {
		base.onUpdate();
	}

	protected override void onAwake() {
		base.onAwake();
		this.systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
	}

	public bool OpenTutorialDialog(UserData userData, string tutorialId, Action onFinish, bool forceDispFlg = false ) {
		return ( this.OpenTutorialTypeDialog(userData, tutorialId, onFinish, false, forceDispFlg) );
	}

	public bool OpenHelpDialog(UserData userData, string tutorialId, Action onFinish, bool forceDispFlg = false ) {
		return ( this.OpenTutorialTypeDialog(userData, tutorialId, onFinish, true, forceDispFlg) );
	}

	/// <summary>
	/// Returns false and opens nothing when the tutorial's seen flag is set and forceDispFlg is
	/// false; otherwise it fills the page dialog and returns true. The seen flag is set only when
	/// the dialog closes. onFinish is invoked directly at that point, so it must not be null.
	/// </summary>
	public bool OpenTutorialTypeDialog(UserData userData, string tutorialId, Action onFinish, bool isHelp, bool forceDispFlg = false ) {
		int tutoNo = AppHelper.GetTutorialNum(tutorialId);
		if(forceDispFlg == false && userData.TutorialSaveData[tutoNo] == true) { return(false); }
		
		this.mesWin07.Clear();

		List<TutorialData> tutoList = this.systemScene.TutorialDataListProp.GetData(tutorialId); 
		for(int i=0; i<tutoList.Count; i++) {
			TutorialData data = tutoList[i];
			// Type 0 adds text, 1 adds an image with its rectangle, and 2 adds an animation; rows
			// of any other type are skipped.
			if(data.Type == 0) { MesWin07Component.AddText(data.Val1, data.StartLine, data.LineNum, data.Phase); }
			else if(data.Type == 1) { MesWin07Component.AddImg(data.Val1, data.StartLine, data.LineNum, data.Left, data.Top, data.W, data.H, data.Phase); }
			else if(data.Type == 2) { MesWin07Component.AddAnim(data.Val1, data.StartLine, data.LineNum, data.Phase); }
		}
		
		MesWin07Component.DialogType type = MesWin07Component.DialogType.Tutorial;
		if(isHelp == true) { type = MesWin07Component.DialogType.TutorialHelp; }
		
		MesWin07Component.OpenPageDialog(this, () => {
			this.mesWin07.Clear();
			userData.TutorialSaveData[tutoNo] = true;
			onFinish.Invoke();
		}, type );

		return(true);
	}
}
