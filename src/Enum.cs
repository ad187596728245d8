/// <summary>
/// 视图类形
/// </summary>
public enum ViewType
{
    /// <summary>
    /// UNKNOWN is the first member, so a default ViewType value reads as UNKNOWN.
    /// </summary>
    UNKNOWN,
    CuttingGame,
    ChallengeView, 
    ChooseChapter, 
    DailyGiftView, 
    DressingView, 
    FailView, 
    LotteryView, 
    MainView, 
    PauseView, 
    RateUsView, 
    SettingView, 
    ShopView, 
    SaleView,
    VictoryView,
    LoginBonusView,
    DailyChallengeView,
    SubscriptionView
}


/// <summary>
/// 货物类型.
/// </summary>
public enum GoodsType
{
    NoVanish = 0,
	Vanish = 1,
	AnotherLayer = 2,
    /// <summary>
    /// NoSliceComponent has no explicit value and follows AnotherLayer, so it equals 3.
    /// </summary>
    NoSliceComponent
}


/// <summary>
/// 物品类型.
/// </summary>
public enum ItemType
{
	/// <summary>
	/// Each value is set explicitly, so reordering these members keeps every name's number from 0
	/// to 4.
	/// </summary>
	UNKNOWN = 0,
	Face = 1,
	Hat = 2,
    Character = 3,
    Knife = 4
}


/// <summary>
/// 建议点击事件
/// </summary>
public enum RotationFastSetting
{
    NULL,
    ButtonShake,
}

/// <summary>
/// 皮肤节点出现方向或消失方向
/// </summary>
public enum SkinNodeTurnType
{
    Right2Left,
    Left2Right
}
/// <summary>
/// Declared order gives Playing 0, Victory 1, Fail 2, Preparing 3 and Created 4, so
/// default(PlayState) is Playing.
/// </summary>
public enum PlayState {
    Playing,    Victory,    Fail,   Preparing,  Created
}


public enum SearchType 
{
    Belong,     
    NotBelong,
    IsEternal,
    IsVIPOnly,
    IsSimpleItem,
    IsHat,
    IsGlass,
    IsNose,
    IsEar,
    IsCharacter,
    IsKnife
}

/// <summary>
/// 切割类型.
/// </summary>
public enum Slice2DType
{
	/// <summary>
	/// Undefined comes first, so an unassigned Slice2DType reads as Undefined.
	/// </summary>
	Undefined,
	Linear,
	LinearCut,
	Complex,
	ComplexCut,
	ComplexTracked,
	Point,
	Polygon,
	Explode,
	ExplodeByPoint,
	ExplodeInPoint
}


public enum Slice2DLayerType
{
	All,
	Selected
}


public enum TweenButtonStyle { simpleStyle,}
public enum FlipMode
{
	RightToLeft, LeftToRight
}

public enum E_imgPathType
{
	spineSkin,
	uiSkin,
	headIcon,
	hint
}
