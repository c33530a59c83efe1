/// <summary>
/// Picks both the sort key and the content controller shown. TopWin sorts by
/// statistic.totalMillionaires.
/// </summary>
public enum RankType
{
    TopMoney,
    TopLevel,
    TopWin
}
