/*
 * Tests the idle farm loop: cow milking, bucket sales, truck trips, the cow's rest and refill,
 * taps on the cow and the collecting of landed coins. The steps read the one live MilkingGroup
 * from the fixture and drive the engine frame by frame, so the helpers here turn waiting into
 * bounded loops. RunUntil and LetCoinsLand count 60 frames to a second and fail or return once
 * their limit is reached. CowPoint picks a tap point on the cow that no mosquito covers, so that
 * taps reach the cow. The tap test stops the game's time so milk values stay put between a tap and
 * its check.
 */
using System;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public partial class GameTests
    {
        static void RunUntil(Func<bool> done, float maxSeconds)
        {
            // done is checked before each frame and the loop stops early once it holds; for
            // example, maxSeconds 200 allows up to 12000 frames.
            for (int i = 0; i < maxSeconds * 60 && !done(); i++) EngineLoop.Frame();
            // done is checked once more after the loop, so a condition reached on the very last
            // frame still passes.
            Assert.True(done(), "not reached in " + maxSeconds + " s");
        }

        /// <summary>A screen point on the cow's collider that a mosquito's collider does not cover.</summary>
        static Vector3 CowPoint()
        {
            var cow = GameFixture.Group.cow.GetComponent<BoxCollider>();
            var mosquito = GameFixture.Group.Mosquito;
            Vector3 c = cow.transform.TransformPoint(cow.center);
            // The centre is tried first, then four corners that lie 1.3 away on both axes.
            foreach (var d in new[] { Vector3.zero, new Vector3(-1.3f, 1.3f, 0), new Vector3(1.3f, 1.3f, 0), new Vector3(-1.3f, -1.3f, 0), new Vector3(1.3f, -1.3f, 0) })
            {
                Vector3 p = c + d;
                // A point counts as covered only while the mosquito is active and within 0.6 of it
                // on both x and y; for example, a mosquito on the centre covers the centre but
                // leaves every corner free, since each corner is 1.3 away on each axis.
                bool covered = mosquito.gameObject.activeInHierarchy && Mathf.Abs(mosquito.transform.position.x - p.x) <= 0.6f && Mathf.Abs(mosquito.transform.position.y - p.y) <= 0.6f;
                if (!covered) return GameFixture.ScreenOf(p);
            }
            throw new Exception("the mosquito covers the cow");
        }

        /// <summary>Runs until no coin has arrived for 7 s (a coin lands within that), returns the coins.</summary>
        static BigInteger LetCoinsLand()
        {
            var coins = GameFixture.Coins;
            // still counts the frames since the last rise in coins and is reset to 0 on each rise,
            // so the loop ends only after 420 quiet frames in a row.
            for (int still = 0; still < 7 * 60; still++)
            {
                EngineLoop.Frame();
                if (GameFixture.Coins > coins) { coins = GameFixture.Coins; still = 0; }
            }
            return coins;
        }

        static void WaitMilking()
        {
            var g = GameFixture.Group;
            // All three conditions must hold at once: cow and bucket both milking, and milk left
            // in the cow.
            RunUntil(() => g.cow.cowState == CowStateEnum.Milking && g.bucket.bucketState == BucketStateEnum.Milking && !g.cow.IsCowEmpty, 200);
        }

        [Step]
        public void IdleMilkingFillsBucketsThatPayTheBucketPriceAndLoadTheTruck()
        {
            var g = GameFixture.Group;
            // Letting the earlier coins land first makes the next rise the sale of one bucket, so
            // the gain can be checked to equal exactly one unit price.
            var coins = LetCoinsLand();
            double price = g.bucket.unitPrice;
            int loaded = g.vehicle.bucketCount;
            RunUntil(() => GameFixture.Coins > coins, 60);
            Assert.Equal(coins + (long)price, GameFixture.Coins);
            Assert.Equal(StringHelper.FormatBigMoney(GameFixture.Coins), GameFixture.Text("m_TxtGold"));

            RunUntil(() => g.vehicle.vehicleState == VehicleStateEnum.Transiting, 120);
            RunUntil(() => EngineLoop.Find("GamingPanel_CarImg") != null, 10);
            Assert.EndsWith("s", GameFixture.Text("txtTime"));
            RunUntil(() => g.vehicle.vehicleState == VehicleStateEnum.Waiting, 60);
            Assert.True(g.vehicle.bucketCount < g.vehicle.bucketCapacity);
        }

        [Step]
        public void EmptyCowRestsWithTheEmptyBodyAndMilksAgainWhenRefilled()
        {
            var g = GameFixture.Group;
            // While resting, the cow shows the empty body and hides the normal one; after the rest
            // it is expected to be nearly full, above 95% of capacity.
            RunUntil(() => g.cow.cowState == CowStateEnum.Resting, 300);
            Assert.NotNull(EngineLoop.Find("Cow0(Clone)/BodyEmpty"));
            Assert.Null(EngineLoop.Find("Cow0(Clone)/BodyNormal"));
            RunUntil(() => g.cow.cowState != CowStateEnum.Resting, 120);
            Assert.True(g.cow.Current > g.cow.Capacity * 0.95);
        }

        [Step]
        public void TapOnTheCowMilksTheClickAmountAndTapBesideMilksNothing()
        {
            WaitMilking();
            var g = GameFixture.Group;
            // Time is stopped so the cow does not refill between a tap and its check; finally
            // restores it even if an assertion fails.
            Time.timeScale = 0f;
            try
            {
                Vector3 at = CowPoint();
                double before = g.cow.Current;
                // The click amount is the upgrade value plus the scene bonus, cut to an int.
                double click = g.groupData.GetUpdateData(GroupUpgradeType.ClickMilk) + (int)g.GetSceneAttrByType(GroupUpgradeType.ClickMilk);
                EngineLoop.Tap(at.x, at.y);
                // Milk cannot go below zero: with 30 left and a click of 50 the cow ends at 0, and
                // the pop-up shows 30, the amount actually taken, with thousands separators.
                Assert.Equal(Math.Max(0, before - click), g.cow.Current, 3);
                Assert.Equal(string.Format("{0:N0}", Math.Min(before, click)), EngineLoop.Find("PopMsgPanel/m_Root/m_Prefab(Clone)").GetComponent<UnityEngine.UI.Text>().text);

                before = g.cow.Current;
                // This point is well off the cow, so the milk must not change.
                EngineLoop.Tap(at.x + 400, at.y - 700);
                Assert.Equal(before, g.cow.Current);

                EngineLoop.Swipe(at.x, at.y, at.x + 300, at.y);
                // The swipe across the cow is expected to take two click amounts from the value
                // held before the missed tap.
                Assert.Equal(Math.Max(0, before - 2 * click), g.cow.Current, 3);
            }
            finally
            {
                Time.timeScale = 1f;
            }
        }

        [Step]
        public void TapOnARestingCowShowsCowUnavailable()
        {
            var g = GameFixture.Group;
            // Setting the field to 0 and running one frame puts the cow into Resting without
            // waiting for it to empty.
            g.cow.m_Current = 0;
            EngineLoop.Frame();
            Assert.Equal(CowStateEnum.Resting, g.cow.cowState);
            Vector3 at = CowPoint();
            EngineLoop.Tap(at.x, at.y);
            Assert.Equal(TDLanguageTable.Get("CowUnavailable"), GameFixture.Text("FloatMessagePanel/m_Item(Clone)"));
            Assert.Equal(CowStateEnum.Resting, g.cow.cowState);
        }

        [Step]
        public void TouchingALandedCoinCollectsItAtOnceAndUnlistsIt()
        {
            var g = GameFixture.Group;
            // Only an active coin whose name starts with FlyMoney_Big counts, since the list can
            // also hold other coins.
            Func<GameObject> landed = () => TSingleton<FarmMgr>.S.GroupMoneys.Find(m => m.activeInHierarchy && m.name.StartsWith("FlyMoney_Big"));
            RunUntil(() => landed() != null, 120);
            var coin = landed();
            var coins = GameFixture.Coins;
            Vector3 at = GameFixture.ScreenOf(coin.transform.position);
            EngineLoop.Tap(at.x, at.y);
            // The tap collects the coin at once; the 0.6 s wait lets it finish and leave the list.
            EngineLoop.Wait(0.6f);
            Assert.Equal(coins + (long)g.bucket.unitPrice, GameFixture.Coins);
            Assert.DoesNotContain(coin, TSingleton<FarmMgr>.S.GroupMoneys);
        }
    }
}
