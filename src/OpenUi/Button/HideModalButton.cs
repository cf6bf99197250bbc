/*
 * On press, hides the configured modal through the UI manager that SampleUiManager assigns, or
 * only logs when no manager is set.
 */
using UnityEngine;

namespace OpenUi.Button
{
	public class HideModalButton :ODButton {

		[SerializeField]
		private SampleModalType modalType;


		internal UiManager<SampleWindowType, SampleModalType> uiManager;

		protected override void Pressed()
		{
			base.Pressed();

			if (uiManager != null)
			{
				uiManager.HideModal(modalType);
			}
			else
			{
				Debug.Log("Uimanager is not set");
			}
		}

	}
}
