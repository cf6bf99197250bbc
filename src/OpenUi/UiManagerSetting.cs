/*
 * The views a UiManager manages: its windows (each a Window<TWindow, TModal>) and its modals (each
 * a Modal<TModal>), as set in the Inspector.
 */
using System;
using System.Collections.Generic;

namespace OpenUi
{
    [Serializable]
    public class UiManagerSetting
    {
        public List<ViewBase> windows = new List<ViewBase>();
        public List<ViewBase> modals = new List<ViewBase>();
    }
}
