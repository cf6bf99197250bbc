/*
 * Keeps the windows and modals of a UiManagerSetting by their types. ChangeWindow shows the given
 * window and hides the others; ShowModal and HideModal show and hide one modal. A sample manager
 * hands itself to the window and modal buttons inside its views.
 */
using System.Collections.Generic;
using System.Linq;

namespace OpenUi
{
    public class UiManager<TWindow, TModal>
    {
        private readonly Dictionary<TWindow, Window<TWindow, TModal>> windows = new Dictionary<TWindow, Window<TWindow, TModal>>();
        private readonly Dictionary<TModal, Modal<TModal>> modals = new Dictionary<TModal, Modal<TModal>>();

        public UiManager(UiManagerSetting setting)
        {
            foreach (ViewBase view in setting.windows)
            {
                Window<TWindow, TModal> window = (Window<TWindow, TModal>)view;
                windows[window.windowType] = window;
            }
            foreach (ViewBase view in setting.modals)
            {
                Modal<TModal> modal = (Modal<TModal>)view;
                modals[modal.modalType] = modal;
            }
            // The sample's window and modal buttons inside these views act on this manager.
            UiManager<SampleWindowType, SampleModalType> sample = this as UiManager<SampleWindowType, SampleModalType>;
            if (sample == null)
                return;
            foreach (ViewBase view in setting.windows.Concat(setting.modals))
            {
                foreach (ChangeWindowButton button in view.GetComponentsInChildren<ChangeWindowButton>(true))
                    button.uiManager = sample;
                foreach (ShowModalButton button in view.GetComponentsInChildren<ShowModalButton>(true))
                    button.uiManager = sample;
                foreach (Button.HideModalButton button in view.GetComponentsInChildren<Button.HideModalButton>(true))
                    button.uiManager = sample;
            }
        }

        public void ChangeWindow(TWindow type)
        {
            Window<TWindow, TModal> shown = windows[type];
            foreach (Window<TWindow, TModal> window in windows.Values)
            {
                if (window != shown)
                    window.Hide(null);
            }
            shown.Show(null);
        }

        public void ShowModal(TModal type)
        {
            modals[type].Show(null);
        }

        public void HideModal(TModal type)
        {
            modals[type].Hide(null);
        }
    }
}
