/*
 * On press, shows the configured modal through the UI manager that SampleUiManager assigns, or
 * only logs when no manager is set.
 */
using UnityEngine;

namespace OpenUi
{
	public class ShowModalButton :ODButton {


		[SerializeField]
		private SampleModalType modalType;


		internal UiManager<SampleWindowType, SampleModalType> uiManager;

		protected override void Pressed()
		{
			base.Pressed();

			if (uiManager != null)
			{
				uiManager.ShowModal(modalType);
			}
			else
			{
				Debug.Log("Uimanager is not set");
			}
		}

	}
}
