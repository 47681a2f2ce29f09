/*
 * Holds string keys for game records and settings, with the trailing comments naming the parameter
 * each key carries. Also holds numeric constants for burst items, in-app purchase gold and
 * level-up rates.
 */
namespace SydaTia.Game
{
	public class Define
	{
		// Cleaner
		public const string CLEANER_CLICKED = "CleanerClicked";

		// Bonus
		public const string BONUS_CLICKED = "BonusClicked";    		// key: id; 
		public const string BONUS_SUCCESS = "BonusSuccGet";      	// key: id; 

		// IAP
		public const string AD_SHOP_REWARD = "ShopReward";

		public const string PURCHASE_CLEANER = "PurchaseCleaner";  	// key: amount
		public const string PURCHASE_IAP = "PurchaseIAP";      		// key: store item index;
		public const string UNLOCK_COW_ID = "UnlockCowID";     		// key: area level;
		public const string UNLOCK_SCENE_ITEM = "UnlockSceneItem";     // key: area level;

		public const string UPGRADE_MILKING_GROUP = "UpgradeMilkingGroup";      // key: GropuIndex;

		public const string LAST_PLAY_TIME = "LastPlayTime";      // key:LastPlayTime

		public const string TIME_REWARD_LVL = "TimeRewardUpLvl";
		public const string GOLD_NUMS = "GoldNums";

		public const string USE_DRIER_ITEM = "UseDrierItem";
		public const string USE_RECOVER_ITEM = "UseRecoverItem";
		public const string USE_BUSRT_ITEM = "UseBurstItem";
		public const string USE_ITEM = "UseItem";      // key: PingIndex;

		public const string BUZZ_STATE = "BuzzState";

		public const string USING_THEME_ID = "UsingThemeID";
		public const string USING_BALL_THEME_ID = "UsingBallThemeID";

		public const string SOUND_OPEN_STATE = "SoundOpenState";
		public const string MUSIC_OPEN_STATE = "MusicOpenState";

		public const string GRAPHICS_STATE = "Graphics_State";
		public const string STAGE_NUMS = "Stage_Nums";

		public const string NOADS_STATE = "NoAds_State";

		/// <summary>
		/// These are const values, so they are compiled into each caller. Any assembly that uses
		/// them must be rebuilt after a change.
		/// </summary>
		public const float BURST_ITEM_TIME = 10f;
		public const int BURST_ITEM_RATIO = 5;
		public const int IAP_GOLD_NUM = 5000;

		/// <summary>
		/// A float fraction: for example, 1000 × 0.1f gives 100f, and the result is a float, not an
		/// int.
		/// </summary>
		public const float LEVELUP_RADIO_RATE = 0.1f;
		public const int LEVELUP_RATE = 2;
	}
}
