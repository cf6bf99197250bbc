/*
 * A UI manager for the sample's window and modal enums. When it is constructed, it assigns itself
 * to the window and modal buttons nested in its windows and modals.
 */
using System.Linq;
using UnityEngine;
using OpenUi;
public class SampleUiManager : UiManager<SampleWindowType,SampleModalType>
{

	public SampleUiManager(UiManagerSetting setting):base(setting)
	{
		// The sample's window and modal buttons inside these views act on this manager.
		foreach (ViewBase view in setting.windows.Concat(setting.modals))
		{
			// Passing true includes inactive children, so buttons inside hidden windows and modals
			// are wired too.
			foreach (ChangeWindowButton button in view.GetComponentsInChildren<ChangeWindowButton>(true))
				button.uiManager = this;
			foreach (ShowModalButton button in view.GetComponentsInChildren<ShowModalButton>(true))
				button.uiManager = this;
			foreach (OpenUi.Button.HideModalButton button in view.GetComponentsInChildren<OpenUi.Button.HideModalButton>(true))
				button.uiManager = this;
		}
	}
}
