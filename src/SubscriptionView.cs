/*
 * Shows one of two subscription panels when the view opens: the "Subcription" panel if IsClick was
 * set beforehand, otherwise the "PushSubcription" panel, whose plan group is picked from the
 * configured Subtype. Each panel's buy button raises a commit event, sets both AdTools pause flags
 * and logs a click with the current subViewType. The first quit press hides the shown panel and,
 * for users who are not unlocked, swaps in the "NoSubcription" panel; the next press closes the
 * view. CloseView clears IsClick and the first-click flag, so the next opening starts over.
 */
using Assets.SimpleLocalization;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ConfigSettings;
using UnityEngine.Events;

public class SubscriptionView : BaseView<SubscriptionView>
{
	/// <summary>
	/// True until quit is pressed once in this showing; it decides whether quit swaps panels or
	/// closes.
	/// </summary>
	private bool isFirstClick = true;
	private bool isClick;

	public override ViewType View => ViewType.SubscriptionView;

	private Button quitButton;

	/// <summary>
	/// Records which panel is showing and is sent as the analytics tag with click events.
	/// </summary>
	public SubViewType subViewType;

	public SubViewPostionType subViewPostionType;

	protected override void InitView()
	{
		PopView();
		// The returned path is captured by the quit handler, so quit hides the same panel that was
		// shown.
		var currentNode = SwitchDifferentSubscription();
		// Found by scene-wide name search rather than FindFirst, so the quit button lives outside
		// the view's own lookup paths.
		quitButton = GameObject.Find("SubscriptionView_ui").transform.Find("QuitBtn").GetComponent<Button>();
		quitButton.onClick.AddListener(
			() =>
			{
                QuitBtnClick(currentNode);
			}
		);
		
        InitNoSubcriptionUIListener();
	}

    /// <summary>
    /// Read only in InitView, so callers must set it before the view opens to get the "Subcription"
    /// panel.
    /// </summary>
    public bool IsClick { get => isClick; set => isClick = value; }




    private string SwitchDifferentSubscription()
    {
        var node = string.Empty;
        if (IsClick)
        {
            node = "Subcription";
            InitSubcriptionUIListener();
			subViewType = SubViewType.sub1;
        }
        else
        {
            node = "PushSubcription";
            string nodeLevel = InitPushSubcriptionType();
			InitPushSubcriptionUIListener(nodeLevel);
			subViewType = SubViewType.sub2;
        }
		var item1TextIcon = FindFirst($"{node}/SubcriptionNoticeText/Text3Icon");
		var item2TextIcon = FindFirst($"{node}/SubcriptionNoticeText/Text4Icon");
		// Only a setting of exactly 1 shows the icon; any other value hides it.
		if(Configs.instance.gameSetting.VIPFreeHint == 1){
			item1TextIcon.gameObject.SetActive(true);
		}else{
			item1TextIcon.gameObject.SetActive(false);
		}
		if(Configs.instance.gameSetting.VIPFreeRole == 1){
			item2TextIcon.gameObject.SetActive(true);
		}else{
			item2TextIcon.gameObject.SetActive(false);
		}
        FindFirst(node).gameObject.SetActive(true);
		return node;
    }

    private void QuitBtnClick(string node)
    {
        if (isFirstClick)
        {
            FindFirst(node).gameObject.SetActive(false);
            isFirstClick = false;
            // Unlocked users never see the fallback panel; the first quit closes the view at once.
            if (MyUserData.Instance.IsUnlockUser){
                CloseView();
				return;
			}
            FindFirst("NoSubcription").gameObject.SetActive(true);
			this.subViewType = SubViewType.nosub;
			MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.nosub, SubViewOperationType.show, this.subViewPostionType);
        }
        else
        {
            CloseView();
        }
        
    }

    

	/// <summary>
	/// The plan sent on commit; set by InitPushSubcriptionType and by the toggles, otherwise it
	/// keeps its default value.
	/// </summary>
	SubcriptionType subcriptionType;


	
	private string InitPushSubcriptionType()
	{
		var subNode = string.Empty;
		// For a Subtype other than 1 or 2, subNode stays empty and the path resolves to
		// "PushSubcription/" itself.
		if (Configs.instance.gameSetting.Subtype == 1)
		{
			subcriptionType = SubcriptionType.OneWeek;
			subNode = "SubcriptionChoose01";
		}
		else if (Configs.instance.gameSetting.Subtype == 2)
		{
			subcriptionType = SubcriptionType.OneYear;
			subNode = "SubcriptionChoose02";
		}
		FindFirst("PushSubcription/"+subNode).gameObject.SetActive(true);
		return subNode;
	}
	
	private void InitPushSubcriptionUIListener(string node)
	{
		// All three toggles are wired inside the chosen group, so each group must hold children
		// named OneMonth, OneWeek and OneYear.
		AddToggleListener("OneMonth", SubcriptionType.OneMonth, node);
		AddToggleListener("OneWeek", SubcriptionType.OneWeek, node);
		AddToggleListener("OneYear", SubcriptionType.OneYear, node);
		var commitBtn = FindFirst("PushSubcription/CommitBtn").GetComponent<Button>();
		commitBtn.onClick.AddListener(CommitSubscription);
	}
	
	private void AddToggleListener(string nodeName, SubcriptionType type, string node)
	{
        var item = FindFirst($"PushSubcription/{node}/{nodeName}").GetComponent<Toggle>();
		item.onValueChanged.AddListener(
			(b) =>
			{
				// Fires on every change, on or off, so the last toggle touched sets the plan.
				subcriptionType = type;
			}
		);
		// Prices are fixed strings joined to a localized unit; for OneWeek the label reads
		// "$7.99/" followed by the "Subcription.Week" text.
		switch (type)
		{
			case SubcriptionType.OneMonth:
				var oneMonthText = FindFirst($"PushSubcription/{node}/{nodeName}/1Month/Month").GetComponent<Text>();
				oneMonthText.text = LocalizationManager.Localize("Subcription.Month");
				var oneMonthPrice = FindFirst($"PushSubcription/{node}/{nodeName}/1Month/price").GetComponent<Text>();
				oneMonthPrice.text = $"$19.99/{LocalizationManager.Localize("Subcription.Month")}";
				break;
			case SubcriptionType.OneWeek:
				var oneWeekText = FindFirst($"PushSubcription/{node}/{nodeName}/1Week/Week").GetComponent<Text>();
				oneWeekText.text = LocalizationManager.Localize("Subcription.Week");
				var oneWeekPrice = FindFirst($"PushSubcription/{node}/{nodeName}/1Week/price").GetComponent<Text>();
				oneWeekPrice.text = $"$7.99/{LocalizationManager.Localize("Subcription.Week")}";
				break;
			case SubcriptionType.OneYear:
				var year= FindFirst($"PushSubcription/{node}/{nodeName}/12Month/Year").GetComponent<Text>();
				year.text = LocalizationManager.Localize("Subcription.Annual");
				var yearPrice = FindFirst($"PushSubcription/{node}/{nodeName}/12Month/price").GetComponent<Text>();
				yearPrice.text = $"$99/{LocalizationManager.Localize("Subcription.Year")}";
				break;
		}
	}
	
	private void CommitSubscription()
	{
		// The plan travels as its integer enum value.
		NewEventManager.CommitSubcriptionType.Invoke((int)subcriptionType);
		MonoSingleton<AdTools>.instance.PauseFromPurchase = true;
		MonoSingleton<AdTools>.instance.PauseFromAd = true;
		MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(this.subViewType, SubViewOperationType.click, this.subViewPostionType);
	}
	
    private void InitSubcriptionUIListener()
    {
        var subscriptionBtn = FindFirst("Subcription/TryFreeBtn").GetComponent<Button>();
        subscriptionBtn.onClick.AddListener(
			() =>
			{
				NewEventManager.CommitSubcriptionType.Invoke((int)subcriptionType);
				MonoSingleton<AdTools>.instance.PauseFromPurchase = true;
				MonoSingleton<AdTools>.instance.PauseFromAd = true;
				MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(this.subViewType, SubViewOperationType.click,this.subViewPostionType);
            }
		);
    }

    /// <summary>
    /// The fallback panel sends no plan type and always logs as nosub.
    /// </summary>
    private void InitNoSubcriptionUIListener()
    {
        var noSubscriptionPurchaseBtn = FindFirst("NoSubcription/PurchaseBtn").GetComponent<Button>();
        noSubscriptionPurchaseBtn.onClick.AddListener(
            () =>
            {
                NewEventManager.CommitNoSubsription.Invoke();
                MonoSingleton<AdTools>.instance.PauseFromPurchase = true;
                MonoSingleton<AdTools>.instance.PauseFromAd = true;
				MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.nosub, SubViewOperationType.click, this.subViewPostionType);

            }
		);
    }

	public override void CloseView()
	{
		base.CloseView();
		// Clearing both flags here means a reopened view shows the panel chosen by IsClick again
		// rather than the fallback.
		isClick = false;

		isFirstClick = true;
	}
}
