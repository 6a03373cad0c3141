/*
 * Integration tests that drive the framework's jobs through components placed in scenes: booting,
 * context injection, scheduling, the message bus, routing, scene loading, document storage, game
 * state, leaderboards, audio, clock, image rendering and application calls. Each test builds its
 * scene in a callback given to LoadScene or Host.RegisterScene. It then advances frames with
 * Host.Step, Host.RunUntil or StepUntil before asserting. The static Audio and Clock holders are
 * cleared by reflection both before and after every test. The helpers at the end build context
 * definitions, route rules, clips and the small model types that tests inject, save and serialize.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using LorriTra;
using LorriTra._Audio.Internal;
using LorriTra._Clock.Unity;
using LorriTra._DocumentDB.Internal;
using LorriTra._GameState;
using LorriTra._OS.Internal;
using LorriTra._Social;
using LorriTra.Context;
using LorriTra.MessageBus;
using LorriTra.Routing;
using LorriTra.Routing.Internal;
using LorriTra.Routing.Unity;
using LorriTra.Routing.VisualComponents;
using LorriTra.SceneLoading.Internal;
using LorriTra.SceneLoading.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The framework jobs, each through the components a scene holds.
    /// </summary>
    public class FrameworkTests : TestWorld, IDisposable
    {
        /// <summary>
        /// Log listener that only the leaderboard test sets; it is kept in a field so Dispose can
        /// take it off Host.LogReceived.
        /// </summary>
        private Action<LogType, string> m_RecordLog;

        // Audio and Clock keep the first service they resolve: each test starts and ends without one.
        public FrameworkTests()
        {
            // Runs before the test body, so the first Audio or Clock call in this test resolves
            // from this test's own context.
            ForgetResolvedServices();
        }

        /// <summary>
        /// xUnit disposes each test class instance after its test, so this cleanup follows every
        /// test.
        /// </summary>
        public void Dispose()
        {
            // Clears the holders again, so a service resolved here cannot leak into a later test.
            ForgetResolvedServices();
            Host.LogReceived -= m_RecordLog;
        }

        // ---- the jobs ----

        [Fact]
        public void BooterBootsAPrefabOnceAcrossBootersAndSceneLoads()
        {
            // The assertion counts objects named "Music", the name this prefab carries.
            GameObject prefab = Host.CreatePrefab("Music");
            // One Bootable entry with a fresh unique id is shared by both booters, so all four
            // booter wakes across two loads refer to the same id.
            object bootable = Entry(typeof(Booter), "Bootable", ("prefab", prefab), ("uniqueId", Guid.NewGuid().ToString()), ("name", "Music"));
            // The builder runs on each load of "Boot", adding two booters each time.
            Host.RegisterScene("Boot", () =>
            {
                Host.Configure(new GameObject("BooterA").AddComponent<Booter>(), ("m_Bootables", new[] { bootable }));
                Host.Configure(new GameObject("BooterB").AddComponent<Booter>(), ("m_Bootables", new[] { bootable }));
            });

            // Loading twice gives the booters a second chance to instantiate the prefab again.
            SceneManager.LoadScene("Boot");
            SceneManager.LoadScene("Boot");

            // Exactly one "Music" object remains after two loads with two booters each.
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Music");
        }

        [Fact]
        public void ContextServiceViewRegistersServicesAndInjectsALogicView()
        {
            // Scheduler, message bus and router, the services the navigate button needs.
            GameObject services = Services(typeof(UnitySchedulerServiceView), typeof(MessageBusServiceDefinition), typeof(RouterDefinition));
            LoadScene("Menu", () =>
            {
                GameObject button = new GameObject("PlayButton");
                // The navigate view reaches the Button through this MappingIconLabelButton
                // wrapper.
                MappingIconLabelButton mapping = Host.Configure(button.AddComponent<MappingIconLabelButton>(), ("m_Button", button.AddComponent<Button>()));
                Host.Configure(button.AddComponent<LogicNavigateButtonView>(), ("m_DestinationURL", "/play"), ("m_MappingButton", mapping));
                // The button object is listed as an instance of the context, so its views get the
                // context's services.
                ContextView(services, null, button);
            });
            // One frame lets the context build and inject before the click.
            Host.Step();

            // The click reaches the injected router, which navigates only once its context is complete.
            Object.FindObjectOfType<Button>().onClick.Invoke();

            // History holds "/play" exactly once: the click navigated a single time.
            Assert.Equal(new[] { "/play" }, ContextService.Default.ResolveFirst<IRouter>().History.Select(r => r.url));
        }

        [Fact]
        public void ContextServiceView_ASceneViewLeavesThePersistentServiceItFoundRegistered()
        {
            // Only a router, enough to compare instances across scene loads.
            GameObject services = Services(typeof(RouterDefinition));
            // The Boot view carries a unique id; the later Menu view carries none.
            LoadScene("Boot", () => ContextView(services, Guid.NewGuid().ToString()));
            // Captured while only the Boot context exists, to compare after two more loads.
            IRouter router = ContextService.Default.ResolveFirst<IRouter>();

            // The Menu scene's view resolves a router that is already registered; the Game scene
            // that follows has no view at all.
            LoadScene("Menu", () => ContextView(services));
            LoadScene("Game", () => { });

            // Assert.Same checks reference identity: the very router from Boot survives both
            // loads.
            Assert.Same(router, ContextService.Default.ResolveFirst<IRouter>());
        }

        [Fact]
        public void Context_AnAutoInjectedInstanceGetsADependencyRegisteredAfterThePass()
        {
            // Only a scheduler is in the scene; the context below is built by hand.
            LoadScene("Main", () => new GameObject("Scheduler").AddComponent<UnitySchedulerServiceView>());
            // A context outside the default one, driven by the scene's scheduler.
            var context = new Context("Late") { Scheduler = UnitySchedulerServiceView.Service };
            var fan = new Fan();

            // Fan asks for a Profile before any is registered in this context.
            context.AutoInject(fan);
            // Two frames pass with the dependency still missing.
            Host.Step(2);
            // The Profile is registered only after the injection pass has already run.
            context.Register("Default", new Profile { Name = "Kim" });
            Host.Step(2);

            // The null-conditional makes a missing injection fail as a null-versus-"Kim" mismatch,
            // not as an exception.
            Assert.Equal("Kim", fan.Profile?.Name);
        }

        [Fact]
        public void SchedulerRunsADelayedTaskOnTheMainThreadAfterItsDelay()
        {
            LoadScene("Main", () => new GameObject("Scheduler").AddComponent<UnitySchedulerServiceView>());
            // Wall-clock start, to measure the delay actually waited.
            float start = Time.realtimeSinceStartup;
            // A value of -1 means the callback has not run yet.
            float ranAt = -1f;
            int thread = -1;

            // Runs the callback after 0.5 s on the thread that steps frames.
            UnitySchedulerServiceView.Service.ScheduleInSecondsOnMainThread(() =>
            {
                ranAt = Time.realtimeSinceStartup;
                thread = Environment.CurrentManagedThreadId;
            }, 0.5f);
            // A callback unscheduled before the next frame does not run.
            bool unscheduledRan = false;
            // The same delegate instance goes to both schedule and unschedule; a second, identical
            // lambda would be a different delegate.
            Action unscheduled = () => unscheduledRan = true;
            UnitySchedulerServiceView.Service.ScheduleInSecondsOnMainThread(unscheduled, 0.1f);
            UnitySchedulerServiceView.Service.UnscheduleInSecondsOnMainThread(unscheduled);

            // Steps until the callback runs, giving up after the bound of 120.
            Assert.True(Host.RunUntil(() => ranAt >= 0f, 120));
            // The callback is neither early nor more than 0.1 s late: 0.5 to 0.6 s after
            // scheduling.
            Assert.InRange(ranAt - start, 0.5f, 0.6f);
            // The callback ran on the test's own thread, the one that steps frames.
            Assert.Equal(Environment.CurrentManagedThreadId, thread);
            // Although its 0.1 s passed long before, the unscheduled callback never ran.
            Assert.False(unscheduledRan);
        }

        [Fact]
        public void MessageBusDeliversAPublishedValueToItsSubscriber()
        {
            LoadScene("Main", () =>
            {
                // Sender and receiver share the "score" channel name, which is what connects them.
                Host.Configure(new GameObject("Sender").AddComponent<IntMessageBusChannelView>(), ("m_ChannelName", "score"));
                Host.Configure(new GameObject("Receiver").AddComponent<IntMessageBusChannelView>(), ("m_ChannelName", "score"));
            });
            var received = new System.Collections.Generic.List<int>();
            // Only the receiver listens; the sender's own onValue has no listener.
            GameObject.Find("Receiver").GetComponent<IntMessageBusChannelView>().onValue.AddListener(received.Add);

            GameObject.Find("Sender").GetComponent<IntMessageBusChannelView>().PublishValue(7);
            // Two frames give the bus time to deliver.
            Host.Step(2);

            // The value 7 arrives exactly once.
            Assert.Equal(new[] { 7 }, received);
        }

        [Fact]
        public void RouterHandsAURLToTheHandlerWhosePatternMatches()
        {
            IRouter router = BootRouting();

            // "/play/3" matches the "/play/<level>" rule and the scene URLHandler's pattern, and
            // no other.
            router.GoTo("/play/3");
            // Two frames let the route handler and the URLHandler build their views.
            Host.Step(2);

            // The route handler and the scene's URLHandler both take the URL.
            Assert.Equal(new[] { "PlayView(Clone)" }, RouteViews());
            Assert.Equal(new[] { "PlayCard (view)" }, Object.FindObjectsOfType<URL2View>().Select(v => v.name));
        }

        [Fact]
        public void LoadLevelHandlerLoadsTheSceneTheURLMapsTo()
        {
            // Counts how many times the Game scene is built.
            int gameLoads = 0;
            // The builder runs once per load, so the counter counts loads.
            Host.RegisterScene("Game", () => ++gameLoads);
            // The loader and scene loading services sit beside the router, together with the
            // handler that maps URLs to levels.
            GameObject services = Services(typeof(UnitySchedulerServiceView), typeof(MessageBusServiceDefinition), typeof(RouterDefinition),
                typeof(UnityAsyncLevelLoaderDefinition), typeof(SceneLoadingServiceDefinition), typeof(LoadLevelHandlerView));
            // A single rule: a URL matching "^/game$" loads the level list { "Game" }.
            Host.Configure(services.GetComponent<LoadLevelHandlerView>(), ("m_LoadingRules", new[]
            {
                Entry(typeof(LoadLevelHandlerView), "_LoadingRules", ("fromRegex", ""), ("toRegex", "^/game$"), ("levelNames", new[] { "Game" }))
            }));
            // Loaded with a unique id, like the Boot context in the persistence test.
            LoadScene("Menu", () => ContextView(services, Guid.NewGuid().ToString()));

            // Navigation alone triggers the load; the test calls no scene API itself.
            ContextService.Default.ResolveFirst<IRouter>().GoTo("/game");

            // Waits up to the bound of 60 for Game to become the active scene.
            Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Game", 60));
            // Five more frames, so a second load would have time to show in the counter.
            Host.Step(5);
            // The URL loaded Game exactly once.
            Assert.Equal(1, gameLoads);
        }

        [Fact]
        public void DocumentDBSavesAndLoadsADocument()
        {
            // Storage backed by Unity's PlayerPrefs.
            GameObject services = Services(typeof(UnityPlayerPrefsDocumentDBView));
            LoadScene("Main", () => ContextView(services));
            Profile loaded = null;

            // No frame is stepped between the save and the load.
            DocumentDB.SaveAsync("profile", new Profile { Name = "Ana", Goals = 3 });
            DocumentDB.LoadAsync<Profile>("profile").Then(p => loaded = p);

            // The assertion reads loaded at once, so the load's callback must already have run;
            // had it not, loaded would still be null here.
            Assert.Equal(("Ana", 3), (loaded.Name, loaded.Goals));
        }

        [Fact]
        public void GameStateSavesScoresAndASessionToGameStateDbAndLoadsThemBack()
        {
            // Three score slots, loaded fresh in the Main scene.
            LoadGameState(3);
            GameState.scores.RegisterNewScore(40);
            GameState.scores.RegisterNewScore(90);
            // Adds one shooting session to the saved state.
            GameState.scoringSession.RegisterShoot("left", 0.1f, 0.2f, 0.7f, "goal", 90);
            // Two frames give the save time to write.
            Host.Step(2);

            // The state is written to a file called GameState.db under persistentDataPath.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameState.db")));
            // A fresh load builds a new GameState that can only know the scores through the file.
            LoadGameState(3);

            // The best is 90, the cumulated total is 40 + 90 = 130, and the one session is
            // counted.
            Assert.Equal((90, 130, 1), (GameState.scores.highScore, GameState.scores.cumulatedHighScore, GameState.scoringSession.totalNumberOfSessions));
        }

        [Fact]
        public void JsonRoundTripsATimestampOnAWorkerThread()
        {
            LoadScene("Main", () => new GameObject("Scheduler").AddComponent<UnitySchedulerServiceView>());
            // Serialization runs through the scheduler, off the main thread.
            ISchedulerService scheduler = UnitySchedulerServiceView.Service;
            // UTC, so the stored instant does not depend on the machine's time zone.
            var kickOff = new DateTime(2024, 5, 1, 18, 30, 0, DateTimeKind.Utc);
            string json = null;
            Fixture back = null;

            // The deserialize step is chained on the serialized string, so one pass covers both
            // directions.
            scheduler.JSONSerialize(new Fixture { KickOff = kickOff, Score = 2 })
                .Then(s => { json = s; return scheduler.JSONDeserialize<Fixture>(s); })
                .Then(f => back = f);

            // StepUntil keeps frames going while the worker threads finish, with a two-second
            // limit.
            Assert.True(StepUntil(() => back != null));
            // The kick-off is written as a number: milliseconds since the Unix epoch, not a date
            // string.
            Assert.Contains("\"KickOff\":1714588200000", json);
            // DateTime equality compares ticks only, so this checks the instant but not the Kind.
            Assert.Equal((kickOff, 2), (back.KickOff, back.Score));
        }

        [Fact]
        public void CronTimeFormatGivesTheNextMatchingTime()
        {
            var now = new DateTime(2024, 3, 10, 8, 30, 0, DateTimeKind.Utc);

            // A fixed hour already past rolls to the next day; a fixed day ahead resets the finer fields.
            Assert.Equal(new DateTime(2024, 3, 11, 5, 0, 0), CronTimeFormat.NextDateTime(now, "* * * 05 00 00"));
            // From day 10 at 08:30, day 15 is ahead: the result is day 15 at 00:00:00, not at
            // 08:30:00.
            Assert.Equal(new DateTime(2024, 3, 15, 0, 0, 0), CronTimeFormat.NextDateTime(now, "* * 15 * * *"));
            // Past a fixed hour and minute, the carry goes to the day, the nearest '*' field above them.
            Assert.Equal(new DateTime(2025, 7, 21, 14, 30, 0), CronTimeFormat.NextDateTime(new DateTime(2025, 7, 20, 14, 45, 30, DateTimeKind.Utc), "* * * 14 30 00"));
            // A time span's parts and totals fill the placeholders: 90 minutes gives 30 and 90.
            Assert.Equal("30/90", TimeSpan.FromMinutes(90).ToFormattedString("{2}/{6}"));
        }

        [Fact]
        public void LeaderboardKeepsAScoreUnsentWhileSignInFailsAndRetriesOnTheNextLaunch()
        {
            // Android, so the Android leaderboard ids and the startup sign-in apply.
            Host.Platform = RuntimePlatform.Android;
            var logs = new System.Collections.Generic.List<string>();
            // Records every log text, so sign-in attempts and failures can be counted.
            m_RecordLog = (type, text) => logs.Add(text);
            Host.LogReceived += m_RecordLog;
            // The same builder serves both launches, so the second launch has the same components.
            Action build = () =>
            {
                new GameObject("GameState").AddComponent<GameState>();
                // Separate board ids for the best score and the cumulated score.
                Host.Configure(new GameObject("Leaderboard").AddComponent<Leaderboard>(), ("m_AndroidScoreLeaderboardId", "board.best"), ("m_AndroidCumulatedScoreLeaderboardId", "board.total"));
                new GameObject("Social").AddComponent<UnitySocialService>();
                GameObject button = new GameObject("LeaderboardButton");
                button.AddComponent<Button>();
                // The button that opens the leaderboard once the player is signed in.
                button.AddComponent<OpenSocialLeaderboardButton>();
            };
            LoadScene("Menu", build);
            // One frame lets the startup sign-in run.
            Host.Step();
            GameState.scores.RegisterNewScore(90);
            // Reported straight away; posting needs a sign-in that fails in this host.
            Leaderboard.ReportScore(90);
            Object.FindObjectOfType<Button>().onClick.Invoke();
            // Two frames let the click's sign-in attempt and the post finish.
            Host.Step(2);

            // The post fails, sign-in fails at startup and on the button, and no board is shown.
            Assert.Contains("Failed to post score to Score Leaderboard", logs);
            // Exactly three sign-in attempts are logged in this launch.
            Assert.Equal(3, logs.Count(l => l.StartsWith("Social.localUser.Authenticate")));
            Assert.DoesNotContain(logs, l => l.StartsWith("Social.ShowLeaderboardUI"));
            // The stored score is still marked as not sent.
            Assert.False(GameState.scores.scoreWasSentToSocialPlatform);
            // The failure is counted in PlayerPrefs, which outlives the scene reload below.
            Assert.Equal(1, PlayerPrefs.GetInt("UnitySocialService.OnAuthenticated.Failed", 0));

            // Next launch: the stored score is still unsent, so GameState signs in again to post it;
            // the Android startup sign-in is not tried again.
            logs.Clear();
            // The reload stands for the next launch of the game.
            LoadScene("Menu", build);
            Host.Step();
            // The best score of 90 survived the reload and is still unsent.
            Assert.Equal((90, false), (GameState.scores.highScore, GameState.scores.scoreWasSentToSocialPlatform));
            // Exactly one sign-in attempt in this launch, against three in the first.
            Assert.Equal(1, logs.Count(l => l.StartsWith("Social.localUser.Authenticate")));
        }

        [Fact]
        public void AudioPlaysASoundCrossFadesMusicAndMutesFromTheToggle()
        {
            // The test keeps the mixer so it can read the master volume at the end.
            AudioMixer mixer = new AudioMixer();
            AudioSource[] music = null;
            AudioSource[] sounds = null;
            LoadScene("Menu", () =>
            {
                new GameObject("GameState").AddComponent<GameState>();
                GameObject audio = new GameObject("Audio");
                audio.AddComponent<UnitySchedulerServiceView>();
                // Two music sources, which the cross-fade needs; the new track is expected on
                // source 0.
                music = new[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() };
                // One source for sound effects.
                sounds = new[] { audio.AddComponent<AudioSource>() };
                Host.Configure(audio.AddComponent<UnityAudioServiceDefinition>(), ("m_MainAudioMixer", mixer), ("m_Sources", sounds), ("m_MusicAudioSource", music));
                audio.AddComponent<UnityClockDefinition>();
                // Each clip lasts 60 s (44100 × 60 samples at 44100 Hz), so none ends during the
                // test.
                Host.Configure(audio.AddComponent<UnityAudioClipRegistrationsView>(), ("m_Clips", new[] { Clip("theme"), Clip("crowd"), Clip("kick") }));
                GameObject toggle = new GameObject("SoundToggle");
                toggle.AddComponent<Toggle>();
                toggle.AddComponent<AudioToggleButton>();
                // The context covers the audio object only; the toggle finds Audio through its
                // static holder.
                ContextOver(audio);
            });
            // One frame lets the context wake and the clips register.
            Host.Step();

            Audio.PlaySound("kick");
            // Theme starts alone before the cross-fade.
            Audio.PlayMusic("theme");
            Host.Step();
            // Cross-fades to "crowd" over 500.
            Audio.PlayMusic("crowd", 500);
            // With the 1/60 s frames the clock test measures, fifteen frames are 0.25 s, half of
            // the 500, hence the 0.4 to 0.6 range below.
            Host.Step(15);

            Assert.Equal(("kick", true), (sounds[0].clip.name, sounds[0].isPlaying));
            // The fade put "crowd" on source 0 and left "theme" on source 1.
            Assert.Equal(("theme", "crowd"), (music[1].clip.name, music[0].clip.name));
            Assert.InRange(music[0].volume, 0.4f, 0.6f);
            // The two volumes add up to 1 within three decimals, so the fade trades one source for
            // the other.
            Assert.Equal(1f, music[0].volume + music[1].volume, 3);

            // Thirty-five frames in all, about 0.58 s, past the end of the fade.
            Host.Step(20);
            // The outgoing source has stopped once the fade is complete.
            Assert.Equal((true, false), (music[0].isPlaying, music[1].isPlaying));
            Assert.Equal(1f, music[0].volume);

            // Toggle.isOn raises onValueChanged only when the value changes, so the toggle must
            // already be on here for this to reach the audio.
            Object.FindObjectOfType<Toggle>().isOn = false;
            mixer.GetFloat("MasterVolume", out float master);
            // Muting is stored in the game state and drives the mixer's MasterVolume to -80.
            Assert.Equal((true, -80f), (GameState.audio.muteEnabled, master));
        }

        [Fact]
        public void ClockFollowsFrameTimeAndTheDisplayTakesItsFrameRate()
        {
            LoadScene("Main", () =>
            {
                GameObject os = new GameObject("OS");
                os.AddComponent<UnityClockDefinition>();
                // Asks the display service for 60 frames per second.
                Host.Configure(os.AddComponent<UnityDisplayDefinition>(), ("m_TargetFrameRate", 60));
                ContextOver(os);
            });
            // A baseline, so the test measures elapsed time and not an absolute time.
            float start = Clock.time;

            // Thirty frames of host time.
            Host.Step(30);

            // Thirty frames come to 0.5 s within three decimals.
            Assert.Equal(0.5f, Clock.time - start, 3);
            // The clock's delta is the host's frame delta.
            Assert.Equal(Host.FrameDeltaTime, Clock.deltaTime, 5);
            // The requested rate reaches both Application.targetFrameRate and the display service.
            Assert.Equal((60, 60), (Application.targetFrameRate, ContextService.Default.ResolveFirst<LorriTra._OS.IDisplay>().TargetFrameRate));
        }

        [Fact]
        public void RenderURLDeliversAJpgOfTheRoutedScreenAndCachesIt()
        {
            // CameraSnapshot, ImageRendererServiceView and RenderURLAsyncOperation are looked up
            // by name in this assembly and used as MonoBehaviour.
            Assembly game = typeof(URLHandler).Assembly;
            GameObject card = new GameObject("Card");
            card.AddComponent<RectTransform>();
            // The card is the view that the URLHandler creates for "/card".
            card.AddComponent<URL2View>();
            GameObject eye = new GameObject("Eye");
            // The camera sits on a child of the card, so it goes wherever the card's view goes.
            eye.transform.SetParent(card.transform);
            // The snapshot renders the card through its child camera.
            Host.Configure((MonoBehaviour)card.AddComponent(game.GetType("LorriTra.CameraSnapshot")), ("m_Camera", eye.AddComponent<Camera>()), ("m_Target", card));
            // After this, the card serves as the prefab that the handler instantiates.
            Host.MakePrefab(card);
            MonoBehaviour operation = null;
            LoadScene("Menu", () =>
            {
                GameObject scheduler = new GameObject("Scheduler");
                scheduler.AddComponent<UnitySchedulerServiceView>();
                GameObject screen = new GameObject("Screen");
                // With no RectTransform parent and no Canvas, RectTransform.Size returns the
                // sizeDelta, so the screen measures 64 by 32.
                Host.Configure(screen.AddComponent<RectTransform>(), ("m_SizeDelta", new Vector2(64f, 32f)));
                // Shows the card for "/card" only.
                URLHandler handler = Host.Configure(screen.AddComponent<URLHandler>(), ("m_HandledRegexps", new[] { "^/card$" }), ("m_ViewPrefab", card.GetComponent<URL2View>()));
                GameObject renderer = new GameObject("ImageRenderer");
                // The renderer draws through this handler's views.
                Component view = Host.Configure((MonoBehaviour)renderer.AddComponent(game.GetType("LorriTra.ImageRendererServiceView")), ("m_URLHandlers", new[] { handler }));
                // The operation asks for "/card" as a 64 by 32 image saved as card.jpg.
                operation = Host.Configure((MonoBehaviour)new GameObject("Render").AddComponent(game.GetType("LorriTra.RenderURLAsyncOperation")),
                    ("m_ImageRendererServiceView", view), ("m_Url", "/card"), ("m_Width", 64), ("m_Height", 32), ("m_FileName", "card.jpg"));
                // The scheduler and the renderer are the services this context provides.
                ContextOver(scheduler, renderer);
            });
            byte[] image = null;
            string path = null;
            ((UnityEvent<byte[]>)operation.GetType().GetField("onImage").GetValue(operation)).AddListener(b => image = b);
            ((UnityEvent<string>)operation.GetType().GetField("onPath").GetValue(operation)).AddListener(p => path = p);

            // Trigger is reached by reflection, like the events above it.
            operation.GetType().GetMethod("Trigger").Invoke(operation, null);

            // Waits for the image, up to the bound of 60.
            Assert.True(Host.RunUntil(() => image != null, 60));
            // Starts at 1 by 1; LoadImage resizes the texture to the image it decodes.
            var decoded = new Texture2D(1, 1);
            Assert.True(decoded.LoadImage(image));
            // FF D8 is the JPEG start-of-image marker, and the decoded size is the requested 64 by
            // 32.
            Assert.Equal((0xFF, 0xD8, 64, 32), (image[0], image[1], decoded.width, decoded.height));
            Assert.Equal("file://" + Path.Combine(Application.temporaryCachePath, "card.jpg"), path);
            // The cached file holds exactly the bytes delivered to onImage.
            Assert.Equal(image, File.ReadAllBytes(path.Substring("file://".Length)));
        }

        [Fact]
        public void OpenURLFeedbackMailAndQuitGoThroughApplication()
        {
            LoadScene("Menu", () =>
            {
                GameObject app = new GameObject("Application");
                app.AddComponent<UnityApplicationDefinition>();
                Host.Configure(app.AddComponent<OpenURLView>(), ("m_URL", "https://example.com/rules"));
                // {0} and {1} in the subject and body are filled from arg1 and arg2.
                Host.Configure(app.AddComponent<FeedbackController>(), ("m_FeedbackRecipient", "help@example.com"), ("m_FeedbackSubject", "Score {0}"), ("m_FeedbackBody", "Level {1} & more"));
                GameObject button = new GameObject("QuitButton");
                MappingIconLabelButton mapping = Host.Configure(button.AddComponent<MappingIconLabelButton>(), ("m_Button", button.AddComponent<Button>()));
                // Quitting goes through the button's mapping, just as navigation does.
                Host.Configure(button.AddComponent<LogicQuitButtonView>(), ("m_MappingButton", mapping));
                ContextOver(app, button);
            });
            // One frame lets the views find the application service.
            Host.Step();
            FeedbackController feedback = Object.FindObjectOfType<FeedbackController>();
            feedback.arg1 = 42;
            feedback.arg2 = 3;

            // Opens the configured rules URL.
            Object.FindObjectOfType<OpenURLView>().Trigger();
            feedback.OpenMailForFeedback();
            // Neither opening the URL nor sending the mail requests a quit; only the button does.
            Assert.False(Host.QuitRequested);
            Object.FindObjectOfType<Button>().onClick.Invoke();

            // Worked example: "Score {0}" with 42 gives "Score 42", encoded as "Score%2042";
            // "Level {1} & more" with 3 encodes as "Level%203%20%26%20more", and '@' becomes %40.
            // The URLs arrive in call order.
            Assert.Equal(new[] { "https://example.com/rules", "mailto:help%40example.com?subject=Score%2042&body=Level%203%20%26%20more" }, Host.OpenedURLs);
            // The click requested the quit.
            Assert.True(Host.QuitRequested);
        }

        // ---- rules and error paths the jobs rest on ----

        [Fact]
        public void Routing_LeavingARouteDestroysItsViewAfterTheDelay()
        {
            IRouter router = BootRouting();
            router.GoTo("/play/3");
            // One frame builds PlayView.
            Host.Step();

            router.GoTo("/shop");
            // One frame later both views exist: PlayView is still waiting for its 100 ms teardown.
            Host.Step();
            Assert.Equal(new[] { "PlayView(Clone)", "ShopView(Clone)" }, RouteViews());

            // Ten more frames, about 0.17 s at 1/60 s each, go beyond the 100 ms.
            Host.Step(10);
            Assert.Equal(new[] { "ShopView(Clone)" }, RouteViews());
        }

        [Fact]
        public void Routing_AURLPublishedOnTheRouteChannelNavigatesOnce()
        {
            IRouter router = BootRouting();

            // A URL published on the router's navigation channel acts as a GoTo.
            ContextService.Default.ResolveFirst<IMessageBusService>().GetTypedChannel<string>(Router.MessageBusChannel_NavigationRoute).Publish("/shop");
            Host.Step();

            // The router recorded "/shop" once, not once per channel delivery.
            Assert.Equal(new[] { "/shop" }, router.History.Select(r => r.url));
        }

        [Fact]
        public void Routing_LockDropsNavigationUntilUnlockAndBackStepsThroughHistory()
        {
            IRouter router = BootRouting();

            // Navigates to "/shop" and locks there.
            router.GoTo("#lockAt(/shop)");
            // Dropped: the router is locked.
            router.GoTo("/play/1");
            // Unlocks and navigates to "/play/2".
            router.GoTo("#unlockTo(/play/2)");
            router.GoTo("/play/3");
            // Steps back one entry, dropping "/play/3".
            router.GoTo("#back(1)");

            // History changes without any stepped frame, and neither "/play/1" nor "/play/3" is
            // left in it.
            Assert.Equal(new[] { "/shop", "/play/2" }, router.History.Select(r => r.url));
        }

        [Fact]
        public void DocumentDB_AMissingKeyLoadsTheDefault()
        {
            GameObject services = Services(typeof(UnityPlayerPrefsDocumentDBView));
            LoadScene("Main", () => ContextView(services));
            // Starts non-null, so the null in the assertion shows that the callback ran and gave
            // null.
            Profile loaded = new Profile();

            DocumentDB.LoadAsync<Profile>("nobody").Then(p => loaded = p);

            // Loading a missing key does not create it.
            Assert.False(DocumentDB.HasKey("nobody"));
            Assert.Null(loaded);
        }

        [Fact]
        public void GameState_AScoreListNotYetFullRanksEachScoreAndFlagsOnlyANewBest()
        {
            // Four slots, with 25 stored first, so the list is never full here.
            LoadGameState(4);
            GameState.scores.RegisterNewScore(25);

            // Each pair is the rank that RegisterNewScore returns and the best-score flag right
            // after it.
            var registered = new[] { 60, 45, 80 }.Select(s => (GameState.scores.RegisterNewScore(s), GameState.scores.isLastScoreTheHighScore)).ToArray();

            // 60 ranks first over 25 and is the best; 45 ranks second (60, 45, 25); 80 ranks first
            // and is the new best.
            Assert.Equal(new[] { (0, true), (1, false), (0, true) }, registered);
        }

        [Fact]
        public void GameState_AFullScoreListKeepsTheBestAndRanksTheNewScore()
        {
            // Three slots, filled by the three scores below.
            LoadGameState(3);
            // The best comes last, so the list is not yet sorted when it fills.
            foreach (int score in new[] { 20, 30, 50 })
            {
                GameState.scores.RegisterNewScore(score);
            }

            // 40 pushes out 20 and ranks second in 50, 40, 30.
            Assert.Equal(1, GameState.scores.RegisterNewScore(40));
            // 40 does not beat 50.
            Assert.False(GameState.scores.isLastScoreTheHighScore);
            // 10 is below every kept score, so it is not kept and ranks -1.
            Assert.Equal(-1, GameState.scores.RegisterNewScore(10));
            // The kept scores add up to 50 + 40 + 30 = 120.
            Assert.Equal(120, GameState.scores.cumulatedHighScore);
        }

        [Fact]
        public void AsyncLoader_TheBarEndsAtFullOnceBothScenesAreLoaded()
        {
            Host.RegisterScene("Stadium", () => { });
            Host.RegisterScene("Crowd", () => { });
            var reports = new System.Collections.Generic.List<float>();
            // Preloads Stadium, then loads Crowd asynchronously, reporting progress to the list.
            LoadScene("Loading", () => Host.Configure(new GameObject("Loader").AddComponent<AsyncLoader>(), ("m_PreLoadLevel", "Stadium"), ("m_AsyncLoadLevel", "Crowd")).onProgress.AddListener(reports.Add));

            // Thirty frames are enough for both scenes to load.
            Host.Step(30);
            // The report count at that point; it must not grow afterwards.
            int count = reports.Count;
            Host.Step(10);

            // Progress ends at 1, reports 1 only once and stops once loading is done.
            Assert.Equal((1f, 1, count), (reports.Last(), reports.Count(p => p == 1f), reports.Count));
        }

        [Fact]
        public void SceneLoading_ProgressOverSeveralLevelsNeverGoesBack()
        {
            Host.RegisterScene("Stadium", () => { });
            Host.RegisterScene("Crowd", () => { });
            // A scheduler is in the scene for the loader to use.
            LoadScene("Loading", () => ContextOver(new GameObject("Scheduler").AddComponent<UnitySchedulerServiceView>().gameObject));
            var progress = new System.Collections.Generic.List<float>();
            bool done = false;

            // The loader is used directly, with callbacks for progress and for completion.
            new UnityAsyncLevelLoader().LoadLevelAsync(new[] { "Stadium", "Crowd" }, progress.Add, () => done = true);

            // Waits for completion, up to the bound of 60.
            Assert.True(Host.RunUntil(() => done, 60));
            // The last scene in the list ends up active.
            Assert.Equal("Crowd", SceneManager.GetActiveScene().name);
            // OrderBy is stable, so this holds only when each value is at least the one before it.
            Assert.Equal(progress.OrderBy(p => p), progress);
        }

        [Fact]
        public void InputFieldProxy_QueuedTextIsAppliedOnceAndNotOverWhatWasTyped()
        {
            InputFieldProxy proxy = null;
            LoadScene("Menu", () =>
            {
                new GameObject("NameField").AddComponent<InputField>();
                // The proxy finds its InputField through injection.
                proxy = Host.Configure(new GameObject("NameProxy").AddComponent<InputFieldProxy>(), ("m_Source", Host.Make(typeof(SourceProxy), ("m_SourceType", ProxySourceType.Injection))));
                // Set while the scene is being built, before the proxy has found its field.
                proxy.text = "Player";
            });
            InputField field = Object.FindObjectOfType<InputField>();
            // The queued text reached the field.
            Assert.Equal("Player", field.text);

            // The InputField raises onValueChanged here, as a user's typing would.
            field.text = "Bob";
            proxy.gameObject.SetActive(false);
            // Re-enabling the proxy must not apply the queued text a second time.
            proxy.gameObject.SetActive(true);

            // The typed "Bob" is kept.
            Assert.Equal("Bob", field.text);
        }

        [Fact]
        public void GameplaySceneDefinition_AnUnknownWeatherCodeStartsNoLoading()
        {
            // NewLevelData is a private nested type, so its entries are built through reflection.
            Type levels = typeof(GameplaySceneDefinition).GetNestedType("NewLevelData", BindingFlags.NonPublic);
            // One prefab serves as the wind, flow and level generator prefabs.
            GameObject prefab = Host.CreatePrefab("Flow");
            SceneConfigurationWrapper wrapper = null;
            GameplaySceneDefinition definition = null;
            LoadScene("Menu", () =>
            {
                GameObject loading = new GameObject("SceneLoading");
                loading.AddComponent<UnitySchedulerServiceView>();
                wrapper = loading.AddComponent<SceneConfigurationWrapper>();
                // The view sets values in the configuration wrapper, which the test inspects.
                SceneLoadingServiceView view = Host.Configure(loading.AddComponent<SceneLoadingServiceView>(), ("m_SetValues", true), ("m_SceneConfigurationWrapper", wrapper));
                ContextOver(loading);
                // The weather code "Storm" has no entry; the wind table knows only "Calm".
                definition = Host.Configure(new GameObject("Definition").AddComponent<GameplaySceneDefinition>(), ("m_SceneLoadingServiceView", view),
                    ("m_StadiumCode", "Arena"), ("m_WeatherCode", "Storm"), ("m_GamemodeCode", "Duel"), ("m_NewLevelData", Entry(typeof(GameplaySceneDefinition), "NewLevelData",
                        ("m_SceneDictionary", new[] { Entry(levels, "SceneDictionary", ("StadiumCode", "Arena"), ("TimeCode", "Day"), ("Scene", "Stadium")) }),
                        ("m_WindDictionary", new[] { Entry(levels, "WindDictionary", ("WindCode", "Calm"), ("WindPrefab", prefab)) }),
                        ("m_GamemodeDictionary", new[] { Entry(levels, "GamemodeDictionary", ("GamemodeCode", "Duel"), ("FlowPrefab", prefab), ("LevelGeneratorPrefab", prefab)) }))));
            });

            definition.StartLoading();
            // The unknown code added no configuration.
            Assert.Empty(wrapper.Configurations);
            // new GameObject() without a name is called "New Game Object", so no unnamed object
            // was created either.
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "New Game Object");

            // A known code configures the loading and the composition.
            definition.WeatherCode = "Calm";
            definition.StartLoading();
            // Two configurations were added, the loading and the composition.
            Assert.Equal(2, wrapper.Configurations.Count);
        }

        [Fact]
        public void FSM_TheInitialStateUpdatesBeforeAnyStateChange()
        {
            // The machine is driven by direct calls, with no scene or host frames.
            var machine = new Machine();

            machine.Awake();
            machine.Start();
            machine.Update();

            // Idle began once and updated once, with no state change requested.
            Assert.Equal((1, 1), (machine.Starts, machine.Updates));
        }

        // ---- helpers ----

        public class Profile
        {
            public string Name;
            public int Goals;
        }

        /// <summary>
        /// Idle comes first in Phase, so its value is 0.
        /// </summary>
        public enum Phase { Idle, Kick }

        public class Machine : FSM<Machine, Phase>
        {
            public int Starts;
            public int Updates;

            /// <summary>
            /// IdleStart and IdleUpdate are private and called nowhere in this class; the FSM test
            /// shows its base reaches them for the Idle state.
            /// </summary>
            private void IdleStart() => ++Starts;

            private void IdleUpdate() => ++Updates;
        }

        public class Fan
        {
            /// <summary>
            /// The Inject attribute on this public property is what marks it for the context.
            /// </summary>
            [Inject]
            public Profile Profile { get; set; }
        }

        public class Fixture
        {
            /// <summary>
            /// The converter writes the time as a number, the epoch milliseconds that the JSON test
            /// asserts.
            /// </summary>
            [JsonConverter(typeof(TimestampConverter))]
            public DateTime KickOff;
            public int Score;
        }

        private static void LoadGameState(int storedScores)
        {
            // Each call loads Main afresh, with a GameState keeping storedScores scores.
            LoadScene("Main", () => Host.Configure(new GameObject("GameState").AddComponent<GameState>(), ("m_NumberOfStoredScores", storedScores)));
        }

        // A context definition prefab holding the given service components, in order.
        private static GameObject Services(params Type[] components)
        {
            // The prefab is the definition the context builds its services from.
            GameObject prefab = Host.CreatePrefab("Services");
            foreach (Type type in components)
            {
                prefab.AddComponent(type);
            }
            return prefab;
        }

        private static ContextServiceView ContextView(GameObject services, string uniqueId = null, params GameObject[] instances)
        {
            // One definition in the default context. The uniqueID is null unless given, and the
            // instances are the objects the context injects.
            object definition = Entry(typeof(ContextServiceView), "_ContextBuildDefinition", ("contextName", ContextService.DefaultName),
                ("definitionPrefab", services), ("instances", instances), ("uniqueID", uniqueId));
            // The view is added to a new "Context" object in the scene being built.
            return Host.Configure(new GameObject("Context").AddComponent<ContextServiceView>(), ("m_Definitions", new[] { definition }));
        }

        // Router plus a route handler with a "/shop" view and a "/play/<level>" view (100 ms teardown),
        // and a URLHandler in the scene showing "PlayCard" on "/play/<level>".
        private static IRouter BootRouting()
        {
            // The URLHandler creates views from this prefab.
            GameObject card = Host.CreatePrefab("PlayCard");
            card.AddComponent<URL2View>();
            GameObject services = Services(typeof(UnitySchedulerServiceView), typeof(MessageBusServiceDefinition), typeof(RouterDefinition), typeof(DefaultRouteHandlerView));
            // "/shop" has no parameters; "/play/<digits>" captures the number as "level".
            Host.Configure(services.GetComponent<DefaultRouteHandlerView>(), ("m_RouteRules", new[]
            {
                Rule("^/shop$", "ShopView"),
                Rule("^/play/(?<level>\\d+)$", "PlayView", "level"),
            }));
            // The context wakes first: a URLHandler waking before it would make a scheduler of its own,
            // and the context's scheduler would then destroy itself with the services.
            LoadScene("Menu", () =>
            {
                ContextView(services);
                Host.Configure(new GameObject("Screen").AddComponent<URLHandler>(), ("m_HandledRegexps", new[] { "^/play/\\d+$" }), ("m_ViewPrefab", card.GetComponent<URL2View>()));
            });
            // The router of the default context built above.
            return ContextService.Default.ResolveFirst<IRouter>();
        }

        private static DefaultRouteHandlerView._RouteRule Rule(string regex, string view, params string[] parameters)
        {
            // Every rule waits 100 before destroying its view, which is the delay the leave test
            // steps past.
            return new DefaultRouteHandlerView._RouteRule
            {
                regex = regex,
                regexParameters = parameters,
                timeBeforeEffectiveDestroy = 100,
                viewFactoryPrefab = Host.CreatePrefab(view).AddComponent<LogicDefaultRouteHandlerViewView>(),
            };
        }

        private static string[] RouteViews()
        {
            // Sorted by name, so assertions do not depend on the order Unity finds the objects in.
            return Object.FindObjectsOfType<LogicDefaultRouteHandlerViewView>().Select(v => v.name).OrderBy(n => n).ToArray();
        }

        private static object Clip(string id)
        {
            // One channel at 44100 Hz for 44100 × 60 samples: a clip 60 s long.
            return Entry(typeof(UnityAudioClipRegistrationsView), "_Clips", ("id", id), ("clip", AudioClip.Create(id, 44100 * 60, 1, 44100, false)));
        }

        private static void ForgetResolvedServices()
        {
            foreach (Type holder in new[] { typeof(Audio), typeof(Clock) })
            {
                // A static field, so the target object is null; setting it to null makes the next
                // access resolve anew.
                holder.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        // Steps frames while worker threads run, for up to two seconds.
        private static bool StepUntil(Func<bool> condition)
        {
            // A wall-clock limit, because worker threads do not advance with host frames.
            DateTime end = DateTime.UtcNow.AddSeconds(2);
            while (!condition() && DateTime.UtcNow < end)
            {
                Host.Step();
                // Sleeping yields time to the worker threads between frames.
                Thread.Sleep(1);
            }
            // Checked once more after the deadline, so a condition met on the last pass still
            // counts.
            return condition();
        }
    }
}
