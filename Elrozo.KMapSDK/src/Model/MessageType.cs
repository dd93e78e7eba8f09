/*
 * Categorizes a message as none, information, error, warning or question.
 */
namespace Elrozo.KMapSDK.Model
{
    public enum MessageType
    {
        None,
        Information,
        Error,
        Warning,
        Question
    }
}
