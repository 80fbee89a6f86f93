/*
 * Holds the builder for each menu scene. Each builder creates a canvas or manager objects, adds
 * the src/ components and fills their fields with the objects it makes. Program.Setup registers
 * these builders by scene name. Launch is the only builder that reads the Configuration assets and
 * the demo flag. Small helpers build the repeated parts: save slots with their metadata lines,
 * Switch-only hints, the main menu's debug panel and the episode entries.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using LongStory.Ads;
using LongStory.App;
using LongStory.Audio;
using LongStory.Constants;
using LongStory.Demo;
using LongStory.Flow;
using LongStory.Flow.Menus;
using LongStory.Gamepad;
using LongStory.IAP;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.Testing;
using LongStory.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Ui;
using static UnityEngine.Object;

namespace Example
{
    /// <summary>Each scene's objects, with the components src/ gives it, wired as their fields say.</summary>
    static class Scenes
    {
        /// <summary>
        /// Name of the permission scene. Program registers its builder under this name and returns
        /// it as the first scene on Android.
        /// </summary>
        public const string ANDROID_PERMISSIONS = "AndroidPermissions";
        /// <summary>
        /// All five supported platforms combined as flags. The Play button in Episodes uses the
        /// combination to be shown on each of them.
        /// </summary>
        const SupportedPlatforms ALL_PLATFORMS = SupportedPlatforms.OSX | SupportedPlatforms.Windows | SupportedPlatforms.iOS | SupportedPlatforms.Android | SupportedPlatforms.Switch;

        /// <summary>
        /// Builds the objects of the launch scene: a manager holder, the audio sources, the gamepad
        /// event system, window sizing, the screenshot key, the demo timer when wanted, and the
        /// first-run handler.
        /// </summary>
        public static void Launch()
        {
            GameObject managers = Node("Managers");
            var app = managers.AddComponent<ApplicationManager>();
            // Every asset Make created is handed over here, so Make must have run first or these
            // fields are null.
            app.characters = Configuration.characters;
            app.episodes = Configuration.episodes;
            app.projectLayout = Configuration.projectLayout;
            app.saveSystem = Configuration.saveSystem;
            app.sound = Configuration.sound;
            app.timing = Configuration.timing;
            app.errorHandling = Configuration.errorHandling;
            managers.AddComponent<SaveManager>();
            managers.AddComponent<IAPManager>();
            managers.AddComponent<AdManager>();
            // English is the starting target language.
            managers.AddComponent<LocalizationManager>().targetLanguage = "en";

            var audio = Node("Audio").AddComponent<AudioManager>();
            audio.music = Add<AudioSource>("Music", audio.gameObject);
            // Music and its crossfade source both loop. The crossfade source starts silent at
            // volume 0.
            audio.music.loop = true;
            audio.audioSourceForMusicCrossfading = Add<AudioSource>("Music Crossfade", audio.gameObject);
            audio.audioSourceForMusicCrossfading.loop = true;
            audio.audioSourceForMusicCrossfading.volume = 0;
            audio.sfx = Add<AudioSource>("Sound Effects", audio.gameObject);

            GameObject gamepad = Node("Gamepad");
            gamepad.AddComponent<EventSystem>();
            gamepad.AddComponent<LongStoryGamepad>();

            var window = Node("Window").AddComponent<WindowSizeManager>();
            // Both resolutions keep their ratio exactly: 1280/720 is 16/9 and 1024/768 is 4/3.
            window.resolutionFor16By9 = new Vector2(1280, 720);
            window.resolutionFor4By3 = new Vector2(1024, 768);

            // DontDestroyOnLoad keeps the screenshot key alive across later scene loads, which is
            // what lets F12 work in every scene.
            DontDestroyOnLoad(Node("Screenshot Key").AddComponent<ScreenshotKey>());
            // Only a demo run adds DemoStart. Program.Setup sets demo before any scene is built.
            if (demo)
                Node("Demo").AddComponent<DemoStart>();
            Node("First Run").AddComponent<FirstRunHandler>();
        }

        /// <summary>Host side: a demo build, whose timer starts when the game launches.</summary>
        public static bool demo;

        /// <summary>Host side: a demo build starts its timer, for the configured minutes, once the application manager is up.</summary>
        class DemoStart : MonoBehaviour
        {
            /// <summary>
            /// Start reads the minutes from ApplicationManager.instance, so the manager must be up
            /// by the time this runs.
            /// </summary>
            void Start() => DemoTimer.StartDemoTimer(ApplicationManager.instance.timing.minutesPerDemoPlay);
        }

        /// <summary>Host side: F12 takes a screenshot through the public call, in every scene.</summary>
        class ScreenshotKey : MonoBehaviour
        {
            void Update()
            {
                // GetKeyDown is true only on the frame the key goes down, so holding F12 takes a
                // single shot.
                if (Input.GetKeyDown(KeyCode.F12))
                    ScreenShotUtility.CaptureScreenAndSaveToDesktop();
            }
        }

        /// <summary>Runs before Launch, so nothing here is localized.</summary>
        public static void AndroidPermissions()
        {
            // The requester sits on the canvas itself.
            GameObject canvas = Canvas();
            var requester = canvas.AddComponent<AndroidPermissionsRequester>();
            // Plain makes a button with a child text label and returns the button's GameObject,
            // because the requester stores its buttons as GameObjects.
            GameObject Plain(string name, string label, UnityEngine.Events.UnityAction onClick)
            {
                Button button = Button(name, canvas, null, onClick);
                Text(name + " Label", button.gameObject, label);
                return button.gameObject;
            }
            requester.promptButton = Plain("Allow", "Allow saving your game", requester.AskForWritePermission);
            // The denied message is stored as a GameObject, like the buttons.
            requester.deniedText = Text("Denied", canvas, "Without storage the game can't save. Allow it in the settings.").gameObject;
            requester.quitButton = Plain("Quit", "Quit", requester.QuitApplication);
            requester.settingsButton = Plain("Settings", "Settings", requester.OpenApplicationSettings);
        }

        public static void IntroDialogue()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<IntroMenu>();
            Text("Intro", canvas, "New town, new school, new you.\nNorthwind High starts tomorrow.", true);
            // Begin is both the first selected object and the way on to the character scene.
            menu.firstSelected = Button("Begin", canvas, "Begin", menu.GoToCharacter);
        }

        public static void Character()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<CharacterMenu>();
            // This menu's debugTool is a bare node with nothing under it, unlike the full panel
            // MainMenu builds.
            menu.debugTool = Node("Debug Panel", canvas);
            Text("Title", canvas, "Who are you?", true);
            menu.nameEntry = Field<InputFieldBloom>("NameEntry", canvas, string.Empty);
            // onEndEdit passes the typed text, which the lambda drops, since EnterName takes no
            // argument.
            menu.nameEntry.onEndEdit.AddListener(name => menu.EnterName());
            var pronouns = Add<ToggleGroup>("Pronouns", canvas);
            // Only the she and femme toggles are stored on the menu. The other toggles are reached
            // only through their handlers.
            menu.goBySheToggle = Toggle("She", pronouns.gameObject, "she/her", pronouns, menu.SelectShe);
            Toggle("He", pronouns.gameObject, "he/him", pronouns, menu.SelectHe);
            Toggle("They", pronouns.gameObject, "they/them", pronouns, menu.SelectThey);
            var looks = Add<ToggleGroup>("Looks", canvas);
            menu.lookFemmeToggle = Toggle("Femme", looks.gameObject, "Femme", looks, menu.SelectFemme);
            Toggle("Masc", looks.gameObject, "Masc", looks, menu.SelectMasc);
            // Both groups get the same helpers: a passthrough on the group and ToggleOnSelect on
            // each toggle found under it. For that reason, every toggle must be created before
            // this loop.
            foreach (ToggleGroup group in new[] { pronouns, looks })
            {
                group.gameObject.AddComponent<SelectableToggleGroupPassthrough>();
                foreach (Toggle toggle in group.GetComponentsInChildren<Toggle>())
                    toggle.gameObject.AddComponent<ToggleOnSelect>();
            }
            menu.previewText = Text("Preview", canvas, string.Empty);
            menu.previewDialogueText = "Jordan: Have you met the new kid? Everyone likes <herhimthem/>.";
            Button("Back", canvas, "Back", menu.GoBack);
            // Next is given EnterName before GoToSelectSlots.
            Button("Next", canvas, "Next", menu.EnterName, menu.GoToSelectSlots);
            // Focus starts on the name field.
            menu.firstSelected = menu.nameEntry;
        }

        /// <summary>The save slots: of a new game (choose) or of the game in play (save, load, erase).</summary>
        static void Slots(bool newGame)
        {
            // The menu sits on the canvas, while SaveSlotsUI and CurrentSlotUI share one "Slots"
            // node.
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<SaveSlotsMenu>();
            menu.debugTool = Node("Debug Panel", canvas);
            var ui = Node("Slots", canvas).AddComponent<SaveSlotsUI>();
            var current = ui.gameObject.AddComponent<CurrentSlotUI>();
            ui.slotsMenu = menu;
            ui.currentSlotUI = current;
            // Three entries, matching numberOfSlots in Configuration. The loop below fills both
            // arrays by index.
            ui.slotsMetadata = new SaveSlotsMetadataUpdate[3];
            current.slotIndicators = new GameObject[3];

            if (!newGame)
            {
                GameObject auto = Node("Autosave", ui.gameObject);
                var autoSlot = auto.AddComponent<SaveAutoSlotSelectable>();
                // The autosave's metadata follows slot -1 and is not stored in slotsMetadata,
                // which holds only the three user slots.
                Metadata(auto, -1);
                current.autosaveSlotIndicator = Text("Autosave Current", auto, "<- current").gameObject;
                autoSlot.currentSlotUI = current;
                autoSlot.saveInstructions = Hint("Save Hint", canvas, "Y: save to the slot");
                autoSlot.deleteInstructions = Hint("Delete Hint", canvas, "X: erase the slot");
                Button("LoadAutosave", auto, "Load autosave", ui.LoadAutoSave);
            }
            for (int i = 0; i < 3; i++)
            {
                // This copy is needed because the lambdas capture the loop variable i itself,
                // which is 3 after the loop. Without the copy, every slot button would act on 3
                // instead of 0, 1 or 2.
                int slot = i;
                GameObject slotObject = Node("Slot" + (i + 1), ui.gameObject);
                // In a new game a slot is a button that selects it. The in-game scene instead uses
                // SaveSlotsSelectable plus separate save, load and erase buttons.
                if (newGame)
                {
                    slotObject.AddComponent<Button>().onClick.AddListener(() => ui.SelectUserSave(slot));
                    slotObject.AddComponent<SelectSaveSlotsSelectable>();
                }
                else
                    slotObject.AddComponent<SaveSlotsSelectable>();
                ui.slotsMetadata[i] = Metadata(slotObject, i);
                // Names count from one: index 0 builds Slot1, its four metadata texts and "Slot1
                // Current".
                current.slotIndicators[i] = Text("Slot" + (i + 1) + " Current", slotObject, "<- current").gameObject;
                if (!newGame)
                {
                    Button("Save" + (i + 1), slotObject, "Save", () => ui.SaveUserSave(slot));
                    Button("Load" + (i + 1), slotObject, "Load", () => ui.LoadUserSave(slot));
                    Button("Erase" + (i + 1), slotObject, "Erase", () => ui.EraseUserSave(slot));
                }
            }
            if (newGame)
            {
                ui.nextButton = Button("Next", canvas, "Start", ui.SubmitUserSave);
                // Start begins non-interactable.
                ui.nextButton.interactable = false;
            }
            Button("Back", canvas, "Back", menu.GoBack);
            // The true argument includes inactive children, so the first Selectable under the
            // slots node is found even if it is inactive.
            menu.firstSelected = ui.GetComponentInChildren<Selectable>(true);
        }

        /// <summary>
        /// Adds one slot's metadata updater and its four text lines, named after the slot object:
        /// "Slot2 Episode", "Slot2 Name", "Slot2 Partner" and "Slot2 Time". followSlot is -1 for
        /// the autosave and the slot index otherwise.
        /// </summary>
        static SaveSlotsMetadataUpdate Metadata(GameObject slot, int followSlot)
        {
            var metadata = slot.AddComponent<SaveSlotsMetadataUpdate>();
            metadata.followSlot = followSlot;
            metadata.episodeLine = Text(slot.name + " Episode", slot, string.Empty);
            metadata.nameLine = Text(slot.name + " Name", slot, string.Empty);
            metadata.partnerLine = Text(slot.name + " Partner", slot, string.Empty);
            metadata.timeLine = Text(slot.name + " Time", slot, string.Empty);
            return metadata;
        }

        /// <summary>A gamepad hint, shown on the Switch only.</summary>
        static CanvasGroup Hint(string name, GameObject parent, string text)
        {
            // The platform filter sits on the CanvasGroup's object, which also holds the hint
            // text.
            var hint = Add<CanvasGroup>(name, parent);
            hint.gameObject.AddComponent<DisplayForPlatform>().showOnPlatform = SupportedPlatforms.Switch;
            Text(name + " Text", hint.gameObject, text);
            return hint;
        }

        /// <summary>
        /// Both slot scenes share Slots. true builds the chooser shown for a new game.
        /// </summary>
        public static void SelectSaveSlot() => Slots(true);

        public static void SaveSlots() => Slots(false);

        public static void MainMenu()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<MainMenu>();
            // Only the main menu gets the full debug panel. The other menus get an empty node.
            menu.debugTool = DebugPanel(canvas);
            var banner = Image("Banner", canvas, "interface/main_title_banner");
            banner.gameObject.AddComponent<ComponentImageLocalizer>().imageComponentToTranslate = banner;
            // The component is given both versions of the title: the English text and the
            // localized logo image.
            var title = Node("Title", canvas).AddComponent<GameObjectAlternateOnNonEnglish>();
            title.defaultGameObject = Text("Title English", title.gameObject, "NORTHWIND HIGH").gameObject;
            title.alternateGameObject = Image("Title Localized", title.gameObject, "translations/images/zh_longstory_logo").gameObject;
            Text("Tagline", canvas, "A story in three episodes.").gameObject.AddComponent<HideOnNonEnglish>();

            menu.continueButton = Button("Continue", canvas, "Continue", menu.GoToGame);
            // Continue also carries DisableOnNoActiveSave.
            menu.continueButton.gameObject.AddComponent<DisableOnNoActiveSave>();
            Button("NewGame", canvas, "New Game", menu.GoToCharacter);
            Button("Episodes", canvas, "Episodes", menu.GoToEpisodes);
            menu.saveSlotsButton = Button("SaveSlots", canvas, "Save Slots", menu.GoToSaveSlots);
            Button("Options", canvas, "Options", menu.GoToOptions);
            Button("Gallery", canvas, "Gallery", menu.GoToGallery);
            // The quit button is placed only under the second item holder, not under the standard
            // items.
            var platformItems = Node("Platform Items", canvas).AddComponent<ActivateQuitButtonForSteam>();
            platformItems.standardMenuItems = Node("Standard Items", platformItems.gameObject);
            platformItems.steamMenuItems = Node("Desktop Items", platformItems.gameObject);
            menu.quitButton = Button("Quit", platformItems.steamMenuItems, "Quit", menu.QuitApplication);

            GameObject hero = Node("Hero", canvas);
            hero.AddComponent<HideHeroUnit>();
            Text("Hero Text", hero, "Episode 2 is out! Watch a video to get it at half price.", true);
            Button("WatchVideo", hero, "Watch a video", menu.WatchVideo);

            Button("English", canvas, "English", menu.SetLanguageToEnglish);
            Button("Chinese", canvas, "中文", menu.SetLanguageToChinese);
            Button("TestScripts", canvas, "Test Scripts", menu.GoToTestScripts);
            // Debug activates the panel built above. The panel's own close button deactivates it.
            Button("Debug", canvas, "Debug", () => menu.debugTool.SetActive(true));
            Text("Switch Hint", canvas, "Press A to choose").gameObject.AddComponent<DisplayForPlatform>().showOnPlatform = SupportedPlatforms.Switch;

            // This loop must follow every button creation, the debug panel's included, because it
            // reaches only buttons that exist now. The true argument takes inactive ones too. Each
            // button gets the click sound and a disabled highlight Image child.
            var click = Resources.Load<AudioClip>("audio/click");
            foreach (Button button in canvas.GetComponentsInChildren<Button>(true))
            {
                button.gameObject.AddComponent<PlaySFXOnClick>().sfx = click;
                var highlight = button.gameObject.AddComponent<ShowImageIfSelected>();
                highlight.Highlight = Add<Image>(button.name + " Highlight", button.gameObject);
                highlight.Highlight.enabled = false;
            }
            // Continue answers the AdvanceStory action and is also the first selected object.
            Trigger(menu.continueButton, "AdvanceStory");
            menu.firstSelected = menu.continueButton;
        }

        /// <summary>The menus' debug panel: script buttons, the exporters and the cheat gesture.</summary>
        static GameObject DebugPanel(GameObject canvas)
        {
            // The panel groups the script buttons, an episode picker, the exporters and a cheat
            // component.
            GameObject panel = Node("Debug Panel", canvas);
            Text("Debug Title", panel, "Debug tools");
            Node("Scripts", panel).AddComponent<PopulateDebugScriptButtons>();
            var picker = Add<Dropdown>("EpisodePicker", panel);
            picker.captionText = Text("EpisodePicker Caption", picker.gameObject, "episode1");
            GameObject tools = Node("Exporters", panel);
            var next = tools.AddComponent<NextTagExtractor>();
            var variables = tools.AddComponent<VariableExtractor>();
            var strings = tools.AddComponent<StringExtractor>();
            // One dropdown feeds all three exporters, so they all act on the same picked episode.
            // Its caption starts as "episode1".
            next.episodeSelector = variables.episodeSelector = strings.chapterSelector = picker;
            var localization = tools.AddComponent<LocalizationTest>();
            var export = tools.AddComponent<DebugExportScripts>();
            tools.AddComponent<CheatMaster>();
            // These buttons carry no label text, only their object names.
            Button("ExtractNextFiles", panel, null, next.ExtractStoryScriptFilenamesFromEpisode);
            Button("ExtractVariables", panel, null, variables.ExtractVariablesFromEpisode);
            Button("ExtractStrings", panel, null, strings.ExtractStringsFromChapter);
            Button("TestLocalization", panel, null, localization.TestLocalization);
            Button("UnusedTranslations", panel, null, localization.ExportUnusedOrBrokenStrings);
            Button("FlaggedLines", panel, null, localization.ExportFlaggedLines);
            Button("PairedLines", panel, null, localization.ExportPairedLines);
            Button("NameTags", panel, null, localization.ExportNameTags);
            Button("OptimizeTranslations", panel, null, localization.OptimizeFile);
            Button("ExportScripts", panel, null, export.ExportScripts);
            // Close only deactivates the panel.
            Button("CloseDebug", panel, null, () => panel.SetActive(false));
            return panel;
        }

        public static void Options()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<OptionsMenu>();
            menu.debugTool = Node("Debug Panel", canvas);
            var logo = Image("Logo", canvas, "interface/options_longstory_logo");
            logo.gameObject.AddComponent<ComponentImageLocalizer>().imageComponentToTranslate = logo;
            Button("Mute", canvas, "Sound on/off", menu.ToggleMute);
            Button("RestartEpisode", canvas, "Restart Episode", menu.RaiseWarning);
            Button("SaveSlots", canvas, "Save Slots", menu.GoToSaveSlots);
            Button("MainMenu", canvas, "Main Menu", menu.GoToMainMenu);
            // Back is the first selection, and it returns to the game.
            menu.firstSelected = Button("Back", canvas, "Back", menu.GoToGame);
            Button("Quit", canvas, "Quit", menu.QuitApplication);
        }

        public static void Episodes()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<EpisodesMenu>();
            menu.debugTool = Node("Debug Panel", canvas);

            // Tab indices 0 and 1 must line up with the order of tabButtons and tabMenus below: 0
            // is the episode list and 1 is the specials list.
            var tabs = Node("Tabs", canvas).AddComponent<SwapTabs>();
            GameObject list = Node("Episode List", canvas), specials = Node("Special List", canvas, false);
            Button episodesTab = Button("EpisodesTab", tabs.gameObject, "Episodes", () => tabs.SelectTab(0));
            Button specialsTab = Button("SpecialsTab", tabs.gameObject, "Specials", () => tabs.SelectTab(1));
            Trigger(episodesTab, "OpenEpisodesTab");
            Trigger(specialsTab, "OpenSpecialsTab");
            tabs.tabButtons = new[] { episodesTab, specialsTab };
            tabs.tabMenus = new[] { list, specials };

            var picker = Node("Episode Menu", canvas).AddComponent<SelectCurrentEpisodeMenuItem>();
            picker.episodeListTabButton = episodesTab;
            picker.specialListTabButton = specialsTab;
            // Episode 3 is the special, as in the Episodes configuration, and its entry goes into
            // the specials list.
            picker.specialEpisodes = new List<int> { 3 };
            // Buttons are in episode order: index 0 is episode 1 and index 2 is episode 3.
            picker.episodeButtons = new List<Button>
            {
                EpisodeEntry(menu, list, 1, "Episode 1"),
                EpisodeEntry(menu, list, 2, "Episode 2"),
                EpisodeEntry(menu, specials, 3, "Special: Episode 3"),
            };
            // Index 2 is the episode 3 button, which becomes the specials list's default button.
            specials.AddComponent<SelectDefaultEpisodeMenuItem>().defaultEpisodeButton = picker.episodeButtons[2];
            menu.episodeMenu = picker;
            GameObject cursor = Node("Glow Cursor", canvas);
            // All five buttons, two tabs and three episodes, move the same cursor object to
            // themselves when selected.
            foreach (Button button in new[] { episodesTab, specialsTab }.Concat(picker.episodeButtons))
                button.gameObject.AddComponent<MoveObjectToThisPositionOnSelect>().objectToMove = cursor;

            menu.previewDescription = Text("Preview", canvas, string.Empty);
            menu.previewBackground = Image("Preview Image", canvas);
            menu.lockText = Text("LockText", canvas, "Finish the episode before to play this one.", true).gameObject;
            menu.lockImage = Text("Lock", canvas, "[locked]").gameObject;
            menu.switchInstructions = Text("Switch Hint", canvas, "Press A to play").gameObject.AddComponent<DisplayForPlatform>();
            menu.switchInstructions.showOnPlatform = SupportedPlatforms.Switch;
            menu.playEpisode = Button("Play", canvas, "Play", menu.Play);
            // Play is shown on all five platforms, unlike the Switch-only hint above.
            menu.playEpisode.gameObject.AddComponent<DisplayForPlatform>().showOnPlatform = ALL_PLATFORMS;
            menu.buyEpisode = Button("BuyEpisode", canvas, "Buy", menu.BuyEpisode);
            menu.buyBundleButton = Button("BuyBundle", canvas, "Buy all episodes", menu.BuyBundle).gameObject;
            menu.restorePurchasesButton = Button("RestorePurchases", canvas, "Restore Purchases", menu.RestorePurchases);
            menu.saleButton = Button("Sale", canvas, "Half price: watch a video", menu.WatchAdvertisement).gameObject;
            Button("Back", canvas, "Back", menu.GoToMainMenu);
            // Focus starts on episode 1's button.
            menu.firstSelected = picker.episodeButtons[0];
        }

        /// <summary>An episode's entry: its purchase display, holding the button that selects it.</summary>
        static Button EpisodeEntry(EpisodesMenu menu, GameObject list, int episode, string label)
        {
            // Entries step 100 units down by episode number: episode 1 at y -100, episode 2 at
            // -200, and episode 3 at -300 inside the specials list. The click lambda uses the
            // episode parameter, which is distinct for each call, so no copy is needed.
            var display = Node("Episode" + episode + " Entry", list).AddComponent<EpisodePurchaseDisplay>();
            display.transform.localPosition = new Vector3(0, -100 * episode);
            display.episodeNumber = episode;
            display.episodeButton = Button("Episode" + episode, display.gameObject, label, () => menu.SelectEpisode(episode));
            display.episodeButton.gameObject.AddComponent<SelectEpisodeOnSelect>();
            // The lock image carries a "[locked]" text child.
            display.lockImage = Add<Image>("Episode" + episode + " Lock", display.gameObject);
            Text("Episode" + episode + " Locked", display.lockImage.gameObject, "[locked]");
            display.priceText = Text("Episode" + episode + " Price", display.gameObject, string.Empty);
            return display.episodeButton;
        }

        public static void EndEpisode()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<EndEpisodeMenu>();
            menu.debugTool = Node("Debug Panel", canvas);
            // The title card's RawImage is both displayed and handed to the
            // DynamicPreviewBackground on the same object, which is set to use the next episode's
            // card.
            var card = Image("Title Card", canvas).gameObject.AddComponent<DynamicPreviewBackground>();
            card.useNextEpisodeTitleCard = true;
            card.previewBackground = card.GetComponent<RawImage>();
            var text = Node("End Text", canvas).AddComponent<EndOfEpisodeTextUpdater>();
            text.toBeContinuedText = Text("ToBeContinued", canvas, string.Empty);
            menu.dismissTitleCardButton = Button("Dismiss", canvas, "Continue", menu.DismissTitleCard);

            // The buy text and buy button sit under purchaseNeededDisplay, and the closing text
            // sits under endGameDisplay. The menu holds both holders.
            menu.purchaseNeededDisplay = Node("Purchase Needed", canvas);
            text.buyEpisodeText = Text("BuyText", menu.purchaseNeededDisplay, string.Empty);
            Button("BuyEpisode", menu.purchaseNeededDisplay, "Buy", menu.BuyEpisode);
            menu.endGameDisplay = Node("End Of Game", canvas);
            Text("The End", menu.endGameDisplay, "That was the last episode. Thank you for playing!", true);

            Button("WatchAd", canvas, "Half price: watch a video", menu.WatchAdvertisement);
            menu.buyBundleButton = Button("BuyBundle", canvas, "Buy all episodes", menu.BuyBundle).gameObject;
            menu.goToEpisodesButton = Button("Episodes", canvas, "Episodes", menu.GoToEpisodes).gameObject;
            Button("MainMenu", canvas, "Main Menu", menu.GoToMainMenu);
            // The button that dismisses the title card is selected first.
            menu.firstSelected = menu.dismissTitleCardButton;
        }

        public static void Gallery()
        {
            GameObject canvas = Canvas();
            var menu = canvas.AddComponent<GalleryMenu>();
            menu.debugTool = Node("Debug Panel", canvas);
            // The credits scroll view holds both the credits text and the scroller.
            var credits = Add<ScrollRect>("Credits", canvas);
            Text("Credits Text", credits.gameObject, "Story: the writers' room\nArt: the art team\nMusic: the sound team", true);
            var scroller = credits.gameObject.AddComponent<AutoScroller>();
            scroller.creditScrollRect = credits;
            // The scroller moves from position 1 to 0 over a scrollTime of 5.
            scroller.startScrollPosition = 1;
            scroller.finalScrollPosition = 0;
            // framesPerSecond is the reciprocal of the host's frame step, which ties the
            // scroller's frame rate to the host's.
            scroller.framesPerSecond = 1 / UnityHost.Host.FRAME_STEP;
            scroller.scrollTime = 5;
            // Website passes a fixed address to the menu's OpenURL.
            Button("Website", canvas, "Website", () => menu.OpenURL("https://example.com/northwind-high"));
            menu.firstSelected = Button("Back", canvas, "Back", menu.GoToMainMenu);
        }
    }
}
