/*
 * A modal of a UiManager: the manager finds it by modalType; it is shown over the window and hidden
 * with ViewBase.Hide(onHidden).
 */
namespace OpenUi
{
    public class Modal<TModal> : ViewBase
    {
        public TModal modalType;
    }
}
