/// <summary>
/// Holds a game ID and version name, defaulting to -1 and "VersionNotSet".
/// </summary>
public class OpacityConstantsData
{
    public int	m_GameID;
    public string	m_GameVersion;

    public OpacityConstantsData()
    {
        m_GameID = -1;
        m_GameVersion = "VersionNotSet";
    }
}
