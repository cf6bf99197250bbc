/*
 * Lists sample modal kinds: pop-up, notification and coin modal.
 */
namespace OpenUi
{
    public enum SampleModalType
    {
        SamplePopUp,
        SampleNotif,
        coinModal,
    }
}
