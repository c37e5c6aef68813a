/// <summary>
/// Lists the two game play modes, Classic and Timer.
/// </summary>
public enum GamePlayMode
{
    Classic,
    Timer
}
