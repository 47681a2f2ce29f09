/*
 * Tests the three cow items (speed-up, dry-out and recover) and the mosquito event, each through
 * its button on the main screen. Item counts live in the fixture's FarmData; a test sets a count
 * to exactly one with an Add call, then checks that it falls to zero. The follow-up tests run with
 * no item left, rely on that zero and expect the button still to act. RestingCow forces the cow
 * empty, so items that need a resting cow can be used at once. Steps run in line order, so the
 * tests wait out the cooldowns they start before the next one begins.
 */
using System;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public partial class GameTests
    {
        static bool Active(string path) { return EngineLoop.Find(path) != null; }

        static void RestingCow()
        {
            // Zeroing the milk and running one frame is enough for the cow to switch to Resting;
            // the assertion ends the test early if it does not.
            GameFixture.Group.cow.m_Current = 0;
            EngineLoop.Frame();
            Assert.Equal(CowStateEnum.Resting, GameFixture.Group.cow.cowState);
        }

        [Step]
        public void SpeedUpBurstsARestingCowOnceAndShowsTheCooldown()
        {
            var g = GameFixture.Group;
            var farm = GameFixture.Farm;
            // Adds the difference, so the count becomes exactly 1 whatever it was before; for
            // example, a count of 30 gets -29.
            farm.AddBurstNum(1 - farm.burstNum);
            RestingCow();
            EngineLoop.Click("m_BtnSpeedUp");
            Assert.True(g.cow.IsItemBursting);
            Assert.Equal(0, (int)farm.burstNum);

            double before = g.cow.Current;
            float ratio = g.ProductRatio;
            EngineLoop.Frame();
            double regen = g.groupData.GetUpdateData(GroupUpgradeType.RegenMilk) + (int)g.GetSceneAttrByType(GroupUpgradeType.RegenMilk);
            // One frame of bursting regen equals the regen value times the frame time,
            // BURST_ITEM_RATIO, the product ratio and the cow's level ratio, with the ratio read
            // just before the frame.
            Assert.Equal(regen * Time.deltaTime * Define.BURST_ITEM_RATIO * ratio * g.cow.LevelUpRatio, g.cow.Current - before, 3);

            // After 1.1 s the cooldown label is expected to show 14.
            EngineLoop.Wait(1.1f);
            Assert.Equal("14", GameFixture.Text("m_BtnSpeedUp/_txtCd"));
            Assert.True(Active("m_BtnSpeedUp/m_ImgBurst"));
            Assert.False(Active("m_BtnSpeedUp/m_TxtBurstNum"));
            // A click during the cooldown must log no analytics event, so the count taken here
            // must not change.
            int events = Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Count;
            EngineLoop.Click("m_BtnSpeedUp");
            EngineLoop.Frames(3);
            Assert.Equal(events, Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Count);

            // Once the burst time is over, bursting stops, and five seconds later the cooldown
            // label is gone too.
            EngineLoop.Wait(Define.BURST_ITEM_TIME);
            Assert.False(g.cow.IsItemBursting);
            EngineLoop.Wait(5f);
            Assert.False(Active("m_BtnSpeedUp/_txtCd"));
        }

        [Step]
        public void SpeedUpWithoutItemsShowsAnAdThenUsesTheGrantedItem()
        {
            var g = GameFixture.Group;
            RestingCow();
            // burstNum is 0 after the previous test, so the click takes the ad path; it is
            // expected to log the bonus event and use the granted item, which leaves the count at
            // 0.
            EngineLoop.Click("m_BtnSpeedUp");
            EngineLoop.Frames(2);
            Assert.True(g.cow.IsItemBursting);
            Assert.Equal(0, (int)GameFixture.Farm.burstNum);
            Assert.Contains("BonusSuccGet value=Bonus_BurstMilk", Firebase.Analytics.FirebaseAnalytics.LoggedEvents);
            // Waits out the burst and its cooldown so that the next test finds the button free.
            EngineLoop.Wait(Define.BURST_ITEM_TIME + 15f);
        }

        [Step]
        public void DryOutPoursTheCowIntoTheTruckButNotWhileTheTruckIsAway()
        {
            var g = GameFixture.Group;
            var farm = GameFixture.Farm;
            farm.AddDrierNum(1 - farm.drierNum);
            // Dry-out needs a milking cow and a waiting truck, so both are awaited together.
            RunUntil(() => g.cow.cowState == CowStateEnum.Milking && g.vehicle.vehicleState == VehicleStateEnum.Waiting, 200);
            int loaded = g.vehicle.bucketCount;
            EngineLoop.Click("m_BtnToEmpty");
            Assert.Equal(CowStateEnum.Drying, g.cow.cowState);
            Assert.Equal(0, (int)farm.drierNum);
            Assert.True(Active("AudioMgr/Sound:sfx_dry"));
            // Drying starts a sound and a camera shake at once; when it ends, the cow is empty,
            // the truck holds more buckets and the sound is gone.
            Assert.NotEmpty(EZCameraShake.CameraShaker.Instance.ShakeInstances);
            RunUntil(() => g.cow.cowState != CowStateEnum.Drying, 20);
            Assert.Equal(0, g.cow.Current);
            Assert.True(g.vehicle.bucketCount > loaded);
            Assert.False(Active("AudioMgr/Sound:sfx_dry"));
            Assert.True(Active("m_BtnToEmpty/m_ImgDry"));
            Assert.False(Active("m_BtnToEmpty/m_TxtDryNum"));

            farm.AddDrierNum(1);
            // The state is set to Transiting only around the click and put back right after, so
            // the truck's own cycle is left as it was.
            g.vehicle.vehicleState = VehicleStateEnum.Transiting;
            EngineLoop.Click("m_BtnToEmpty");
            g.vehicle.vehicleState = VehicleStateEnum.Waiting;
            Assert.Equal(TDLanguageTable.Get("NotReady"), GameFixture.Text("FloatMessagePanel/m_Item(Clone)"));
            // The refused click keeps the item, so the count is still 1.
            Assert.Equal(1, (int)farm.drierNum);

            // Back to 0 items and a full cow, so the next click takes the path with no item and is
            // expected to start drying within two frames.
            farm.AddDrierNum(-1);
            g.cow.m_Current = g.cow.Capacity;
            RunUntil(() => g.cow.cowState == CowStateEnum.Milking && g.vehicle.vehicleState == VehicleStateEnum.Waiting, 200);
            EngineLoop.Click("m_BtnToEmpty");
            EngineLoop.Frames(2);
            Assert.Equal(CowStateEnum.Drying, g.cow.cowState);
            Assert.Equal(0, (int)farm.drierNum);
            RunUntil(() => g.cow.cowState != CowStateEnum.Drying, 20);
        }

        [Step]
        public void RecoverRefillsTheCowAndFlashesTheSliderWithAnItemOrAnAd()
        {
            var g = GameFixture.Group;
            var farm = GameFixture.Farm;
            farm.AddRecoverNum(1 - farm.recoverNum);
            RestingCow();
            EngineLoop.Click("m_BtnRecover");
            Assert.True(g.cow.Current > g.cow.Capacity * 0.99);
            Assert.Equal(0, (int)farm.recoverNum);
            Assert.True(Active("EffectContol/Eff_Recover(Clone)"));
            // The flash is checked through the slider image's alpha being above zero.
            Assert.True(EngineLoop.Find("m_MilkCapacitySlider/imgRecover").GetComponent<UnityEngine.UI.Image>().color.a > 0);

            RestingCow();
            EngineLoop.Click("m_BtnRecover");
            EngineLoop.Frames(2);
            Assert.True(g.cow.Current > g.cow.Capacity * 0.99);
            Assert.Equal(0, (int)farm.recoverNum);
        }

        [Step]
        public void MosquitoSlowsTheCowUntilATapKillsItForItsCoins()
        {
            var g = GameFixture.Group;
            RunUntil(() => g.Mosquito.State, 70);
            EngineLoop.Frame();
            // While the mosquito is out, the product ratio is expected to be 0.8, and it goes back
            // to 1 after the mosquito dies.
            Assert.Equal(0.8f, g.ProductRatio, 3);
            EngineLoop.Wait(1f);
            Assert.True(Active("Kimochi(Clone)/sprSad"));

            // Keep buckets from pouring and let coins already in the air land.
            RestingCow();
            var coins = LetCoinsLand();
            Vector3 at = GameFixture.ScreenOf(g.Mosquito.transform.position);
            EngineLoop.Tap(at.x, at.y);
            Assert.False(g.Mosquito.State);
            Assert.True(Active("Kimochi(Clone)/sprHappy"));
            // The bugs event of group 0 stays not free after the kill.
            Assert.False(TSingleton<FarmEvtMgr>.S._dictMilkingEvts[0][(int)FarmEvtType.Bugs].isFree);
            EngineLoop.Wait(6.5f);
            // The only coins expected in these 6.5 s are the mosquito's, because earlier coins
            // have landed and the resting cow sells no bucket.
            Assert.Equal((long)coins + TDConstTable.QueryInt(ConstType.MOSQUITO_GOLD, 0), (long)GameFixture.Coins);
            EngineLoop.Frame();
            Assert.Equal(1f, g.ProductRatio, 3);
        }

        [Step]
        public void DisinsectionButtonKillsTheNextMosquito()
        {
            var g = GameFixture.Group;
            RunUntil(() => g.Mosquito.State, 70);
            EngineLoop.Click("m_BtnDisinsection");
            Assert.False(g.Mosquito.State);
            // Clicking the button logs CleanerClicked with value 0.
            Assert.Contains("CleanerClicked value=0", Firebase.Analytics.FirebaseAnalytics.LoggedEvents);
        }
    }
}
