/*
 * Message dialog kinds passed to IDialogs.MessageDialog, which returns a nullable bool as the
 * user's answer.
 */
namespace DLReader.Presentation.Interfaces 
{
    /// <summary>
    /// Message dialog types.
    /// </summary>
    public enum MessageDialogs 
    {
        PasswordFailed,
        BookTypeWrong,
        AskBookOpen,
        NeedActivation,
        AccountJoiningSuccess,
        InternetProblem
    }
}
