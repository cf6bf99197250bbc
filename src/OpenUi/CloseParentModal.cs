/*
 * On press, hides the Modal component on its immediate parent object.
 */
using UnityEngine;

namespace OpenUi
{
	public class CloseParentModal : FormButton {

		protected override void Pressed()
		{
			base.Pressed();

			transform.parent.GetComponent<Modal<SampleModalType>>().Hide(null);
		}
		
	}
}
