/*
 * Shows the end-of-mission result panel over a city map and drives what follows it. CityScape
 * calls Activate with rescue counts and a victory state, which picks the title, medal, stat rows,
 * merc buttons and one of two button layouts, then marks the panel active. Each frame Update fades
 * the overlay in or out, UpdateInput waits out a delay before the bottom buttons respond, and Draw
 * renders title, sliding merc buttons and the stats panel. Continue commits merc mission counts
 * once, sends the player to upgrade screens while points remain, then plays a VictoryTrack, logs
 * the result and returns to the geoscape through CityScape. StatLine holds one panel row and hands
 * its position and value to a draw callback back in the screen.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo {
  internal class CityVictoryScreen {
    /// <summary>
    /// Width of the stats panel's shadow rectangle; the paper on top of it is 20 px narrower.
    /// </summary>
    private const int PANELWIDTH = 360;
    private const int MERCBUTTONWIDTH = 448;
    /// <summary>
    /// Merc buttons are stacked 104 px apart in GenerateMercButtons, which is this height plus
    /// MERCBUTTONGAP.
    /// </summary>
    private const int MERCBUTTONHEIGHT = 96;
    private const int MERCBUTTONGAP = 8;

    /// <summary>
    /// Fade durations handed to Helpers.GetDelta by Update; FADEOUTTIME is also reused as the 0.2
    /// blend weight toward white for several stat row colours.
    /// </summary>
    private const float FADEINTIME = .3f;
    private const float FADEOUTTIME = .2f;
    private const float CONTINUEDELAY = 2.2f; //Time before the Continue button pops up, and SFX chime

    private float levelCompletionTime;
    private int peopleRescued;
    private int scientistsRescued;
    private Color maintextColor;
    private string mainText;
    private string subText;
    /// <summary>
    /// Minimum civilian rescues for the mission; medal tiers are measured as offsets above it.
    /// </summary>
    private int rescueThreshold;

    /// <summary>
    /// Fade progress of the whole overlay; Draw skips everything at 0 or below and shows some parts
    /// only once it reaches 1.
    /// </summary>
    private float transition;
    /// <summary>
    /// Seconds the left mouse button has been held; past a quarter second the panel is hidden so
    /// the map can be seen.
    /// </summary>
    private float mouseLeftHoldTimer;
    private CityVictoryState cityVictoryState;
    private CityScape.VictoryState victorystate;
    private CityScape cityScape;

    private MenuButton[] menuButtons;
    private MercButton[] mercButtons;
    private Player ownerPlayer;
    private bool hasClickedUpgrade;
    /// <summary>
    /// Set in Activate, shown in the medal row and passed to CityScape.DoLog on both continue and
    /// concede.
    /// </summary>
    private Medal medalAwarded;
    /// <summary>
    /// Grows toward 1 over CONTINUEDELAY; until it reaches 1 the bottom buttons and tips are
    /// neither drawn nor updated.
    /// </summary>
    private float continueButtonDelay;

    private StatLine[] statLines;
    private TipSystem tipSystem;
    /// <summary>
    /// Written by DrawStatsPanel each frame and read by the Draw*Line callbacks, so rows slide
    /// together with the panel paper.
    /// </summary>
    private Vector2 panelOffset;

    /// <summary>
    /// Becomes true on the first merc or Continue click, after mission counts have been advanced.
    /// </summary>
    public bool HasClickedUpgrade {
      get {
        return hasClickedUpgrade;
      }
    }

    public CityVictoryScreen(Player player) {
      ownerPlayer = player;
      tipSystem = new TipSystem();
    }

    //CityScape must inform this panel to trigger victory
    public void Update(float elapsedTime) {
      // Fades toward full while active, and back down while dormant or hidden by a held mouse
      // button.
      if (cityVictoryState == CityVictoryState.active) {
        transition = Helpers.Clamp(transition + Helpers.GetDelta(elapsedTime, FADEINTIME));
      } else {
        transition = Helpers.Clamp(transition - Helpers.GetDelta(elapsedTime, FADEOUTTIME));
      }
    }

    /// <summary>
    /// Asks each merc button whether it reports an upgrade; only used to decide whether to play the
    /// trumpet when the delay ends.
    /// </summary>
    private bool isUpgradeAvailable() {
      if (mercButtons == null || mercButtons.Length <= 0) {
        return false;
      }
      for (int i = 0; i < mercButtons.Length; i++) {
        if (mercButtons[i].IsUpgradeAvailable) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the control-mode index, not the button index, of the first listed merc whose owner
    /// has unspent upgrade points, or -1 when there are none or no buttons.
    /// </summary>
    private int UpgradeIndexAvailable() {
      if (mercButtons == null || mercButtons.Length <= 0) {
        return -1;
      }
      for (int i = 0; i < mercButtons.Length; i++) {
        int index = mercButtons[i].AssociatedControlIndex;
        if (ownerPlayer.controlmodes[index].AvailableUpgradePoints > 0) {
          return index;
        }
      }
      return -1;
    }

    public void UpdateInput(float elapsedTime, InputManager inputManager) {
      // A dormant panel ignores input entirely, including the mouse-hold peek and the right-press
      // continue.
      if (cityVictoryState == CityVictoryState.dormant) {
        return;
      }

      //Allow time for player to read victory or medal
      if (continueButtonDelay >= 1) {
        tipSystem.UpdateInput(elapsedTime, inputManager);
      }
      if (continueButtonDelay < 1) {
        // The trumpet plays only on the frame the delay first crosses 1, and only when some merc
        // button reports an upgrade.
        continueButtonDelay = Helpers.Transition(elapsedTime, continueButtonDelay, CONTINUEDELAY);
        if (continueButtonDelay >= 1 && isUpgradeAvailable()) {
          Assets.screenManager.audiomanager.PlaySound("trumpet");
        }
      }

      if (continueButtonDelay >= 1) {
        for (int i = 0; i < menuButtons.Length; i++) {
          menuButtons[i].UpdateInput(elapsedTime, inputManager);
        }
      }
      // Merc buttons take input from the start, unlike the bottom buttons which wait for the
      // delay.
      if (mercButtons != null) {
        for (int i = 0; i < mercButtons.Length; i++) {
          mercButtons[i].UpdateInput(elapsedTime, inputManager);
        }
      }

      // Holding the left button hides an active panel after 0.25 s; releasing restores it, so the
      // player can peek at the map. Hidden is only entered from active, so a dormant or already
      // hidden panel is left alone.
      if (inputManager.MouseLeftHeld) {
        mouseLeftHoldTimer += elapsedTime;
        if (mouseLeftHoldTimer > .25f && cityVictoryState == CityVictoryState.active) {
          cityVictoryState = CityVictoryState.hidden;
        }
      } else {
        if (cityVictoryState == CityVictoryState.hidden) {
          cityVictoryState = CityVictoryState.active;
        }
      }
      // Reset on release so the next hold starts timing from zero.
      if (!inputManager.MouseLeftHeld && mouseLeftHoldTimer > 0) {
        mouseLeftHoldTimer = 0;
      }

      // Right press is a Continue shortcut, honoured only for the states MissionSuccessful
      // accepts.
      if (inputManager.PressRight && MissionSuccessful(victorystate)) {
        OnClickContinue(null, null);
      }
    }

    /// <summary>
    /// Entry point used by CityScape at mission end; everything Draw and UpdateInput rely on
    /// (texts, medal, buttons, stat rows) is built here before the state turns active.
    /// </summary>
    public void Activate(int pplRescued, int sciRescued, CityScape.VictoryState victoryState, int threshold, CityScape city) {
      // Resets every player slot's cursor to the normal arrow.
      for (int i = 0; i < Constants.MAXPLAYERS; i++) {
        Assets.screenManager.ChangeCursor(ScreenManager.MouseCursor.normal, i);
      }

      levelCompletionTime = city.LevelTimer;
      rescueThreshold = threshold;
      cityScape = city;
      victorystate = victoryState;
      peopleRescued = pplRescued;
      scientistsRescued = sciRescued;

      // Civilian medal from rescues above the threshold: with a threshold of 20, rescues are
      // compared to 20 plus the gold offset, then 20 plus the silver offset; anything lower, even
      // below 20, gets Bronze. The assault branch below replaces this with a time-based medal.
      if (peopleRescued >= rescueThreshold + Constants.GOLDMEDALTHRESHOLD) {
        medalAwarded = Medal.Gold;
      } else if (peopleRescued >= rescueThreshold + Constants.SILVERMEDALTHRESHOLD) {
        medalAwarded = Medal.Silver;
      } else {
        medalAwarded = Medal.Bronze;
      }

      // Each victory state picks title, subtitle, sounds and a button layout: success states get
      // Continue plus Restart, the two failure states get Try Again plus Concede.
      if (victoryState == CityScape.VictoryState.allCiviliansGone) {
        mainText = "EVACUATION SUCCESS";
        if (peopleRescued <= 0) {
          subText = "Oh the humanity!";
        } else {
          subText = "Situation is pristine.";
        }
        CreateContinueButton();
      } else if (victoryState == CityScape.VictoryState.allZombiesGone) {
        mainText = "ALL ZED DESTROYED";
        subText = "Now is the time to plunge into glory.";
        Assets.screenManager.audiomanager.PlaySound("cheering");
        CreateContinueButton();
      } else if (victoryState == CityScape.VictoryState.scorchedEarthFail) {
        mainText = "ZED PREVAILS";
        subText = "You need to destroy all Zed before nightfall.";
        CreateRestartButton();
        int width = Constants.optionsData.VideoWidth;
        int height = Constants.optionsData.VideoHeight;
        tipSystem.Activate(width / 2 - 192, height / 2 + 100, 385, 120, Cardinal.south);
      } else if (victorystate == CityScape.VictoryState.insufficientRescued) {
        // For a threshold of 20 and 19 rescues the shortfall is 1 and the singular "just ...
        // civilian!" text is used; 17 rescues gives "3 more civilians".
        int shortfall = threshold - pplRescued;
        mainText = "ZED PREVAILS";
        if (shortfall > 1) {
          subText = "You needed to rescue " + shortfall + " more civilians";
        } else {
          subText = "You needed to rescue just " + shortfall + " more civilian!";
        }
        CreateRestartButton();
      } else {
        // Any remaining state, including scorchedEarthVictory, is an assault win whose medal
        // depends on completion time: at or under the gold time is Gold, at or under the silver
        // time is Silver, else Bronze.
        mainText = "ASSAULT SUCCESSFUL";
        subText = "Zed's dead.";
        Assets.screenManager.audiomanager.PlaySound("cheering");

        if (levelCompletionTime <= Constants.ASSAULTGOLDTIME) {
          medalAwarded = Medal.Gold;
        } else if (levelCompletionTime <= Constants.ASSAULTSILVERTIME) {
          medalAwarded = Medal.Silver;
        } else {
          medalAwarded = Medal.Bronze;
        }

        CreateContinueButton();
      }

      // Merc buttons are built only for these three states; all others get red title text and an
      // empty merc array, which Draw and the input loop treat as nothing to show.
      if (victoryState == CityScape.VictoryState.allCiviliansGone
          || victorystate == CityScape.VictoryState.allZombiesGone
          || victorystate == CityScape.VictoryState.scorchedEarthVictory) {
        maintextColor = Constants.UICOLOR;
        mercButtons = GenerateMercButtons();
      } else {
        maintextColor = new Color(240, 80, 80);
        mercButtons = new MercButton[0];
      }

      // Stat rows read the medal, threshold and victory state set above, so this must run after
      // them.
      GenerateStatLines();
      cityVictoryState = CityVictoryState.active;
    }

    /// <summary>
    /// Decides whether the right-press shortcut may continue.
    /// </summary>
    private bool MissionSuccessful(CityScape.VictoryState victoryState) {
      if (victoryState == CityScape.VictoryState.allZombiesGone
        || victoryState == CityScape.VictoryState.scorchedEarthVictory
        || victorystate == CityScape.VictoryState.allCiviliansGone) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Builds the stats panel rows top to bottom from a point 195 px left and 170 px above screen
    /// centre; each row's Y is fixed here and never recomputed.
    /// </summary>
    private void GenerateStatLines() {
      Point loc = new Point((int)Helpers.GetScreenCenter().X - 195, (int)Helpers.GetScreenCenter().Y - 170);

      List<StatLine> statList = new List<StatLine>();

      //TIMER
      TimeSpan t = TimeSpan.FromSeconds(levelCompletionTime);
      // Converts seconds to a clock string through DateTime ticks; 125 seconds is formatted as
      // "2:05".
      DateTime d = new DateTime(t.Ticks);
      string mytime = d.ToString("m:ss");
      StatLine line = new StatLine(loc.X, loc.Y, "Mission time", new string[] { "Total time spent", "in planning and", "evacuation phases." },
        DrawGenericLine, mytime, 0, new Color(224, 224, 224));
      statList.Add(line);

      // Assault victories get a shorter panel: time, fixed VP reward, fixed scientist reward and a
      // time-based medal, then return early.
      if (victorystate == CityScape.VictoryState.scorchedEarthVictory) {
        loc.Y += 100;
        StatLine line_vps = new StatLine(loc.X, loc.Y, "Victory points", new string[] { "Victory points", "rewarded." },
          DrawCivRescueLine, string.Empty, Constants.GAME_ASSAULT_VP_REWARD, Constants.UICOLOR);
        statList.Add(line_vps);

        loc.Y += 50;
        StatLine line_sci = new StatLine(loc.X, loc.Y, "Scientists", new string[] { "You scrounged up", Constants.GAME_ASSAULTSCIENTISTREWARD.ToString() + " able scientists." },
          DrawSciRescueLine, string.Empty, Constants.GAME_ASSAULTSCIENTISTREWARD, Helpers.Lerp(Constants.RESEARCHCOLOR, Color.White, FADEOUTTIME));
        statList.Add(line_sci);

        loc.Y += 95;
        StatLine line_medal = new StatLine(loc.X, loc.Y, "Medal rating", new string[] { "Gold: Less than " + Constants.ASSAULTGOLDTIME + " sec",
          "Silver: Less than " + Constants.ASSAULTSILVERTIME + " sec", "Bronze: More than " + Constants.ASSAULTSILVERTIME + " sec" },
          DrawMedalLine, string.Empty, (int)medalAwarded, Color.White);
        statList.Add(line_medal);

        statLines = statList.ToArray();
        return;
      }

      loc.Y += 50;
      StatLine line_rescuegoal = new StatLine(loc.X, loc.Y, "Rescue goal", new string[] { "Minimum amount of civilian", "rescues needed to complete", "mission." }, DrawCivRescueLine, string.Empty, rescueThreshold, Constants.UICOLOR);
      statList.Add(line_rescuegoal);

      //RESCUED CIVVIES
      float modifier = GetOutbreakModifier();
      int pointsmod = (int)(peopleRescued * modifier);

      loc.Y += 50;
      StatLine line_rescuecivvy = new StatLine(loc.X, loc.Y, "You rescued", new string[] { "You rescued " + peopleRescued + " out of " + cityScape.MaxPopulation, "civilians.",
        string.Empty, "Multiply with this mission's", "Difficulty Modifier (" + Math.Round(modifier, 2) + "x)", "to get your final score:",
        peopleRescued + " x " + Math.Round(modifier, 2) + "x = " + pointsmod + " pts."}, DrawCivRescueLine, string.Empty, peopleRescued, Constants.UICOLOR);
      // Extra caption drawn under this row only; no other row sets secondLabel.
      line_rescuecivvy.secondLabel = Math.Round(modifier, 2) + "x Difficulty Modifier: " + pointsmod + " pts.";
      statList.Add(line_rescuecivvy);

      //RESCUED SCIENTIST
      loc.Y += 75;
      StatLine line_rescuesci = new StatLine(loc.X, loc.Y, "Scientists rescued", new string[] { "You rescued " + scientistsRescued + " out", "of " + cityScape.MaxScientists + " scientists." },
        DrawSciRescueLine, string.Empty, scientistsRescued, Helpers.Lerp(Constants.RESEARCHCOLOR, Color.White, FADEOUTTIME));
      // Scientist row appears only after the research milestone is reached.
      if (ownerPlayer.MilestoneFlag(MilestoneTypes.VM_Research)) {
        statList.Add(line_rescuesci);
      }

      //INFECTIONS
      loc.Y += 50;
      int infectionsToll = cityScape.gameworld.InfectionCounter;
      StatLine line_infections = new StatLine(loc.X, loc.Y, "Zed infections", new string[] { "Civilians infected", "by Zed." },
        DrawGenericLine, infectionsToll.ToString(), 0, Helpers.Lerp(Constants.ZOMBIECOLOR, Color.White, FADEOUTTIME));
      statList.Add(line_infections);

      //MEDAL
      loc.Y += 55;
      StatLine line_medalrating = new StatLine(loc.X, loc.Y, "Medal rating", new string[] {
				"Gold: " + (rescueThreshold + Constants.GOLDMEDALTHRESHOLD) + "+ rescues",
				"Silver: " + (rescueThreshold + Constants.SILVERMEDALTHRESHOLD) + "+ rescues",
				"Bronze: " + rescueThreshold + "+ rescues" }, DrawMedalLine, string.Empty, (int)medalAwarded, Color.White);
      // Failed missions show no medal row.
      if (victorystate != CityScape.VictoryState.scorchedEarthFail
        && victorystate != CityScape.VictoryState.insufficientRescued) {
        statList.Add(line_medalrating);
      }
      statLines = statList.ToArray();
    }

    /// <summary>
    /// Modifier is the territory's zombie level times the outbreak point factor; at level 1 or less
    /// it is capped at 1, so low outbreaks never raise the score.
    /// </summary>
    private float GetOutbreakModifier() {
      float modifier = cityScape.OwnerGeoscape.Territories[cityScape.TerritoryIndex].ZombieLevel * Constants.GAME_OUTBREAK_POINTMOD;
      //if outbreak level is 1, modifier
      if (cityScape.OwnerGeoscape.Territories[cityScape.TerritoryIndex].ZombieLevel <= 1) {
        modifier = Math.Min(1, modifier);
      }
      return modifier;
    }

    /// <summary>
    /// Generates a set of MercButtons for each eligible
    /// Mech on the battlefield
    /// </summary>
    private MercButton[] GenerateMercButtons() {
      //Cascade buttons on right
      int x = Constants.optionsData.VideoWidth / 2;
      // Column starts 230 px right of and 180 px above screen centre; on a 1920x1080 screen the
      // first button sits at (1190, 360) and the second at (1190, 464).
      int y = Constants.optionsData.VideoHeight / 2;
      y -= 180; //Margin from bottom
      x += 230;
      int listValue = 0;

      List<MercButton> buttonList = new List<MercButton>();
      for (int c = 0; c < ownerPlayer.controlmodes.Length; c++) {
        if (!ownerPlayer.controlmodes[c].IsAvailable) {
          continue;
        }
        //If unit can't go on this mission, don't show it
        if (!Helpers.MissionCompare(ownerPlayer.controlmodes[c].missionfilters, cityScape.missiontype)) {
          continue;
        }
        MercButton button = new MercButton(x, y + listValue * 104, MERCBUTTONWIDTH, MERCBUTTONHEIGHT, OnClickMerc);
        // The button keeps the control-mode index c, which UpgradeIndexAvailable and the upgrade
        // screen use later.
        button.SetMercData(c, ownerPlayer.controlmodes, ownerPlayer);
        buttonList.Add(button);
        listValue += 1;
      }
      return buttonList.ToArray();
    }

    private void OnClickMerc(object sender, EventArgs e) {
      // A click that lands while a bottom button is hovered is ignored, so overlapping buttons do
      // not fire both actions.
      if (menuButtons != null) {
        for (int i = 0; i < menuButtons.Length; i++) {
          if (menuButtons[i].IsHovering) {
            return;
          }
        }
      }
      if (sender.GetType() != typeof(MercButton)) {
        return;
      }

      // Mission counts are committed before the upgrade screen opens, so the screen sees the
      // advanced counts.
      CommitMercUpgrades();
      int index = ((MercButton)sender).AssociatedControlIndex;
      Assets.screenManager.AddScreen(new UpgradeScreen(ownerPlayer, index));
    }

    private void CommitMercUpgrades() {
      // Guarded so mission counts advance once per result even if merc buttons and Continue are
      // both clicked, or Continue is pressed again after an upgrade prompt.
      if (hasClickedUpgrade) {
        return;
      }
      hasClickedUpgrade = true;

      //Hide Restart button
      try {
        // In the Continue layout index 1 is Restart; any exception in this step is swallowed so
        // the count update below still runs.
        if (menuButtons.Length > 1) {
          menuButtons[1].active = false;
        }
      } catch {
      }

      if (mercButtons != null) {
        for (int i = 0; i < mercButtons.Length; i++) {
          mercButtons[i].AdvanceMissionCount(ownerPlayer.controlmodes);
          mercButtons[i].hasClickedMercButton = true;
        }
      }
    }

    private void CreateContinueButton() {
      int width = Constants.optionsData.VideoWidth;
      int height = Constants.optionsData.VideoHeight;
      // Places the tip box to the lower left; the buttons sit 325 px below centre but never closer
      // than 25 px to the bottom edge.
      tipSystem.Activate(width / 2 - 390, height / 2 + 198, 363, 90, Cardinal.south);
      int topPos = height / 2 + 325;
      topPos = Math.Min(Constants.optionsData.VideoHeight - 25, topPos);
      MenuButton cont = new MenuButton(width / 2 + 225, topPos, 460, 50, OnClickContinue);
      cont.name = "CONTINUE";
      MenuButton restart = new MenuButton(width / 2 - 306, topPos, 170, 50, OnClickRetry);
      restart.name = "RESTART";
      restart.SetTooltip(new string[] { "Think you can do better? Restart", "the mission and find out. [F9]" });
      // Continue is placed first, so it is index 0 and Restart index 1.
      menuButtons = new MenuButton[] { cont, restart };
    }

    /// <summary>
    /// Failure layout: plays defeat music and puts Try Again at index 0 and Concede at index 1.
    /// </summary>
    private void CreateRestartButton() {
      Assets.screenManager.audiomanager.PlayMusic(MusicTypes.defeat);
      int width = Constants.optionsData.VideoWidth;
      int height = Constants.optionsData.VideoHeight;
      tipSystem.Activate(width / 2, height / 2 - 100, 385, 120, Cardinal.east);
      int topPos = height / 2 + 300;
      topPos = Math.Min(topPos, Constants.optionsData.VideoHeight - 25);

      MenuButton concede = new MenuButton(width / 2 - 310, topPos, 160, 50, OnClickConcede);
      concede.name = "CONCEDE";
      concede.SetTooltip(new string[] { "Abandon this city and", "proceed to next month." });
      MenuButton restart = new MenuButton(width / 2 + 90, topPos, 600, 50, OnClickRestart);
      restart.name = "CLICK HERE TO TRY AGAIN";
      restart.SetTooltip(new string[] { "Restart the mission [F9]" });
      menuButtons = new MenuButton[] { restart, concede };

      // Delay is set to complete, so failure buttons respond and draw immediately without the
      // victory wait.
      continueButtonDelay = 1f;
    }

    /// <summary>
    /// Restart from the success layout asks for confirmation; the confirmation's yes action is
    /// OnClickRestart, which checks permadeath again.
    /// </summary>
    private void OnClickRetry(object sender, EventArgs e) {
      // no retry in a permadeath campaign.
      if (Helpers.GameFlag(CampaignModifier.permadeath, ownerPlayer.GameModifiers)) {
        Assets.screenManager.audiomanager.PlaySound("chime");
        Popup p = new Popup(Resources.permatitle, Resources.permatext);
        Assets.screenManager.AddScreen(p);
      } else {
        Assets.screenManager.audiomanager.PlaySound("klaxonshort");
        YesNoPopup popup = new YesNoPopup("RESTART MISSION", "Warning! This will restart the current mission. Are you sure you want to do this?", null, OnClickRestart);
        Assets.screenManager.AddScreen(popup);
      }
    }

    /// <summary>
    /// Opens the upgrade screen for the first merc with unspent points; an index of -1 or past the
    /// end falls back to 0.
    /// </summary>
    private void OnDoneUpgradePopup(object sender, EventArgs e) {
      int upgradeindex = UpgradeIndexAvailable();
      if (upgradeindex < 0 || upgradeindex > ownerPlayer.controlmodes.Length - 1) {
        upgradeindex = 0;
      }
      Assets.screenManager.AddScreen(new UpgradeScreen(ownerPlayer, upgradeindex));
    }

    private void OnClickContinue(object sender, EventArgs e) {
      CommitMercUpgrades();

      // While any listed merc has unspent points, Continue only shows the upgrade popup and stops;
      // the player must press Continue again after spending them.
      if (UpgradeIndexAvailable() >= 0) {
        Assets.screenManager.audiomanager.PlaySound("trumpet");
        Popup p = new Popup("UPGRADES AVAILABLE!", "Select upgrades for your mercenaries.");
        p.doneEvent += new EventHandler<EventArgs>(OnDoneUpgradePopup);
        Assets.screenManager.AddScreen(p);
        return;
      }

      int infectionsToll = cityScape.gameworld.InfectionCounter;

      //Drawer numbers
      Vector2[] drawPos;
      int[] nStat;
      int[] drawIndex; //draw indexes, 0 VP, 1 Toll

      // Numbers the VictoryTrack animates: one VP value for assault wins, otherwise the modified
      // rescue score and the infection toll, with drawIndex telling it which icon to use for each.
      if (victorystate == CityScape.VictoryState.scorchedEarthVictory) {
        drawPos = new Vector2[] { Helpers.GetScreenCenter() + new Vector2(-70, -208 + 130) };
        nStat = new int[] { Constants.GAME_ASSAULT_VP_REWARD };
        drawIndex = new int[] { 0 };
      } else {
        drawPos = new Vector2[] { Helpers.GetScreenCenter() + new Vector2(-70, -208 + 130),
				Helpers.GetScreenCenter() + new Vector2(-70, -208 + 255)};
        nStat = new int[] { (int)(peopleRescued * GetOutbreakModifier()), infectionsToll };
        drawIndex = new int[] { 0, 1 };
      }

      //Create victory track before continue
      Assets.screenManager.AddScreen(new VictoryTrack(OnVictoryTrackDone, ownerPlayer,
        drawPos, nStat, drawIndex));
      //After the victory sequence is done, we do a log and return to geoscape
      cityScape.DoLog(true, levelCompletionTime, medalAwarded);
    }

    private void OnVictoryTrackDone(object sender, EventArgs e) {
      // Winning by clearing all Zed shows a territory-captured popup whose close returns to the
      // geoscape; other wins return straight away.
      if (victorystate == CityScape.VictoryState.allZombiesGone || victorystate == CityScape.VictoryState.scorchedEarthVictory) {
        Assets.screenManager.audiomanager.PlaySound("cheering");
        string burbleText = string.Format("Because you destroyed all Zed before nightfall, you've CAPTURED this territory.\n\nCaptured territories give you {0} victory points every month.", Constants.HUMAN_TERRITORYSCORE);
        ImagePopup popup = new ImagePopup("TERRITORY CAPTURED!", burbleText);
        popup.doneEvent += OnVictoryReturnToGeoscape;
        popup.SetImage(Sprites.flagvictory);
        Assets.screenManager.AddScreen(popup);
      } else {
        OnVictoryReturnToGeoscape(null, null);
      }
    }

    private void OnVictoryReturnToGeoscape(object sender, EventArgs e) {
      cityScape.OnClickAfteractionReport();
    }

    /// <summary>
    /// Marks the panel dormant before logging a loss and leaving, so it stops taking input.
    /// </summary>
    private void OnClickConcede(object sender, EventArgs e) {
      cityVictoryState = CityVictoryState.dormant;
      cityScape.DoLog(false, levelCompletionTime, medalAwarded);
      cityScape.ReturnToGeoscape();
    }

    private void OnClickRestart(object sender, EventArgs e) {
      // no restarts in a permadeath campaign.
      if (Helpers.GameFlag(CampaignModifier.permadeath, ownerPlayer.GameModifiers)) {
        Assets.screenManager.audiomanager.PlaySound("chime");
        Popup p = new Popup(Resources.permatitle, Resources.permatext);
        Assets.screenManager.AddScreen(p);
      } else {
        Assets.screenManager.audiomanager.PlaySound("clickselect");
        cityScape.RestartMap();
      }
    }

    //CityScape must do this when the player returns to map
    public void Hide() {
      cityVictoryState = CityVictoryState.dormant;
    }

    public void Draw() {
      if (transition <= 0) {
        return;
      }
      // Black overlay at alpha 224, scaled by transition.
      Color fade = Helpers.fadeColor(new Color(0, 0, 0, 224), transition);
      Assets.screenManager.drawmanager.DrawFade(fade);
      Vector2 textPos = Helpers.GetScreenCenter() + new Vector2(0, -320);
      DrawTitle(textPos);
      // Stats panel is anchored 50 px below and 70 px left of the title position.
      textPos.Y += 50;
      textPos.X -= 70;

      // On scorched-earth failure only the title, a Zed photo once fully faded in, tips and
      // buttons are drawn, with no merc buttons or stats panel.
      if (victorystate == CityScape.VictoryState.scorchedEarthFail) {
        //Show pic of zed watching
        if (transition >= 1) {
          int width = Constants.optionsData.VideoWidth;
          int height = Constants.optionsData.VideoHeight;
          Assets.screenManager.drawmanager.DrawPhoto(new Vector2(width / 2 - 280, height / 2 - 215),
            Sprites.Photos.zed);
        }
        if (continueButtonDelay >= 1) {
          tipSystem.Draw(transition);
        }
        DrawBottomButtons();
        return;
      }

      if (mercButtons != null && mercButtons.Length > 0) {
        // Slides all merc buttons in from the right together, starting from the left edge of the
        // first button.
        int offset = mercButtons[0].PositionX - mercButtons[0].Width / 2;
        float sx = Helpers.PopLerp(Constants.optionsData.VideoWidth - offset, -30, 0, transition);
        for (int i = 0; i < mercButtons.Length; i++) {
          mercButtons[i].DrawMerc(new Vector2(sx, 0), ownerPlayer.controlmodes);
        }
      }

      if (continueButtonDelay >= 1) {
        tipSystem.Draw(transition);
      }
      DrawBottomButtons();
      DrawStatsPanel(textPos);
    }

    private void DrawBottomButtons() {
      if (continueButtonDelay >= 1) {
        Vector2 pos = new Vector2(0, 0);
        // Bottom buttons rise into place with the fade; all buttons are drawn before any tooltip
        // so tooltips sit on top.
        pos.Y += Helpers.PopLerp(100, -30, 0, transition);
        for (int i = 0; i < menuButtons.Length; i++) {
          menuButtons[i].Draw(pos, 1);
        }
        for (int i = 0; i < menuButtons.Length; i++) {
          menuButtons[i].DrawTooltip();
        }
      }
    }

    private void DrawTitle(Vector2 textPos) {
      Color physShadow = Helpers.fadeColor(Color.Black, transition);
      Color shadow = Helpers.fadeColor(new Color(0, 0, 0, 128), transition);
      Color outline = Helpers.fadeColor(Color.White, transition);
      Color color = Helpers.fadeColor(maintextColor, transition);
      // Title drops in from above as transition grows; a glow, a 3 px drop shadow and an outlined
      // string are layered in that order.
      textPos.Y += Helpers.PopLerp(-200, 30, 0, transition);
      Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, textPos + new Vector2(0, 30), shadow, 0, 6f);
      Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette054, mainText,
        textPos + new Vector2(3, 3), physShadow, 0, TextAlign.CenterCenter, 1.8f);
      Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette054, mainText,
        textPos, color, shadow, 0, TextAlign.CenterCenter, 1.8f);

      // Subtitle sits 50 px under the title with a 2 px shadow.
      textPos.Y += 50;
      Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi036, subText,
        textPos + new Vector2(2, 2), physShadow, 0, TextAlign.CenterCenter, 1.2f);
      Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.dustismoi036, subText,
        textPos, outline, shadow, 0, TextAlign.CenterCenter, 1.2f);
    }

    private void DrawStatsPanel(Vector2 textPos) {
      // Panel slides in from the left edge; panelOffset is stored so the row callbacks use the
      // same shift.
      textPos.X -= 320;
      panelOffset = new Vector2(0, 0);
      panelOffset.X += Helpers.PopLerp(-textPos.X - PANELWIDTH, 40, 0, transition);

      //Shadow
      Assets.screenManager.drawmanager.DrawPaper(textPos.X + panelOffset.X, textPos.Y + 40, PANELWIDTH, 415, Constants.UI_BUTTONIDLEGLOW);
      //Paper
      Assets.screenManager.drawmanager.DrawPaper(textPos.X + panelOffset.X + 10, textPos.Y + 40 + 10, PANELWIDTH - 20, 395,
        Constants.PAPERCOLOR);

      if (statLines != null) {
        for (int i = 0; i < statLines.Length; i++) {
          statLines[i].Draw(panelOffset);
        }
        // Tooltips are drawn after all rows so none is covered by a later row.
        for (int i = 0; i < statLines.Length; i++) {
          statLines[i].DrawTooltip();
        }
      }
    }

    /// <summary>
    /// Row callbacks get the row's unshifted position in int01/int02 and its value in int03, add
    /// panelOffset, and draw 60 px right of the label.
    /// </summary>
    private void DrawMedalLine(object sender, GenericArgs e) {
      if (e == null) {
        return;
      }
      Vector2 pos = new Vector2(e.int01, e.int02) + panelOffset;
      int val = e.int03;
      Assets.screenManager.drawmanager.DrawMedal((Medal)val, pos + new Vector2(60, 0));
    }

    private void DrawCivRescueLine(object sender, GenericArgs e) {
      if (e == null) {
        return;
      }
      Vector2 pos = new Vector2(e.int01, e.int02) + panelOffset;
      int val = e.int03;
      Assets.screenManager.drawmanager.DrawCivilianRescueBox(pos + new Vector2(60, 0), val, transition);
    }

    private void DrawSciRescueLine(object sender, GenericArgs e) {
      if (e == null) {
        return;
      }
      Vector2 pos = new Vector2(e.int01, e.int02) + panelOffset;
      int val = e.int03;
      Assets.screenManager.drawmanager.DrawScientistRescueBox(pos + new Vector2(60, 0), val, transition);
    }

    private void DrawGenericLine(object sender, GenericArgs e) {
      if (e == null) {
        return;
      }
      Vector2 pos = new Vector2(e.int01, e.int02) + panelOffset;
      string text = e.string01;
      // Rebuilds the row colour from the R, G and B packed by StatLine.Draw; alpha is not carried,
      // so the box uses SFML's opaque default.
      Color textColor = new Color((byte)e.int04, (byte)e.int05, (byte)e.int06);
      Assets.screenManager.drawmanager.DrawGenericNumberBox(pos + new Vector2(60, 0), text, transition, textColor);
    }

    /// <summary>
    /// Dormant means not shown and ignoring input; hidden is the temporary peek while the left
    /// button is held.
    /// </summary>
    private enum CityVictoryState {
      dormant,
      active,
      hidden
    }
  }

  //VictoryScreen as helper object
  internal class StatLine {
    private Color textColor;
    private string label;
    private string text;
    private string[] tooltip;
    public string secondLabel;
    private int value;
    private int positionX;
    private int positionY;

    public StatLine(int PositionX, int PositionY, string Label, string[] Tooltip, EventHandler<GenericArgs> DrawEvent, string Text, int Value, Color TextColor) {
      positionX = PositionX;
      positionY = PositionY;
      label = Label;
      tooltip = Tooltip;
      drawEvent = DrawEvent;
      text = Text;
      textColor = TextColor;
      value = Value;
    }

    private event EventHandler<GenericArgs> drawEvent;

    /// <summary>
    /// Position goes to the callback unshifted; the callback applies the panel offset itself.
    /// </summary>
    public void Draw(Vector2 offset) {
      DrawRescueLabel(new Vector2(positionX, positionY) + offset, label);

      if (drawEvent == null) {
        return;
      }
      GenericArgs args = new GenericArgs();
      args.int01 = positionX;
      args.int02 = positionY;
      args.int03 = value;
      args.int04 = textColor.R;
      args.int05 = textColor.G;
      args.int06 = textColor.B;
      args.string01 = text;
      drawEvent(this, args);
    }

    public void DrawTooltip() {
      if (tooltip == null || tooltip.Length <= 0) {
        return;
      }
      int mX = Assets.screenManager.inputmanager.MousePos.X;
      int mY = Assets.screenManager.inputmanager.MousePos.Y;
      // Hit-tests the stored position directly: a box from 18 to 102 px right of it and 16 px
      // above and below.
      if (mX > positionX + 18 && mX < positionX + 18 + 84 && mY > positionY - 16 && mY < positionY + 16) {
        Assets.screenManager.drawmanager.DrawTooltip(tooltip);
      }
    }

    private void DrawRescueLabel(Vector2 labelPosition, string label) {
      // Label is right-aligned so it ends at the row position, 3 px up; the optional second label
      // is right-aligned 100 px further right and 24 px lower.
      string labelText = string.Format("{0}:", label);
      Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, labelText,
        labelPosition + new Vector2(0, -3),
        new Color(0, 0, 0, 160), 0f, TextAlign.RightCenter, .6f);
      if (secondLabel != null) {
        Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, secondLabel,
          labelPosition + new Vector2(100, 24),
          new Color(0, 0, 0, 224), 0f, TextAlign.RightCenter, .6f);
      }
    }
  }
}
