/*
 * Lists form button kinds; close is the only member.
 */
namespace OpenUi
{
    public enum FormButtonTypes
    {
        close,
    }
}
