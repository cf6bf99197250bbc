/*
 * Routes the sibling UI Button's click to the virtual Pressed, which subclasses override. Awake
 * throws if no Button component is present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OpenUi
{
	public class ODButton :ViewBase
	{
		private UnityEngine.UI.Button button;

		protected override void Awake()
		{
			base.Awake();
			button = GetComponent<UnityEngine.UI.Button>();
			button.onClick.AddListener(Pressed);
		}

		protected virtual void Pressed()
		{

		}

		public ODButton()
		{
		}

	}
}
