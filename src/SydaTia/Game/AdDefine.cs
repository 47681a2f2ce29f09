/*
 * Holds the string names of ad placements and UI tags, keys for click and upgrade records, and int
 * codes for the ways coins are gained.
 */
namespace SydaTia.Game
{
	public class AdDefine
	{
		/// <summary>
		/// These are mutable static fields, not const, so callers read their current values at
		/// runtime and any code can reassign them.
		/// </summary>
		public static string AD_PLACEMENT_MAIN_BANER = "MainBanner";
		public static string AD_PLACEMENT_TIMEREWARDDOUBLE_REWARD = "TimeReward";
		public static string AD_PLACEMENT_BOUNS_REWARD = "ShopReward";
		public static string AD_PLACEMENT_UPGRADE_ITEM_REWARD = "UpgradeItemReward";
		public static string AD_PLACEMENT_LEVELUP_DOUBLE_REWARD = "LevelUpReward";

		public static string AD_TAG_TIMEREWARDPANEL = "TimeRewardPanel";
		public static string AD_TAG_BOUNSPANEL = "BounsPanel";
		public static string AD_TAG_UPGRADEITEM = "UpgradeItem";
		public static string AD_TAG_LEVELUPPANEL = "LevelUpPanel";

		public static string DATA_CLICK_BOUNS = "ClickBouns"; // 在升级赢金币双倍界面点击奖励按钮

		public static string DATA_UPGRADE_ITEM_INDEX = "UpdateItemLevelUp";
		public static string DATA_CLICK_RATEBUTTON = "ClickRate";

		/// <summary>
		/// The coin-source codes are distinct ints from 2 to 5.
		/// </summary>
		public static int GET_COIN_BLOCK = 2;
		public static int GET_COIN_UPGRADE = 3;
		public static int GET_COIN_TIMEREWARD = 4;
		public static int GET_COIN_BOUNS = 5;
	}
}
