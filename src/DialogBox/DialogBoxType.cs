/*
 * Dialog kinds numbered from 1, so INFO is 1 and QUIT is 5.
 */
namespace DialogBox
{
    public enum DialogBoxType
    {
        INFO = 1,
        YES_NO,
        PURCHASE,
        UNSUBSCRIBE,
        QUIT
    }
}
