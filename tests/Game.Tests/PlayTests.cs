using System.Text.RegularExpressions;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.Models;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static Game.Tests.PlayerSession;

namespace Game.Tests
{
    /// <summary>
    /// J2, J3, J4, J5 and J10 through the player, on the levels in StreamingAssets/levelConfig:
    /// level 1 a fish on a rope over the cat (ink limit), level 2 the same with a box and a limit of
    /// two cuts (and the comic before it), level 3 the cat on a rope over the fish, levels 4 to 11
    /// like level 1 (level 11 on the second page).
    /// </summary>
    public class PlayTests
    {
        static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

        [Fact]
        public void LevelOneFromMainViewIsWonAndTheNextLevelAndGoldAreSaved()
        {
            using (var session = new PlayerSession())
            {
                // A short line cuts the rope (three stars); the fish reaching the cat wins.
                string output = session.Run(Boot + "click Begin_Game\nwait 3\ndrag -0.5 2.1 0.5 2.1\ntouch fish Cat\nwait 6\nshow\nclick NextLevelBtn\nwait 1\nshow");
                string[] shows = Shows(output);
                Assert.Contains("VictoryView_ui", shows[0]);
                Assert.Contains("Perfect", shows[0]);
                Assert.Contains("GoldNum \"12\"", shows[0]);
                Assert.DoesNotContain("VictoryView_ui", shows[1]);
                Assert.Contains("LevelText \"2\"", shows[1]);

                // A second start plays level 2, and its victory starts from the saved VIP gift gold.
                output = session.Run(Boot + "click Begin_Game\nclick BookView(Clone)/book/Next\nwait 3\ndrag 0 2.1 2 2.1\ntouch fish Cat\nshow\nwait 5\nshow");
                shows = Shows(output);
                Assert.Contains("LevelText \"2\"", shows[0]);
                Assert.Contains("GoldNum \"12\"", shows[0]);
                Assert.Contains("GoldNum \"24\"", shows[1]);
            }
        }

        [Fact]
        public void ChooseChapterListsTheLevelsGoesBackAndPlaysLevelTwo()
        {
            using (var session = new PlayerSession())
            {
                // The second page is locked: its unlock costs 2000 gold, more than the 500 there are.
                string output = session.Run(Boot + "click Chapter\nshow\nclick NextPageBtn\nclick UnlockBtn\nshow\n"
                    + "click NoCoins/CloseButton\nclick UnlockWindow/CloseBtn\nclick BackBtn\nshow\nclick Chapter\nclick Level2\nwait 1\nshow\n"
                    + "click BookView(Clone)/book/Next\nwait 3\nshow");
                string[] shows = Shows(output);
                Assert.Contains("Level1 [button]", shows[0]);
                Assert.Contains("Level10 [button]", shows[0]);
                Assert.DoesNotContain("Level11", shows[0]);
                Assert.Contains("CostText \"2000\"", shows[1]);
                Assert.Contains("NoCoins", shows[1]);
                Assert.Contains("MainView_ui", shows[2]);
                Assert.DoesNotContain("ChooseChapter_ui", shows[2]);
                Assert.DoesNotContain("ChooseChapter_ui", shows[3]);
                Assert.Contains("LevelText \"2\"", shows[3]);
                // The comic shows before level 2, and the level starts when it closes.
                Assert.Contains("BookView(Clone)", shows[3]);
                Assert.DoesNotContain("HintAd", shows[3]);
                Assert.DoesNotContain("BookView", shows[4]);
                Assert.Contains("HintAd [button]", shows[4]);

                // A push of 1500 gold makes 2000: the page is bought and its level plays.
                session.RemoteConfig = "{\"init\": {\"from\": \"push\", \"picstyle\": \"a\", \"push_reward\": \"1500\"}}";
                string show = PlayerSession.LastShow(session.Run("wait 3\nclick GetItem/CloseButton\nclick LoginBonusView_ui/CloseBtn\nclick Chapter\n"
                    + "click NextPageBtn\nclick UnlockBtn\nclick Level11\nwait 1\nshow"));
                Assert.Contains("LevelText \"11\"", show);
            }
        }

        [Fact]
        public void LinesCutOnlyWhatTheyCrossWithinTheInkAndTheCutLimit()
        {
            using (var session = new PlayerSession())
            {
                // Level 2, two cuts: a line that crosses nothing does not count; two lines through the
                // box do; the third line, across the rope, is refused with no offer yet.
                string output = session.Run(Boot + LevelTwo + "drag 3 -2 4 -2\nshow\ndrag -2 1 -2 -1\ndrag -3 0 -1 0\ndrag 0 2.1 2 2.1\nshow");
                string[] shows = Shows(output);
                Assert.Contains("SliceTimes \"0/2\"", shows[0]);
                Assert.Equal(1, Count(shows[0], "  Box\n"));
                Assert.Contains("SliceTimes \"2/2\"", shows[1]);
                Assert.Equal(4, Count(shows[1], "  Box\n"));
                Assert.Contains("Rope 9", shows[1]);
                Assert.DoesNotContain("CutCountNotice", shows[1]);
            }
            using (var session = new PlayerSession())
            {
                // Level 1, ink for 7 units: a long line that misses uses it all, so the rope stays.
                string show = PlayerSession.LastShow(session.Run(Boot + "click Begin_Game\nwait 3\ndrag -4 -1 4 -1\ndrag -1 2.1 1 2.1\nshow"));
                Assert.Contains("bar_red", show);
                Assert.Contains("Rope 9", show);
            }
        }

        [Fact]
        public void TheVictoryWheelSpinsFreeThenByRewardedAdAndPays()
        {
            using (var session = new PlayerSession())
            {
                // A long line leaves one star; taking the stars back by ad brings the wheel instead of
                // the free item. The first start's first spin is the sure prize, a skin for 2 hours.
                string output = session.Run(Boot + "click Begin_Game\nwait 3\ndrag -3 2.1 3 2.1\ntouch fish Cat\nwait 3\n"
                    + "click GetStars/GreenGrid/GetBtn\nwait 3\nclick Lottery/FreeSpin\nwait 8\nshow\n"
                    + "click GetItem/CloseButton\nclick Lottery/FreeSpin\nwait 8\nshow");
                string[] spins = output.Split("> click Lottery/FreeSpin\n");
                Assert.DoesNotContain("[Ads] rewarded video Reward shown", spins[1]);
                Assert.Contains("Lottery", Shows(spins[1])[0]);
                Assert.Contains("TimeText \"2h\"", Shows(spins[1])[0]);
                Assert.Contains("[Ads] rewarded video Reward shown", spins[2]);
                Assert.Contains("TimeText \"2h\"", Shows(spins[2])[0]);
            }
        }
    }

    /// <summary>The level's actors run in the test process: the cat's animations, the patrolling monkey.</summary>
    public class ActorTests : EngineTest
    {
        /// <summary>A monkey at the origin that patrols to x = 3 in 2 seconds, after its first frame.</summary>
        static MonkeyBehaviour Monkey()
        {
            var monkey = new GameObject("Monkey");
            monkey.AddComponent<SkeletonAnimation>();
            monkey.AddComponent<Rigidbody2D>();
            monkey.AddComponent<MonkeyCollisionCtr>();
            var enemy = monkey.AddComponent<Enemy>();
            enemy.m_isPatrol = true;
            enemy.m_targetPosition = new Vector3(3, 0, 0);
            enemy.m_duration = 2f;
            var behaviour = monkey.AddComponent<MonkeyBehaviour>();
            Engine.Step(1f / 60f);
            return behaviour;
        }

        [Fact]
        public void TheMonkeyStandsStillBetweenPatrolsAndWhenTheLevelIsWon()
        {
            var monkey = Monkey();
            var body = monkey.GetComponent<Rigidbody2D>();
            Engine.Advance(0.5f);
            Assert.Equal(new Vector2(1.5f, 0), body.velocity);

            // The patrol loop (a second) ends: idle, standing, for the patrol's 2 seconds.
            Engine.Advance(0.6f);
            Assert.Equal("Idle", monkey.GetCurrentState().Name);
            Assert.Equal(Vector2.zero, body.velocity);
            Engine.Advance(2f);
            Assert.Equal("Patrol", monkey.GetCurrentState().Name);
            Assert.Equal(new Vector2(1.5f, 0), body.velocity);

            // What a reached target does to it.
            monkey.StopAll();
            Engine.Advance(0.1f);
            Assert.Equal(Vector2.zero, body.velocity);
        }

        [Fact]
        public void TheMonkeyTurnsToTheCatItMeets()
        {
            var monkey = Monkey();
            Assert.True(monkey.GetFacing().x > 0);

            // The cat walks into it from the left.
            var cat = new GameObject("Cat");
            cat.transform.localPosition = new Vector3(-1, 0, 0);
            cat.AddComponent<CharacterCollisionCtr>().Init(E_collisionType.character);
            monkey.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { rigidbody = cat.AddComponent<Rigidbody2D>() });
            Assert.True(monkey.GetFacing().x < 0);

            monkey.Turn(false);
            Assert.True(monkey.GetFacing().x > 0);
            monkey.Turn(true);
            Assert.True(monkey.GetFacing().x < 0);
        }

        [Fact]
        public void TheCatFallsBackToIdleOnceAfterADizzySpin()
        {
            var cat = new GameObject("Cat");
            var skeleton = cat.AddComponent<SkeletonAnimation>();
            var body = cat.AddComponent<Rigidbody2D>();
            var character = cat.AddComponent<Character>();
            Engine.Step(1f / 60f);
            character.PlayAnimation(E_animationType.idle);
            int idles = 0;
            skeleton.state.Start += entry => { if (entry.Animation.Name == "daiji") idles++; };

            // A spin while idle turns dizzy; when the dizziness ends the cat goes back to idle once.
            body.angularVelocity = 5f;
            Engine.Step(1f / 60f);
            body.angularVelocity = 0f;
            Assert.Equal("xuanyun", skeleton.AnimationName);
            Engine.Advance(1.1f);
            Assert.Equal("daiji", skeleton.AnimationName);
            Assert.Equal(1, idles);
        }
    }
}

namespace Game.Tests
{
    using System.Collections.Generic;
    using ChapterConfig;
    using com.puzzle.minigame.bases;
    using com.puzzle.minigame.framework.models;
    using com.puzzle.minigame.model;
    using UnityEngine;
    using UnityEngine.UI;
    using Info = ChapterConfig.GameItemConfig.ItemInfoConfig;
    using Type = ChapterConfig.GameItemConfig.ItemType;

    /// <summary>J2 and J4 in the test process: a level's items and ropes, its cut limit, mask and hint bulb.</summary>
    public class LevelPartsTests : EngineTest
    {
        static GameObject Goods(string name) { return GameObject.Find("CutGameGit").transform.Find(name).gameObject; }

        [Fact]
        public void ItemsOnRopesStayFrozenUntilTheFirstCutAndMissingOrBodilessItemsStopNoRope()
        {
            Model<LayerManager>.Instance.Init();
            new GameObject("SceneGoods");
            Model<CuttingGameData>.Instance.CurrentChapterData = new ChapterConfigData
            {
                basicConfig = new BasicConfig { freezeStart = true },
                itemConfig = new GameItemConfig { ItemsInfo = new List<Info> {
                    new Info { ItemIdInScene = 2, ItemName = "Box", Type = Type.Item },
                    new Info { ItemIdInScene = 3, ItemName = "Door", Type = Type.Item, FixedPosition = true, PositionY = 1 },
                    new Info { ItemIdInScene = 4, ItemName = "Rope", Type = Type.Item, PositionY = 3, AttachItemID = new List<int> { 9, 2 } },
                    new Info { ItemIdInScene = 9, ItemName = "NoSuchItem", Type = Type.Item } } }
            };
            CuttingGameItem.InitGoods();

            // The door's prefab has no body: it gets one, held in place.
            Assert.Equal(RigidbodyConstraints2D.FreezeAll, Goods("Door").GetComponent<Rigidbody2D>().constraints);
            // The rope holds the box though its first item is missing; the box waits for the first cut.
            Assert.NotNull(Goods("Rope").transform.Find("Rope 1"));
            var box = Goods("Box").GetComponent<Rigidbody2D>();
            Assert.Equal(RigidbodyConstraints2D.FreezeAll, box.constraints);
            CuttingGameItem.TryUnFreezeItems(true);
            Assert.Equal(RigidbodyConstraints2D.None, box.constraints);
        }

        [Fact]
        public void AnItemOnAPatrollingPlatformRisesWithIt()
        {
            var platform = new GameObject("Platform").AddComponent<Rigidbody2D>();
            platform.gameObject.AddComponent<Patrol>().Init(new Info { PatrolToY = 3, PatrolCompleteTime = 1 });
            var rider = new GameObject("Box").AddComponent<Rigidbody2D>();
            rider.gameObject.AddComponent<IGameItem>();
            // Physics steps, half way up.
            for (int i = 0; i < 25; i++) Engine.Step(Time.fixedDeltaTime);
            platform.gameObject.SendMessage("OnCollisionStay2D", new Collision2D { rigidbody = rider, contacts = new[] { new ContactPoint2D { normal = new Vector2(0, -1) } } });
            Assert.InRange(rider.velocity.y, 2.9f, 3.1f);
        }

        [Fact]
        public void ResetTakesTheCutLimitBackToTheLevelsOwnAfterExtraCuts()
        {
            var cuts = CSharpSingletion<CountCutManager>.Instance;
            cuts.Init(0, null);
            cuts.TotalCount = 2;
            cuts.ExtendMaxCount(1);
            Assert.Equal(3, cuts.TotalCount);
            cuts.Reset();
            Assert.Equal(2, cuts.TotalCount);
        }

        [Fact]
        public void TheMaskNodeHidesAndTheHintBulbRefillsAndCallsOnlyItsLastClick()
        {
            var mask = new GameObject("Mask").AddComponent<CuttingGameMask>();
            mask.MaskList = new Sprite[0];
            mask.ShowNode = new GameObject("ShowNode");
            mask.EnterMask = new GameObject("EnterMask").AddComponent<SpriteMask>();
            mask.ExitMask = new GameObject("ExitMask").AddComponent<SpriteMask>();
            mask.ToggleNodeVisible(true, true);
            Assert.True(mask.EnterMask.gameObject.activeSelf);
            mask.ToggleNodeVisible(true, false);
            Assert.False(mask.EnterMask.gameObject.activeSelf);
            Assert.False(mask.ShowNode.activeSelf);

            var bulb = new GameObject("Bulb");
            var button = bulb.AddComponent<Button>();
            var fill = new GameObject("bulb_yellow").AddComponent<Image>();
            fill.transform.SetParent(bulb.transform);
            fill.fillAmount = 1;
            var effect = bulb.AddComponent<CuttingGameBulbEffect>();
            int first = 0, second = 0;
            effect.BulbStart(() => first++);
            for (int i = 0; i < 7 * 60; i++) Engine.Step(1f / 60f);
            Assert.Equal(1f, fill.fillAmount);
            effect.BulbStart(() => second++);
            button.onClick.Invoke();
            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }
    }
}
