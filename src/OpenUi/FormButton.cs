/*
 * A button tagged with a FormButtonTypes value set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
namespace OpenUi{
	public class FormButton :ODButton {

		public FormButtonTypes formButtonType;
	}
}
