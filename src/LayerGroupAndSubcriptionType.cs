/// <summary>
/// Default is 0; the rest follow in declaration order.
/// </summary>
public enum LayerGroup
{
    Default, Backgroud, Item, UILayer, UIFront
}

/// <summary>
/// 铂金会员类型
/// </summary>
public enum SubcriptionType
{
    ///一カ月
    OneMonth,
    ///一週間
    OneWeek,
    ///一年
    OneYear
}
