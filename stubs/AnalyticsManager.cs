// Stand-in for the analytics service: it sends nothing. A plain object, so `instance` exists
// without any scene object.
public class AnalyticsManager
{
    public static readonly AnalyticsManager instance = new AnalyticsManager();

    public void OnEndGame(Table table, bool isWin)
    {
    }
}
