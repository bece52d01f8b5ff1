/// <summary>
/// Presence of another player; only InGame means the player cannot answer right now.
/// </summary>
public enum AvailabilityStatus
{
    Offline,//не в игре    
    Online,//в игре, не в бою
    InQueue,//в игре, в очереди на бой
    InGame//в бою, то бишь сейчас нельзя ответить
}
