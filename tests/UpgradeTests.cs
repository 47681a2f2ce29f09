/*
 * Drives the bottom-bar tabs for upgrades, warehouse, build, field and store through EngineLoop
 * clicks, then checks coins, upgrade levels, farm state and row labels after each click. Row reads
 * one label of a list row, and OpenTab makes sure a tab is showing. The steps share one running
 * game through GameFixture, so coins, upgrade levels, buildings and unlocked cows carry over
 * between them. Most steps set a known coin amount first, so each price can be checked as an exact
 * difference.
 */
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public partial class GameTests
    {
        /// <summary>
        /// Rows are named item0, item1 and so on under m_ListView, so i picks the row and part the
        /// child whose text is read.
        /// </summary>
        static string Row(int i, string part) { return GameFixture.Text("m_ListView/item" + i + "/" + part); }

        static void OpenTab(string toggle)
        {
            var t = EngineLoop.Find("BottomBar/" + toggle).GetComponent<UnityEngine.UI.Toggle>();
            // Clicking a toggle that is already on switches it off and closes its panel, as the
            // last step checks, so only an off toggle is clicked.
            if (!t.isOn) EngineLoop.Click("BottomBar/" + toggle);
            EngineLoop.Wait(0.3f);
        }

        [Step]
        public void MilkingUpgradeTakesThePriceAndTheBucketUsesTheNewVolume()
        {
            GameFixture.Frozen(() =>
            {
                var g = GameFixture.Group;
                GameFixture.SetCoins(1000);
                OpenTab("m_BtnUpgrade");
                Assert.Equal("Upgrades", GameFixture.Text("UpgradePanel/m_Title"));
                // Price and level are read before the click, because buying moves both to the next
                // level.
                var price = g.groupData.GetUpdatePrice(GroupUpgradeType.BucketVolume);
                int lvl = PlayerInfoMgr.GetGroupUpgradeLvl(0, GroupUpgradeType.BucketVolume);
                Assert.Equal(StringHelper.FormatBigMoney(price), Row(6, "btnConfirm/txtButton"));
                EngineLoop.Click("item6/btnConfirm");
                // For example, a price of 200 must leave exactly 800 of the 1000 set above.
                Assert.Equal(1000 - (long)price, (long)GameFixture.Coins);
                Assert.Equal(lvl + 1, PlayerInfoMgr.GetGroupUpgradeLvl(0, GroupUpgradeType.BucketVolume));
                // Bucket capacity is the upgrade's value plus the bonus that scene buildings give
                // to the same attribute.
                Assert.Equal(g.groupData.GetUpdateData(GroupUpgradeType.BucketVolume) + (int)g.GetSceneAttrByType(GroupUpgradeType.BucketVolume), g.bucket.Capacity);
                Assert.Equal(g.groupData.GetUpdateData(GroupUpgradeType.UnitPrice) * g.bucket.Capacity, g.bucket.unitPrice);
                // The badge shows one above the stored level: a stored 0 becomes 1 after buying
                // and the badge then reads Lvl.2.
                Assert.Equal("Lvl." + (lvl + 2), Row(6, "LvlBadge/txtLvl"));

                GameFixture.SetCoins(0);
                // With no coins the button cannot be pressed, Click reports that, and nothing is
                // taken.
                Assert.StartsWith("not interactable", EngineLoop.Click("item6/btnConfirm"));
                Assert.Equal(0, (long)GameFixture.Coins);
            });
        }

        [Step]
        public void EquipmentIsLockedUntilItsBaseUpgradeThenChangesTheSkin()
        {
            var g = GameFixture.Group;
            GameFixture.SetCoins(1000000);
            OpenTab("m_BtnWarehouse");
            // The head equipment stays locked until the base Capacity upgrade reaches the level
            // CheckEpLevel asks for, so the loop below raises Capacity until it does.
            Assert.Equal("Locked", Row(0, "btnConfirm/txtButton"));
            while (!GameFixture.Farm.CheckEpLevel(GroupUpgradeType.Ep_Head, 0)) PlayerInfoMgr.UpgradeGroupLvl(0, GroupUpgradeType.Capacity);
            // The wait gives the warehouse tab time to show its warning mark for the equipment
            // that can now be bought.
            EngineLoop.Wait(2.2f);
            Assert.NotNull(EngineLoop.Find("m_BtnWarehouse/m_ImgWarnHouse"));
            float ratio = g.cow.LevelUpRatio;
            OpenTab("m_BtnUpgrade");
            OpenTab("m_BtnWarehouse");
            EngineLoop.Click("item0/btnConfirm");
            Assert.Equal(1, PlayerInfoMgr.GetGroupUpgradeLvl(0, GroupUpgradeType.Ep_Head));
            // Equipping the head adds 0.1 to the cow's level-up ratio, compared to three decimals.
            Assert.Equal(ratio + 0.1f, g.cow.LevelUpRatio, 3);
            // A resting cow draws its BodyEmpty skeleton and any other state draws BodyNormal, so
            // the skin is read from whichever one is showing.
            var skin = g.cow.transform.Find(g.cow.cowState == CowStateEnum.Resting ? "BodyEmpty" : "BodyNormal").GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.Skin;
            Assert.True(skin.AttachmentCount > 0);
            Assert.Equal("Lvl.1", Row(0, "LvlBadge/txtLvl"));
            // After one purchase the next head level is locked again and the warning mark goes
            // away.
            Assert.Equal("Locked", Row(0, "btnConfirm/txtButton"));
            Assert.Null(EngineLoop.Find("m_BtnWarehouse/m_ImgWarnHouse"));
        }

        [Step]
        public void BuildingsArePlacedAndThenReadUnlocked()
        {
            GameFixture.Frozen(() =>
            {
                var g = GameFixture.Group;
                GameFixture.SetCoins(100000);
                OpenTab("m_BtnBuild");
                // Group 0 has four scene items, as the table step counts, and each row's price
                // comes from the goods row with the same item name.
                for (int i = 0; i < 4; i++)
                {
                    var conf = TDGoodsTable.GetGoodConfByName(TDSceneItemsTable.GetData(i).itemName);
                    var coins = GameFixture.Coins;
                    EngineLoop.Click("item" + i + "/btnConfirm");
                    Assert.Equal((long)coins - (long)conf.numPrice, (long)GameFixture.Coins);
                    Assert.Equal("Unlocked", Row(i, "btnConfirm/txtButton"));
                    // Each bought item appears as a child named by its goods id under the first
                    // milking group.
                    Assert.NotNull(EngineLoop.Find("MilkingGroup0(Clone)/" + conf.goodId));
                }
                Assert.True(g.IsSceneItemsAllBuit());
                Assert.Equal(20, (int)g.GetSceneAttrByType(GroupUpgradeType.Capacity));
            });
        }

        [Step]
        public void CowsArePreviewedThenTheNextIsUnlockedAndJoinsThePickBar()
        {
            OpenTab("m_BtnField");
            // The first click only shows a preview of the cow; the second click on the same row
            // unlocks it.
            EngineLoop.Click("item1/btnConfirm");
            Assert.NotNull(EngineLoop.Find("m_TrsPreview/CowSide1(Clone)"));
            Assert.Equal("Unlock", Row(1, "btnConfirm/txtButton"));
            // The third cow cannot be picked while the second is still locked.
            Assert.StartsWith("not interactable", EngineLoop.Click("item2/btnConfirm"));
            EngineLoop.Click("item1/btnConfirm");
            EngineLoop.Wait(1f);
            Assert.Equal(2, TSingleton<FarmMgr>.S.CurGroupCount);
            Assert.True(new UserTagsCheckTrigger().isReady);
            // The newly unlocked cow becomes the current group, at index 1.
            Assert.Equal(1, TSingleton<FarmMgr>.S.CurGroupIndex);
            Assert.True(EngineLoop.Find("m_ToggleGrp").transform.childCount >= 3);

            // Setting the toggle directly switches back to the first group.
            EngineLoop.Find("m_ToggleGrp").transform.GetChild(0).GetComponent<CowFaceItem>().btnPick.isOn = true;
            EngineLoop.Wait(1f);
            Assert.Equal(0, TSingleton<FarmMgr>.S.CurGroupIndex);
        }

        [Step]
        public void TheOpenSceneButtonSwitchesOnceAndASwitchEndsTheDroppingCoins()
        {
            // Rows drawn again on each tab switch still send the open-scene events once.
            OpenTab("m_BtnUpgrade");
            OpenTab("m_BtnField");
            EngineLoop.Click("item2/btnConfirm");
            Assert.Equal("Locked", Row(2, "btnConfirm/txtButton"));
            // The counting handler is registered only around the one click, so sent counts just
            // that click's events.
            int sent = 0;
            OnEvent count = (key, param) => sent++;
            TSingleton<EventSystem>.S.Register(EventID.OpenBuildField, count);
            EngineLoop.Click("item2/btnOpenScene");
            TSingleton<EventSystem>.S.UnRegister(EventID.OpenBuildField, count);
            Assert.Equal(1, sent);
            Assert.True(EngineLoop.Find("BottomBar/m_BtnBuild").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.Equal(1, TSingleton<FarmMgr>.S.CurGroupIndex);

            // A coin still dropping when the player switches group ends there and is never listed.
            MoneyCtrller coin = null;
            // RunUntil keeps going until a coin under the current group is not yet in GroupMoneys;
            // the search runs inside the assignment, so coin keeps the one found.
            RunUntil(() => (coin = System.Array.Find(GameFixture.Group.GetComponentsInChildren<MoneyCtrller>(), m => !TSingleton<FarmMgr>.S.GroupMoneys.Contains(m.gameObject))) != null, 200);
            EngineLoop.Find("m_ToggleGrp").transform.GetChild(0).GetComponent<CowFaceItem>().btnPick.isOn = true;
            EngineLoop.Wait(1f);
            Assert.Equal(0, TSingleton<FarmMgr>.S.CurGroupIndex);
            Assert.DoesNotContain(coin.gameObject, TSingleton<FarmMgr>.S.GroupMoneys);
        }

        [Step]
        public void ShopGrantsAdGoldButIapAnswersUnpaidAndTheCleanerEndsMosquitoes()
        {
            GameFixture.Frozen(() =>
            {
                GameFixture.SetCoins(10000);
                OpenTab("m_BtnStore");
                // The ad row pays 600 times the base reward, and the frames give the payout time
                // to land.
                long gold = TMonoSingleton<GameplayMgr>.S.GetBaseRewardMoney() * 600;
                EngineLoop.Click("item0/btnConfirm");
                EngineLoop.Frames(3);
                Assert.Equal(10000 + gold, (long)GameFixture.Coins);

                Assert.Equal("$0.99", Row(5, "btnConfirm/txtButton"));
                // The paid row goes through in-app purchase, which here answers unpaid, so coins
                // must stay the same.
                EngineLoop.Click("item5/btnConfirm");
                EngineLoop.Frames(3);
                Assert.Equal(10000 + gold, (long)GameFixture.Coins);

                // The cleaner costs 5000 and removes the mosquito event from the first group's
                // farm events.
                EngineLoop.Click("item4/btnConfirm");
                Assert.Equal(10000 + gold - 5000, (long)GameFixture.Coins);
                Assert.Equal("Unlocked", Row(4, "btnConfirm/txtButton"));
                Assert.False(TSingleton<FarmEvtMgr>.S._dictMilkingEvts[0].ContainsKey((int)FarmEvtType.Bugs));
            });

            // This runs outside Frozen; the row raises burstNum by between 1 and 3, and the panel
            // closes a second later.
            int burst = GameFixture.Farm.burstNum;
            EngineLoop.Click("item1/btnConfirm");
            EngineLoop.Frames(3);
            Assert.InRange(GameFixture.Farm.burstNum - burst, 1, 3);
            EngineLoop.Wait(1f);
            Assert.Null(EngineLoop.Find("UpgradePanel"));
        }

        [Step]
        public void SwitchingTheToggleOffHidesThePanelAndBringsTheCameraBack()
        {
            string dir = System.IO.Path.Combine(GameFixture.TempRoot, "toggle");
            // A separate host run in its own folder replays the script, and splitting on the
            // screen prompt puts the dump after the first screen command in screens[1] and after
            // the second in screens[2].
            string output = GameFixture.RunHost(dir, "wait 1\nclick m_BtnUpgrade\nwait 1\nscreen\nclick m_BtnUpgrade\nwait 1\nscreen\n");
            string[] screens = output.Split("> screen");
            Assert.Contains("UIMgr/UpgradePanel/m_Title \"Upgrades\"", screens[1]);
            Assert.Contains("CameraControl", screens[1]);
            Assert.DoesNotContain("UpgradePanel", screens[2]);

            var camera = TMonoSingleton<CameraControl>.S.transform;
            OpenTab("m_BtnUpgrade");
            // An open panel moves the camera to y -1.3, and closing it moves the camera back to 0.
            Assert.Equal(-1.3f, camera.position.y, 2);
            EngineLoop.Click("BottomBar/m_BtnUpgrade");
            EngineLoop.Wait(0.5f);
            Assert.Null(EngineLoop.Find("UpgradePanel"));
            Assert.Equal(0f, camera.position.y, 2);
        }
    }
}
