/// <summary>
/// 本地排行榜.
/// </summary>
public class SyvolinLocalLeaderboard
{
}
