/*
 * On press, logs the target window and switches to it through the UI manager that SampleUiManager
 * assigns. Without a manager it only logs.
 */
using UnityEngine;

namespace OpenUi
{
	public class ChangeWindowButton:ODButton
	{

		[SerializeField]
		private SampleWindowType windowType;


		internal UiManager<SampleWindowType, SampleModalType> uiManager;

		protected override void Pressed()
		{
			base.Pressed();

			Debug.Log("Showing window: " + windowType);
			if (uiManager != null)
			{
				uiManager.ChangeWindow(windowType);
			}
			else
			{
				Debug.Log("Uimanager is not set");
			}

		}
		
	}
}
