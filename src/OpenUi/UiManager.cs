/*
 * Keeps the windows and modals of a UiManagerSetting by their types. ChangeWindow shows the given
 * window and hides the others; ShowModal and HideModal show and hide one modal.
 */
using System.Collections.Generic;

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
