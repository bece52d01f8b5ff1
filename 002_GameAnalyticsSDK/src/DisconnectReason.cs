/// <summary>
/// Reasons a connection ended, numbered implicitly from 0 (Logout) to 9 (MissingLoginTypeArgument).
/// </summary>
public enum DisconnectReason
{
    Logout,
    WrongPassword,
    ServerError,
    NeedReconnect,
    NetworkError,
    VersionMismatch,
    AnotherClientLoggined,
    TechnicalWork,
    CatalogsLoadingError,
    MissingLoginTypeArgument
}
