/*
 * A window of a UiManager<TWindow, TModal>: the manager finds it by windowType and shows one
 * window at a time.
 */
namespace OpenUi
{
    public class Window<TWindow, TModal> : ViewBase
    {
        public TWindow windowType;
    }
}
