/// <summary>
/// Holds a response body together with a BackendError and a user-facing message for that error. The
/// constructor and SetError both derive the message from GetDefaultTextForError unless SetError is
/// given explicit text, and Success is true only when the error is None. Subclasses call SetError
/// to replace the transport result with their own verdict.
/// </summary>
public class HttpResponse
{
    public readonly string Content;

    private BackendError m_error = BackendError.Unknown;
    private string m_errorMessage;

    public HttpResponse(string content, BackendError error)
    {
        Content = content;
        m_error = error;
        m_errorMessage = GetDefaultTextForError(m_error);
    }

    public virtual bool Success { get { return Error == BackendError.None; } }

    public BackendError Error { get { return m_error; } }
    public string ErrorMessage { get { return m_errorMessage; } }

    protected void SetError(BackendError newError, string errorMessage = null)
    {
        m_error = newError;
        // A null message falls back to the default text for the new error, so ErrorMessage matches
        // the error unless a caller supplied text.
        m_errorMessage = errorMessage ?? GetDefaultTextForError(m_error);
    }

    public static string GetDefaultTextForError(BackendError error)
    {
        string errorMessage = string.Empty;
        // None maps to an empty string; ParsingFailed and WrongVersion share the update prompt,
        // the two session errors share the logged-out text, and any unlisted value gets the
        // generic message.
        switch (error)
        {
            case BackendError.None:
                break;

            case BackendError.InternetConnectionFailed:
                errorMessage = "Connect to the Internet and try again."; // Offline indication expected
                break;

            case BackendError.BackendServerUnresponsive:
                errorMessage = "The game server is not responding, please try again later."; // Offline indication expected
                break;

            case BackendError.ParsingFailed:
            case BackendError.WrongVersion:
                errorMessage = "You need to update this app before you can play online.";
                break;

            case BackendError.InvalidSessionOrPlayer:
            case BackendError.InvalidatedSession:
                errorMessage = "This game session has been logged out by the server. " +
                    "Please check if you are playing from more than one device. " +
                    "You can only play with one device at a time.";
                break;

            case BackendError.Unknown:
            default:
                errorMessage = "There was an error communicating with the server. " +
                    "You can play Pass and Play games, or try again later.";
                break;
        }
        return errorMessage;
    }
}
