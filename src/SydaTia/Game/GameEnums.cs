/*
 * Game-wide enums for achievement progress, bucket, cow and vehicle states, config constant keys,
 * difficulty levels, farm event kinds, goods and scene item kinds, and group upgrade categories.
 * None of them assigns explicit values, so each member's value is its position from 0.
 */
namespace SydaTia.Game
{
    public enum AchievementState
    {
        NONE,
        TRACKING,
        COMPLATE,
        FINISH,
        ALL_FINISH,
    }

    public enum BucketStateEnum
    {
        /// <summary>
        /// Bucket order is Waiting 0, Pouring 1, Milking 2. CowStateEnum puts Milking at 0 and
        /// Waiting at 1, so casting one enum to the other by int does not keep the names.
        /// </summary>
        Waiting,
        Pouring,
        Milking,
    }

    public enum ConstType
    {
        MAX_TYPE_COUNT,
        MIN_GENERATE_TIME,
        BOARD_SIZE_X,
        BOARD_SIZE_Y,
        BURST_ITEM_TIME,
        BURST_ITEM_RATIO,
        IAP_GOLD_NUM,
        TIMEREWARD_GOLD_MAX,
        BGM_MAIN,
        SOUND_BUTTON_CLICK,
        SOUND_DRY,
        SOUND_MONEY,
        SOUND_CLICK0,
        SOUND_CLICK1,
        SOUND_CLICK2,
        MOSQUITO_GOLD,
        LEVELUP_RADIO_RATE,
        LEVELUP_RATE,
        /// <summary>
        /// Max equals 18, the count of constant keys before it.
        /// </summary>
        Max,
    }

    public enum CowStateEnum
    {
        Milking,
        Waiting,
        Resting,
        Drying,
    }

    public enum DiffcultyModel
    {
        Easy,
        Medium,
        Hard,
        VeryHard,
    }

    public enum FarmEvtType
    {
        Bugs,
        Shit,
        MilkBurst,
    }

    public enum GoodsType
    {
        BugCleaner,
        ShitCleaner,
        SceneItem_Fangzi,
        SceneItem_Lupai,
        SceneItem_Niupeng,
        SceneItem_Shu,
        SceneItem_Fangzi1,
        SceneItem_Caodui,
        SceneItem_Fengche,
        SceneItem_Zhiwu,
        SceneItem_Caodian,
        SceneItem_Niupeng1,
        SceneItem_Zhalan,
        SceneItem_Xue,
        SceneItem_Lupai4,
        Sceneitem_Trees,
        SceneItem_Fangzi4,
        SceneItem_Tower,
        SceneItem_Car,
        SceneItem_House,
        SceneItem_Light,
        SceneItem_Prison,
    }

    public enum GroupUpgradeType
    {
        UnitPrice,
        ClickMilk,
        TickMilk,
        RegenMilk,
        Capacity,
        VehicleTime,
        BucketVolume,
        VehicleVolume,
        Ep_Head,
        Ep_Body,
        Ep_Tail,
        Ep_Foot,
    }

    public enum VehicleStateEnum
    {
        Waiting,
        Transiting,
    }
}
