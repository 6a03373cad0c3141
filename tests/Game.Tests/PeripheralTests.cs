/*
 * Tests for peripheral services, each run in a fresh TestWorld: an image service with a disk cache
 * and expiry, a 3D row layout, nested UI screens, ad and video rules with the continue flow,
 * banner analytics, the AdTrial sample, OS driver locale and sharing. Most tests build components
 * on an inactive GameObject, configure private fields by name through Add, then activate it so
 * every component wakes already configured. LoadScene adds the scheduler and message bus first and
 * builds the context after activation. Host.Step and Host.RunUntil advance the world so
 * asynchronous work and events happen before the asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Adtrial;
using LorriTra;
using LorriTra.Context;
using LorriTra.FootDuel;
using LorriTra.MessageBus;
using LorriTra.Social;
using LorriTra.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The unqualified helpers used here (NewWorld, ContextOver, Entry) and Host come from
    /// TestWorld.
    /// </summary>
    public class PeripheralTests : TestWorld
    {
        // A scene: objects are built (inactive) and configured, then woken together, and a
        // ContextServiceView builds the Default context from them, as a scene load does.
        private static void LoadScene(Action<GameObject> build)
        {
            GameObject services = new GameObject("Services");
            // Components added to an inactive object do not wake yet, so build can set fields
            // before any Awake reads them.
            services.SetActive(false);
            services.AddComponent<UnitySchedulerServiceView>();
            services.AddComponent<MessageBusServiceDefinition>();
            build(services);
            services.SetActive(true);
            ContextOver(services);
        }

        /// <summary>
        /// Adds the component and passes it, with the name and value pairs, to Host.Configure,
        /// returning what Configure returns; with no pairs the component is simply added.
        /// </summary>
        private static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
        {
            return Host.Configure(go.AddComponent<T>(), fields);
        }

        // The player closes and starts again: PlayerPrefs saved, then a fresh world on the same data
        // folder. (Not Host.Quit: the game's singletons would stay quitting for the tests after.)
        private static void Restart()
        {
            PlayerPrefs.Save();
            // Using the same DataFolder keeps the files written before the restart, such as the
            // test's logo.png.
            NewWorld(Host.DataFolder);
        }

        /// <summary>
        /// The caller's results list outlives restarts, so indices keep counting: the first scene
        /// adds results[0], the scene after the restart adds results[1] onward.
        /// </summary>
        private static ImageServiceView LoadImageService(List<ImageService.GetTexture2DFromURLCompleteArgs> results)
        {
            ImageServiceView view = null;
            LoadScene(go =>
            {
                Add<TextureFileCacheView>(go, ("m_SetInstanceProperties", true));
                Add<TextureDownloaderView>(go);
                // The test expects an expiry check to run within its Host.Step(240) calls.
                view = Add<ImageServiceView>(go, ("m_SetInstanceProperties", true), ("m_CheckExpirationDateDelay", 1));
            });
            // The listener is attached after LoadScene, so only calls made through the returned
            // view are recorded.
            view.onGetTexture2DFromURLComplete.AddListener(results.Add);
            return view;
        }

        [Fact]
        public void ImageServiceDownloadsCachesOnDiskAndExpires()
        {
            List<ImageService.GetTexture2DFromURLCompleteArgs> results = new List<ImageService.GetTexture2DFromURLCompleteArgs>();
            ImageServiceView view = LoadImageService(results);
            string source = Path.Combine(Host.DataFolder, "logo.png");
            Directory.CreateDirectory(Host.DataFolder);
            // A 3 by 2 picture with one red pixel, so width 3 and the red pixel at (1,1) identify
            // it when it is read back.
            Texture2D picture = new Texture2D(3, 2);
            picture.SetPixel(1, 1, Color.red);
            File.WriteAllBytes(source, picture.EncodeToPNG());
            // The service receives the local PNG as a file URI.
            string url = new Uri(source).AbsoluteUri;

            // Expiry one hour ahead keeps the entry through the 240 steps that follow.
            view.Service.GetTexture2DFromURLAsync(url, DateTime.UtcNow.AddHours(1));
            // RunUntil returns false if the first result has not arrived within its limit of 10.
            Assert.True(Host.RunUntil(() => results.Count == 1, 10));
            Assert.Equal(3, results[0].Texture.width);
            Host.Step(240);
            string cacheFolder = Path.Combine(Application.temporaryCachePath, "ImageServiceCache");
            // Exactly one PNG must exist anywhere under the cache folder after the first download.
            Assert.Single(Directory.GetFiles(cacheFolder, "*.png", SearchOption.AllDirectories));

            // The source is gone and the player restarts: the index, saved with the file's path and
            // kept through the expiry checks since, serves the picture from disk; the download fails.
            File.Delete(source);
            Restart();
            view = LoadImageService(results);
            view.Service.GetTexture2DFromURLAsync(url, null);
            // One request yields two results in this order: the cached texture at index 1, then
            // the failed download's error at index 2.
            Host.Step(2);
            Assert.NotNull(results[1].Texture);
            Assert.Equal(Color.red, results[1].Texture.GetPixel(1, 1));
            Assert.NotNull(results[2].Error);

            // A fresh download that expires at once is dropped, file and all, by the expiry check.
            File.WriteAllBytes(source, picture.EncodeToPNG());
            // The expiry date is already past, so the next expiry check removes this entry.
            view.Service.GetTexture2DFromURLAsync(url, DateTime.UtcNow.AddMilliseconds(-1), true);
            Host.Step(240);
            Assert.Empty(Directory.GetFiles(cacheFolder, "*.png", SearchOption.AllDirectories));
            // Four results: one before the restart, two after it, and one from this last request.
            Assert.Equal(4, results.Count);
        }

        [Fact]
        public void RowLayoutPlacesSlotsAndScreensFollowTheirPath()
        {
            GameObject row = new GameObject("Row");
            // Four slots per row and two rows give slots 0 to 7.
            Row3DLayout layout = Add<Row3DLayout>(row, ("m_Parent", row.transform), ("m_RotationReference", row.transform),
                ("m_LayoutAlgorithm", 1), ("m_SlotPerRow", 4), ("m_RowCount", 2), ("m_CylindricalRadius", 2f), ("m_CylindricalMaxHeight", 2f));
            Transform item = new GameObject("Item").transform;
            layout.PlaceAt(item, 5);
            // Slot 5 is asserted at (2, 1, 0), facing along negative x.
            Assert.Equal(2.0f, item.localPosition.x, 3);
            Assert.Equal(1.0f, item.localPosition.y, 3);
            Assert.Equal(0.0f, item.localPosition.z, 3);
            Assert.Equal(-1.0f, item.forward.x, 3);
            Assert.Same(item, layout.GetItemAt(5));
            // Every free slot can be drawn, the last one too.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 6, 7 }, Enumerable.Range(0, 200).Select(i => layout.GetNextSlotIndex()).Distinct().OrderBy(i => i));

            List<string> moves = new List<string>();
            // ScreenConfiguration is a non-public nested type, so its events are reached through
            // reflection.
            Type screenType = typeof(UIScreenController).GetNestedType("ScreenConfiguration", BindingFlags.NonPublic);
            List<object> screens = new List<object>();
            foreach (string name in new[] { "Menu", "Menu.Options", "Game" })
            {
                object screen = Entry(typeof(UIScreenController), "ScreenConfiguration", ("name", name));
                ((UnityEngine.Events.UnityEvent)screenType.GetField("onIn").GetValue(screen)).AddListener(() => moves.Add("in " + name));
                ((UnityEngine.Events.UnityEvent)screenType.GetField("onOut").GetValue(screen)).AddListener(() => moves.Add("out " + name));
                screens.Add(screen);
            }
            UIScreenController controller = Add<UIScreenController>(new GameObject("Screens"), ("m_Screens", screens));
            controller.DisplayScreen("Menu.Options");
            controller.DisplayScreen("Game");
            // Showing Menu.Options enters Menu before Menu.Options; switching to Game leaves
            // Menu.Options, then Menu, then enters Game.
            Assert.Equal(new[] { "in Menu", "in Menu.Options", "out Menu.Options", "out Menu", "in Game" }, moves);
        }

        [Fact]
        public void VideoRulesAndAFailedVideoGrantsTheContinue()
        {
            InterstitialTotalPlayedGamesRules interstitialRules = ScriptableObject.CreateInstance<InterstitialTotalPlayedGamesRules>();
            IncentivizedVideoRulesAndParameters videoRules = ScriptableObject.CreateInstance<IncentivizedVideoRulesAndParameters>();
            // These three asserts check the rule assets' default field values, before any field is
            // overridden.
            Assert.Equal(new[] { false, true, false, true }, new[] { 4, 5, 6, 8 }.Select(interstitialRules.CanShowInterstitial));
            Assert.Equal(new[] { false, true }, new[] { 3, 4 }.Select(interstitialRules.CanShowHighscoreInterstitial));
            Assert.Equal(new[] { false, true, false, true }, new[] { 4, 5, 7, 11 }.Select(videoRules.CanShowVideo));
            // With one game before the first video and one between videos, the video rule allows a
            // video at once; the flow grants 2 lives when it does.
            Host.SetField(videoRules, "m_NumberOfGamesBeforeFirstVideo", 1);
            Host.SetField(videoRules, "m_NumberOfGamesBetweenVideos", 1);
            Host.SetField(videoRules, "m_NumberOfLivesGranted", 2);

            LogicScoringFlowView flowView = null;
            LoadScene(go =>
            {
                Settings settings = ScriptableObject.CreateInstance<Settings>();
                settings.APP_ID = "app";
                AdTrial adTrial = Add<AdTrial>(go, ("settings", settings));
                go.AddComponent<LorriTra._GameState.GameState>();
                // What the flow's next round starts with, once the continue is granted.
                Add<SimpleFXServiceView>(go);
                Add<LevelGenerator>(go);
                Add<SetupController>(go);
                Animator animator = go.AddComponent<Animator>();
                go.AddComponent<Text>();
                // m_MaxLives is 3, yet the assert expects 2, the number granted.
                flowView = Add<LogicScoringFlowView>(go, ("m_Mapping", Add<MappingScoringFlow>(go)), ("m_MaxLives", 3),
                    ("m_IncentivizedVideo", adTrial), ("m_IncentivizedVideoBackup", Add<HeyZapIncentivizedVideo>(go)),
                    ("m_IncentivizedVideoRulesAndParameters", videoRules), ("m_ContinueScreenAnimator", animator),
                    ("m_ContinueCountdownAnimator", animator), ("m_ContinueCountdownAnimatorPropertyName", "Countdown"),
                    ("m_ContinueCountdownTimer", go.AddComponent<ContinueCountdown>()));
            });
            LogicScoringFlow flow = flowView.Logic;
            bool offered = false;
            flow.onContinueStarted.AddListener(() => offered = true);
            // Two steps let the scene's components start before the flow does.
            Host.Step(2);

            // No lives to start with: the continue is offered; the AdTrial SDK is not here, so no ad
            // can show and the failure grants the lives.
            flow.StartFlow();
            Host.Step(1);
            Assert.True(offered);
            // AdTrial reports no ad available, so Show cannot play one.
            Assert.False(flowView.GetComponent<AdTrial>().IsAvailable());
            flow.IncentivizedVideo.Show();
            // The failed video grants m_NumberOfLivesGranted, set to 2 above.
            Assert.Equal(2, flow.CurrentLives);
        }

        [Fact]
        public void BannerShowIsRecordedForAnalytics()
        {
            GameObject go = new GameObject("Banner");
            // The object stays inactive until the analytics tag is added, so both components wake
            // together.
            go.SetActive(false);
            AdMobBanner banner = go.AddComponent<AdMobBanner>();
            go.AddComponent<AnalyticsTagAdsBanner>();
            go.SetActive(true);
            DeltaDNA.DDNA.Instance.StartSDK();
            // The count taken after StartSDK is the baseline, so the next recorded event sits at
            // index before.
            int before = DeltaDNA.DDNA.Instance.RecordedEvents.Count;

            banner.ShowOrHideBanner(true);
            // Asking for the banner records nothing; only the onShow event produces the analytics
            // event.
            Assert.Equal(before, DeltaDNA.DDNA.Instance.RecordedEvents.Count);
            banner.onShow.Invoke();
            DeltaDNA.GameEvent recorded = DeltaDNA.DDNA.Instance.RecordedEvents[before];
            Assert.Equal("adsBanner", recorded.Name);
            // The context is expected to be "Main Menu" without any context being set in the test.
            Assert.Equal("Main Menu", recorded.Parameters["adsBannerContext"]);
        }

        [Fact]
        public void AdTrialSampleShowsTheFailedInit()
        {
            GameObject go = new GameObject("AdTrial");
            go.SetActive(false);
            Settings settings = ScriptableObject.CreateInstance<Settings>();
            settings.APP_ID = "app";
            Add<AdTrial>(go, ("settings", settings));
            Text status = go.AddComponent<Text>();
            Button button = go.AddComponent<Button>();
            Add<TestAdTrial>(go, ("statusTxt", status), ("adRequestBtn", button));
            go.SetActive(true);
            // One step gives the sample time to attempt initialization and report the result.
            Host.Step(1);
            Assert.StartsWith("AdTrial Init Failed", status.text);
            // After the failed initialization the ad request button stays non-interactive.
            Assert.False(button.interactable);
        }

        [Fact]
        public void OSServicePublishesTheFakeDriversDevice()
        {
            OSServiceView osView = null;
            FakeOSDriverView driverView = null;
            LoadScene(go =>
            {
                osView = Add<OSServiceView>(go);
                // The language and country codes are published together as "fr_CA".
                driverView = Add<FakeOSDriverView>(go, ("m_DriverType", "LorriTra.FakeOSDriver"), ("m_LanguageCode", "fr"),
                    ("m_CountryCode", "CA"), ("m_OSType", "Android"));
                // Wired before activation, so the driver's ready event reaches the OS service when
                // the scene wakes.
                driverView.onDriverReady.AddListener(osView.RegisterDriver);
            });
            List<string> locales = new List<string>();
            // The listener is added after the scene has loaded; the existing comment below
            // explains why it still hears the locale.
            osView.onLocale.AddListener(e => locales.Add(e.Value));

            // The driver came before the injection: its values go out on the next update.
            Host.Step(1);
            Assert.Equal(new[] { "fr_CA" }, locales);
            Assert.Equal("Android", osView.Service.OSType);
        }

        [Fact]
        public void ShareGoesToTheDriverThatCanShare()
        {
            GameObject go = new GameObject("Social");
            go.SetActive(false);
            SocialServiceView social = go.AddComponent<SocialServiceView>();
            // The driver is chosen by type name, here AndroidShareDriver's full name.
            ShareDriverView driverView = Add<ShareDriverView>(go, ("m_DriverType", typeof(AndroidShareDriver).FullName));
            driverView.onDriverReady.AddListener(social.SetShareDriver);
            ComposeTwitterShareView share = Add<ComposeTwitterShareView>(go, ("m_SocialServiceView", social), ("m_Body", "Goal!"),
                ("m_Image", new Texture2D(4, 4)));
            go.SetActive(true);

            // The capability flags must include ComposeTwitterShare, so the social service's share
            // driver can compose a Twitter share.
            Assert.True((social.Service.ShareDriver.Capabilities & ShareCapabilities.ComposeTwitterShare) != 0);
            share.Compose();
            // Composing writes the shared image as a JPEG into the temporary cache folder.
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "ComposeTwitterShare_tmp_image.jpg")));
        }
    }
}
