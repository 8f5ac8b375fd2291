using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;
using System.IO;
using System.Globalization;

namespace TalnoNo
{
    /// <summary>
    /// The Engines constants, including values that can be changed through .mod files.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// GetGenericData loads this mod when no manifest is loaded yet. Null or empty means no
        /// mod, and every setting takes its default.
        /// </summary>
        public static string loadedModName;
        public static string loadedModPath;
        /// <summary>
        /// Null until a load reads a non-empty file. Values are kept as the raw strings from the
        /// file and converted on each lookup.
        /// </summary>
        static private Dictionary<string, object> manifestDictionary;

        // These lines are used to change default values for various game mechanics.

        //Hunt for Red October
        public static SFML.Graphics.Color HELI_GATHERCOLOR;
        /// <summary>
        /// GetModColor builds only opaque colors, so the alpha is read from its own key, with a
        /// default of 255.
        /// </summary>
        public static int HELI_GATHERCOLOR_A;
        //Honey-I-Shrunk the Nectar
        public static SFML.Graphics.Color NECTAR_GATHERCOLOR;
        /// <summary>
        /// Alpha for NECTAR_GATHERCOLOR, kept apart for the same reason as HELI_GATHERCOLOR_A, with
        /// a default of 255.
        /// </summary>
        public static int NECTAR_GATHERCOLOR_A;

        /// <summary>
        /// The percentage chance a zombie is chosen to persue an opponent when it spots them.
        /// </summary>
        public static int ZOMBIE_CHASECHANCE;
        /// <summary>
        /// The amount of time in seconds a land mine will take to explode if a zombie is 
        /// touching it when it is placed or before exploding.
        /// </summary>
        public static float MINE_TRIGGERTIME;
        /// <summary>
        /// The maximum amount of damage an armed landmine will do to a zombie's health
        /// when it explodes.
        /// </summary>
        public static int MINE_MAXDAMAGE;
        /// <summary>
        /// The minimum amount of damage an armed landmine will do to a zombie's health 
        /// when it explodes.
        /// </summary>
        public static int MINE_MINDAMAGE;
        /// <summary>
        /// The the spread radius when the destination for Mercenaries is more than one tile.
        /// </summary>
        public static int GAME_ASSAULTSPREAD;
        /// <summary>
        /// The amount of buttons on the City UI.
        /// </summary>
        public static int UI_CONTROLBOX_BUTTONS;
        /// <summary>
        /// The full assault threshold percentage.
        /// </summary>
        public static int GAME_ASSAULTTHRESHOLD;
        /// <summary>
        /// The minimum size fir a park for each civilians attraction.
        /// </summary>
        public static int PARK_MINSIZE;

        /// <summary>
        /// The base number of artillery mercs carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_ARTILLERY;
        /// <summary>
        /// The base number of infantry mercs carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_INFANTRY;
        /// <summary>
        /// The base number of landmine cratates carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_LANDMINE;
        /// <summary>
        /// The base number of sniper mercs carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_SNIPERS;
        /// <summary>
        /// The base number of dynamite cartages carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_DYNAMITE;
        /// <summary>
        /// The base number of barricade cratates carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_BARRICADE;
        /// <summary>
        /// The base number of various bomb cratates carried by a helicopter.
        /// </summary>
        public static int MERCS_OFFENSIVE_NECTAR;

        /// <summary>
        /// The minimum width for a building to allow a sniper to climb on its roof.
        /// </summary>
        public static int SNIPER_MINBUILDINGSIZE;
        /// <summary>
        /// How long a barricade (and its traps) will last before dissappearing.
        /// </summary>
        public static float BARRICADE_LIFETIME;
        /// <summary>
        /// How many scientists will be included in the player starting supply.
        /// </summary>
        public static int SCI_STARTINGAMOUNT;
        /// <summary>
        /// The name of the helicopter.
        /// </summary>
        public static string HELI_NAME;
        /// <summary>
        /// The percentage chance the game will generate alternate zombie spawn types instead
        /// of the standard, boring "single-entry-point" singular shambling mobs.
        /// </summary>
        public static float ALTERNATE_SPAWN_CHANCE;
        /// <summary>
        /// The minimum number of zombies that will attempt to massacre the citizens in an 
        /// alternately generated spawn mode.
        /// </summary>
        public static int ALTERNATE_SPAWN_AMOUNT_MIN;
        /// <summary>
        /// The maximum number of zombies that will attempt to massacre the citizens in an 
        /// alternately generated spawn mode.
        /// </summary>
        public static int ALTERNATE_SPAWN_AMOUNT_MAX;
        /// <summary>
        /// The number of the epidemic, after which, will spawn zombies using alternate spawn
        /// types.
        /// </summary>
        public static int ALTERNATE_SPAWN_EPIDEMIC;
        /// <summary>
        /// Forces the game to start with the Combatant modifier engaged. This is good for
        /// testing purposes as you won't have to click through the modifier selection 
        /// screen.
        /// </summary>
        public static int FORCE_COMBATANT;
        /// <summary>
        /// Forces the game to start with the No-Quarter modifier engaged. This is good for
        /// testing purposes as you won't have to click through the modifier selection 
        /// screen.
        /// </summary>
        public static int FORCE_NOQUARTER;
        /// <summary>
        /// Forces the game to start with the Permadeath modifier engaged. This is good for
        /// testing purposes as you won't have to click through the modifier selection 
        /// screen.
        /// </summary>
        public static int FORCE_PERMADEATH;
        /// <summary>
        /// Forces the game to start with the All-Mercs modifier.
        /// </summary>
        public static int FORCE_ALLMERCS;
        /// <summary>
        /// Forces the game to start with the Chooser modifier engaged. This is good for
        /// testing purposes as you won't have to click through the modifier selection 
        /// screen.
        /// </summary>
        public static int FORCE_CHOOSER;
        /// <summary>
        /// The amount of time before a mercenary can fire again when he or she uses
        /// the infantry machine gun. In seconds.
        /// </summary>
        public static float INFANTRY_REFIRE;
        /// <summary>
        /// The superzombie timer.
        /// </summary>
        public static float SUPERZOMBIE_TIMER;
        /// <summary>
        /// The maximum number of superzombies that can appear.
        /// </summary>
        public static int SUPERZOMBIE_MAX;
        /// <summary>
        /// Unlockable upgrade amounts for how many artillery shells each mission is limited for.
        /// </summary>
        public static int[] STAT_ARTY_SHELLS;
        /// <summary>
        /// The initial time before zombies start pouring into the towns.
        /// </summary>
        public static float ZED_INITIALDELAY;
        /// <summary>
        /// The amount of time between zombie spawns.
        /// </summary>
        public static float ZED_SPAWNTIME;
        /// <summary>
        /// The maximum number of zombie spawns before the epidemic is activated.
        /// </summary>
        public static int ZED_SPAWNWAVES;
        /// <summary>
        /// The number of zombies to spawn per wave when the epidemic is reached.
        /// </summary>
        public static int ZED_SPAWNAMOUNT;

        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_ARTILLERY;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_INFANTRY;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_LANDMINE;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_SNIPERS;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_DYNAMITE;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_BARRICADE;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of supplies starting at bottom of the list.
        /// </summary>
        public static int MERCS_AMT_NECTAR;

        /// <summary>
        /// The default time scale.
        /// </summary>
        public static float TIMESCALE_DEFAULT;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of barricade supply options.
        /// </summary>
        public static float[] STAT_BARRICADE_AMOUNTS;
        /// <summary>
        /// Unlockable upgradeable amounts for the number of dynamite supply options.
        /// </summary>
        public static float[] STAT_DYNAMITE_AMOUNTS;
        /// <summary>
        /// Unlockable upgradeable amounts for the time from select to bomb fall on the artillery mission.
        /// </summary>
        public static float[] STAT_ARTY_IMPACTTIME;
        /// <summary>
        /// Unlockable upgradeable amounts for the time from bomb fall to reload on the artillery mission.
        /// </summary>
        public static float[] STAT_ARTY_RELOADTIME;
        /// <summary>
        /// The time before the Nectar Cratates can be reused when placed.
        /// </summary>
        public static float[] STAT_NECTAR_RELOAD;
        /// <summary>
        /// The time before from parachute to shrink and detonation of the Nectar Cratates.
        /// </summary>
        public static float[] STAT_NECTAR_LIFETIME;
        /// <summary>
        /// The radius of the Nectar Cratates when it shrinks and detonates.
        /// </summary>
        public static float[] STAT_NECTAR_RANGE;
        /// <summary>
        /// The time before a sniper can repositions on a new rooftop.
        /// </summary>
        public static float[] STAT_SNIPERS_REPOSITIONTIME;
        /// <summary>
        /// The time before the same sniper can fire at the same mob.
        /// </summary>
        public static float[] STAT_SNIPERS_REFIRETIME;
        /// <summary>
        /// How many landmines a player begins with.
        /// </summary>
        public static float[] STAT_LANDMINE_AMOUNTS;
        /// <summary>
        /// The time for the helicopter to fly between the far azimuth and the city.
        /// </summary>
        public static float[] STAT_HELI_ARRIVALTIME;
        /// <summary>
        /// The time between the helicopter densending to ground level, playing jingle, and
        /// the player can choose an action.
        /// </summary>
        public static float[] STAT_HELI_LOADTIME;
        /// <summary>
        /// A health modifier on exploisive buildings.
        /// </summary>
        public static float GAME_EXPLOSIVEBUILDING_HEALTHMOD;
        /// <summary>
        /// The maximum number of mercenaries allowed per mission.
        /// </summary>
        public static int MERCS_MAX;
        /// <summary>
        /// The extended maximum number of mercenaries.
        /// </summary>
        public static int MERCS_MAX_PLUS;
        /// <summary>
        /// The time before the player can decide which action to do with the mercenaries.
        /// </summary>
        public static float HELI_LANDEDTIME;
        /// <summary>
        /// The time for the doors to fully open and move into the ground before the player
        /// can chose which mission they mercenaries will do.
        /// </summary>
        public static float HELI_LOWERTIME;
        /// <summary>
        /// The time bewtween the mercenaries taking off again and the helicopter actiuvally driving
        /// back to the far azimuth.
        /// </summary>
        public static float HELI_RAISETIME;
        /// <summary>
        /// The default zombie territory size multiplier.
        /// </summary>
        public static int GAME_ZOMBIETERRITORY_MULTIPLIER;

        /// <summary>
        /// The minimum number of parking incentives required to start.
        /// </summary>
        public static int GAME_CITYPARKS_MIN;
        /// <summary>
        /// The maximum number of parking incentives allowed to happen.
        /// </summary>
        public static int GAME_CITYPARKS_MAX;
        /// <summary>
        /// KUDO POINTS for mercs
        /// </summary>
        public static float GAME_OUTBREAK_POINTMOD;

        /// <summary>
        /// The initial number of people to evacuate with the first helicopter run after unlocking the
        /// upgrade.
        /// </summary>
        public static int RESCUEAMOUNT_1;
        /// <summary>
        /// The number of people to evacuate with the second helicopter run after unlocking the
        /// upgrade.
        /// </summary>
        public static int RESCUEAMOUNT_2;
        /// <summary>
        /// The number of people to evacuate with the third helicopter run after unlocking the
        /// upgrade.
        /// </summary>
        public static int RESCUEAMOUNT_3;
        /// <summary>
        /// The number of people to evacuate with the fourth helicopter run after unlocking the
        /// upgrade.
        /// </summary>
        public static int RESCUEAMOUNT_4;
        /// <summary>
        /// The number of people to evacuate with the fith helicopter run after unlocking the
        /// upgrade.
        /// </summary>
        public static int RESCUEAMOUNT_5;
        /// <summary>
        /// The number of people to evacuate on all helicopter runs until the first 
        /// upgrade is unlocked.
        /// </summary>
        public static int RESCUEAMOUNT_DEFAULT;

        /// <summary>
        /// Unlockable accuracy upgrade amounts for mercenaries.
        /// </summary>
        public static float[] INFANTRY_ACCURACY;
        /// <summary>
        /// Unlockable rate-of-fire upgrade amounts for mercenaries.
        /// </summary>
        public static float[] INFANTRY_SPEED;
        /// <summary>
        /// The maximum number of cities on the geo map.
        /// </summary>
        public static int GEO_MAXCITIES;
        /// <summary>
        /// The size of the topographical map.
        /// </summary>
        public static int GEO_WIDTH;
        /// <summary>
        /// The size of the topographical map.
        /// </summary>
        public static int GEO_HEIGHT;
        /// <summary>
        /// The buffer between cities on the map.
        /// </summary>
        public static int GEO_CITYBUFFER;
        /// <summary>
        /// The buffer between the map edge and a city.
        /// </summary>
        public static int GEO_BORDERBUFFER;
        /// <summary>
        /// The amount of damage a single dynamite catridge will do.
        /// </summary>
        public static int DYNAMITE_DMG;
        /// <summary>
        /// The amount of time between sticks of dynamite being set off.
        /// </summary>
        public static float DYNAMITE_GAPTIME;
        /// <summary>
        /// The amoutn of time before the first stick of dynamite is set off.
        /// </summary>
        public static float DYNAMITE_INITIALTIME;
        public static int PARTYWAGON_MERCS;
        /// <summary>
        /// The refugee score multiplier.
        /// </summary>
        public static int HUMAN_TERRITORYSCORE;
        /// <summary>
        /// Defaults are 6000, 2000 and 20000, read from manifest keys of the same names.
        /// </summary>
        public static int DEFAULTVICTORYPOINTS;
        public static int VICTORYPOINTS_SHORT;
        public static int VICTORYPOINTS_LONG;
        /// <summary>
        /// The gold default (60) is above the silver one (30). For the assault times below, the
        /// gold default (20) is below silver (40).
        /// </summary>
        public static int GOLDMEDALTHRESHOLD;
        public static int SILVERMEDALTHRESHOLD;
        public static int ASSAULTGOLDTIME;
        public static int ASSAULTSILVERTIME;
        /// <summary>
        /// Defaults are 0.1 and 5. TIMESCALE_DEFAULT (0.7) lies between them.
        /// </summary>
        public static float TIMESCALE_MIN;
        public static float TIMESCALE_MAX;

        /// <summary>
        /// The year the game starts in.
        /// </summary>
        public static int START_YEAR;

        /// <summary>
        /// The amount of time in seconds the night lasts.
        /// </summary>
        public static int NIGHTTIME_SECONDS;
        /// <summary>
        /// The amount of time in seconds the day lasts.
        /// </summary>
        public static int DAYTIME_SECONDS;

        /// <summary>
        /// The daytime modifier for the Casual playstyle.
        /// </summary>
        public static float DAYTIME_MODIFIER_CASUAL;
        /// <summary>
        /// The daytime modifier for the Hardcore playstyle.
        /// </summary>
        public static float DAYTIME_MODIFIER_HARDCORE;

        /// <summary>
        /// How close the camera will zoom in/out per tick of the mouse scroll wheel or the controller
        /// trigger/shoulder buttons.
        /// </summary>
        public static float ZOOMSTEP;
        /// <summary>
        /// How quickly/smoothly the camera when zooming.
        /// </summary>
        public static float ZOOMTIME;
        /// <summary>
        /// The zoom defaults for the local and geo maps.
        /// </summary>
        public static int CAM_GEOMAXCAMDIST;
        /// <summary>
        /// The zoom defaults for the local and geo maps.
        /// </summary>
        public static int CAM_GEOMINCAMDIST;
        /// <summary>
        /// The zoom defaults for the local and geo maps.
        /// </summary>
        public static int CAM_CITYMINCAMDIST;
        /// <summary>
        /// The zoom defaults for the local and geo maps.
        /// </summary>
        public static int CAM_CITYMAXCAMDIST;
        /// <summary>
        /// The maximum number of spawners per side.
        /// </summary>
        public static int GAME_MAXSPAWNERS_PERSIDE;
        /// <summary>
        /// The amount of scientists awarded for assaulting town (Lab)
        /// </summary>
        public static int GAME_ASSAULTSCIENTISTREWARD;
        /// <summary>
        /// The amount of victory points awarded for assaulting town.
        /// </summary>
        public static int GAME_ASSAULT_VP_REWARD;

        //Jack Reacher - Never Go Back
        /// <summary>
        /// The entries to request unlocking in the player profile.
        /// </summary>
        public static string[] ZEDPEDIA_UNLOCKS;
        public static string[] TIPS;


        /// <summary>
        /// The number of scientists for each city level.
        /// </summary>
        public static int[] SCIENTISTAMOUNTS;
        /// <summary>
        /// The population levels for each city level. 
        /// </summary>
        public static int[] CITYPOPULATIONS;
        /// <summary>
        /// Helicopter carry capacity upgrade amounts.
        /// </summary>
        public static int[] HELICARRYCAPACITIES;
        /// <summary>
        /// Helicopter carry capacity upgrade costs.
        /// </summary>
        public static int[] HELICARRYCOSTS;
        /// <summary>
        /// Barrage upgrade amounts.
        /// </summary>
        public static int[] BARRAGEAMOUNTS;
        /// <summary>
        /// Barrage upgrade costs.
        /// </summary>
        public static int[] BARRAGECOSTS;
        /// <summary>
        /// Speedboots upgrade amounts.
        /// </summary>
        public static float[] SPEEDBOOTAMOUNTS;
        /// <summary>
        /// Speedboots upgrade costs.
        /// </summary>
        public static int[] SPEEDBOOTCOSTS;
        /// <summary>
        /// XP bonus upgrade amounts.
        /// </summary>
        public static float[] XPBONUSAMOUNTS;
        /// <summary>
        /// XP bonus upgrade costs.
        /// </summary>
        public static int[] XPBONUSCOSTS;
        /// <summary>
        /// Llama upgrade amounts.
        /// </summary>
        public static int[] LLAMA_UPG_AMOUNTS;
        /// <summary>
        /// Llama upgrade costs.
        /// </summary>
        public static int[] LLAMA_UPG_COSTS;
        /// <summary>
        /// The cost of a llama.
        /// </summary>
        public static int LLAMA_COST;

        /// <summary>
        /// Elephantbird upgrade amounts.
        /// </summary>
        public static int[] ELEPHANTBIRDAMOUNTS;
        /// <summary>
        /// Elephantbird upgrade costs.
        /// </summary>
        public static int[] ELEPHANTBIRDCOSTS;
        /// <summary>
        /// Catbird upgrade amounts.
        /// </summary>
        public static float[] CATBIRDAMOUNTS;
        /// <summary>
        /// Catbird upgrade costs.
        /// </summary>
        public static int[] CATBIRDCOSTS;
        /// <summary>
        /// Kraken upgrade amounts.
        /// </summary>
        public static float[] KRAKENAMOUNTS;
        /// <summary>
        /// Kraken upgrade costs.
        /// </summary>
        public static int[] KRAKENCOSTS;
        /// <summary>
        /// The xp requirements for each level.
        /// </summary>
        public static int[] LEVELMILESTONES;
        /// <summary>
        /// The min and max amount of new outbreaks possible per month.
        /// </summary>
        public static int[][] NEWOUTBREAKLEVELS;
        /// <summary>
        /// Which months will logically allow NEW outbreaks to occur.
        /// </summary>
        public static bool[] OUTBREAKMONTHS;
        /// <summary>
        /// The cap on how many levels zombies can gain.
        /// </summary>
        public static int GAME_MAXZOMBIELEVEL;
        /// <summary>
        /// The radius of an explosive building's blast.
        /// </summary>
        public static int GAME_EXPLOSIVEBUILDING_RADIUS;
        /// <summary>
        /// The amount of damage done by the explosive building check if there are enough zombies
        /// caught in the explosion.
        /// </summary>
        public static int GAME_EXPLOSIVEBUILDING_DAMAGE;
        /// <summary>
        /// The helicopter gather radius.
        /// </summary>
        public static int GAME_HELI_GATHERRADIUS;
        /// <summary>
        /// The minimum amount of exploisive buildings per city.
        /// </summary>
        public static int GAME_EXPLOSIVEBUILDING_MIN;
        /// <summary>
        /// The maximum amount of exploisive buildings per city.
        /// </summary>
        public static int GAME_EXPLOSIVEBUILDING_MAX;
        /// <summary>
        /// The amount of new outbreaks per month in order of month.
        /// </summary>
        public static int[] GAME_NEWOUTBREAKAMOUNTS;
        /// <summary>
        /// The amount of time between barrage shells.
        /// </summary>
        public static float GAME_BARRAGEGAP;
        public static float GAME_SIGNATURETIME;
        /// <summary>
        /// The minimum starting health for buildings.
        /// </summary>
        public static int GAME_BLD_MINHEALTH;
        /// <summary>
        /// The maximum starting health for buildings.
        /// </summary>
        public static int GAME_BLD_MAXHEALTH;
        /// <summary>
        /// The minimum and maximum width and height of city maps.
        /// </summary>
        public static int GAME_CITYMAXWIDTH;
        /// <summary>
        /// These three share the summary above. Defaults give widths from 33 to 45 and heights from
        /// 26 to 30.
        /// </summary>
        public static int GAME_CITYMINWIDTH;
        public static int GAME_CITYMAXHEIGHT;
        public static int GAME_CITYMINHEIGHT;
        /// <summary>
        /// Default 350, the same as the level 3 default in CITYPOPULATIONS.
        /// </summary>
        public static int GAME_CITYPOPULATIONCLAMP;
        /// <summary>
        /// The amount of time it takes for the City Map bulding to "fall" from ground view
        /// to top of the map.
        /// </summary>
        public static float GAME_DISPLAYBOMB_FALLTIME;
        /// <summary>
        /// The positions of the infomation lines on the side of the map.
        /// </summary>
        public static int UI_TOOLTIP1_Y;
        /// <summary>
        /// These share the UI_TOOLTIP1_Y summary. Defaults are 95, 135 and 58, so the third line
        /// has the smallest Y.
        /// </summary>
        public static int UI_TOOLTIP2_Y;
        public static int UI_TOOLTIP3_Y;
        /// <summary>
        /// The color of the tooltip text
        /// </summary>
        public static SFML.Graphics.Color TOOLTIPCOLOR;
        /// <summary>
        /// How close is the a "fudge level" for clicking and hovering.
        /// </summary>
        public static int HOVERTOLERANCE;
        /// <summary>
        /// The height of the black bar on the City Map during the roof camera.
        /// </summary>
        public static int BARHEIGHT;
        /// <summary>
        /// The height of the red bar on the City Map representing total supplies.
        /// </summary>
        public static int SUPPLYBAR_HEIGHT;
        /// <summary>
        /// The minimum width and height of buildings.
        /// </summary>
        public static int MINBUILDINGSIZE;
        /// <summary>
        /// The maximum width and height of buildings.
        /// </summary>
        public static int MAXBUILDINGSIZE;
        /// <summary>
        /// The maximum height a ground level camera can touch.
        /// </summary>
        public static int MAXBUILDINGHEIGHT;
        /// <summary>
        /// The minimum height a ground level camera can touch.
        /// </summary>
        public static int MINBUILDINGHEIGHT;
        /// <summary>
        /// The minimum pan distance.
        /// </summary>
        public static int MINPANDISTANCE;
        /// <summary>
        /// The maximum pan distance.
        /// </summary>
        public static int MAXPANDISTANCE;
        /// <summary>
        /// The maximum pan when interacting with the map using a directional pad or keyboard.
        /// </summary>
        public static int MAXKEYBOARDPANDISTANCE;
        /// <summary>
        /// The minimum pan when interacting with the map using a directional pad or keyboard.
        /// </summary>
        public static int MINKEYBOARDPANDISTANCE;
        /// <summary>
        /// The height of a person on the map.
        /// </summary>
        public static int PERSONHEIGHT;
        /// <summary>
        /// The width of a person on the map.
        /// </summary>
        public static int PERSONWIDTH;
        /// <summary>
        /// The width of a zombie.
        /// </summary>
        public static int ZOMBIEWIDTH;
        /// <summary>
        /// The width of a superzombie.
        /// </summary>
        public static int SUPERZOMBIEWIDTH;
        /// <summary>
        /// The height of a superzombie.
        /// </summary>
        public static int SUPERZOMBIEHEIGHT;
        /// <summary>
        /// The color of superzombies.
        /// </summary>
        public static SFML.Graphics.Color SUPERZOMBIECOLOR;
        /// <summary>
        /// The color for most UI indicators.
        /// </summary>
        public static SFML.Graphics.Color UICOLOR;
        /// <summary>
        /// The button color when its idle, ready for interaction.
        /// </summary>
        public static SFML.Graphics.Color UI_BUTTONIDLE;
        /// <summary>
        /// The button color when its recieved a tooltip or select input.
        /// </summary>
        public static SFML.Graphics.Color UI_BUTTONIDLEGLOW;
        /// <summary>
        /// The color representing the inhabitents or house sprites.
        /// </summary>
        public static SFML.Graphics.Color HUMANCOLOR;
        /// <summary>
        /// The color representing the zombie sprites and events on the map.
        /// </summary>
        public static SFML.Graphics.Color ZOMBIECOLOR;
        /// <summary>
        /// The color representing Bombs and bomb supplies.
        /// </summary>
        public static SFML.Graphics.Color BOMBCOLOR;
        /// <summary>
        /// The color representing Snipers and sniper supplies.
        /// </summary>
        public static SFML.Graphics.Color SNIPERCOLOR;
        /// <summary>
        /// The color representing Mines and mine supply.
        /// </summary>
        public static SFML.Graphics.Color MINECOLOR;
        /// <summary>
        /// The color representing Infantry and infantry supply.
        /// </summary>
        public static SFML.Graphics.Color INFANTRYCOLOR;
        /// <summary>
        /// The color representing the helicopter and mission information.
        /// </summary>
        public static SFML.Graphics.Color HELICOLOR;
        /// <summary>
        /// The color representing a buildings degradation to explosives.
        /// </summary>
        public static SFML.Graphics.Color DONECOLOR;
        /// <summary>
        /// The color representing research information such as scientists and goals/deadlines.
        /// </summary>
        public static SFML.Graphics.Color RESEARCHCOLOR;
        /// <summary>
        /// INFANTRY MOVEMENT PATHS 
        /// </summary>
        public static SFML.Graphics.Color INFANTRYPATHCOLOR;
        /// <summary>
        /// INFANTRY VISIBILTIY RANGE
        /// </summary>
        public static SFML.Graphics.Color INFANTRYVISIBILITYCOLOR;
        /// <summary>
        /// The color representing BLOOD
        /// </summary>
        public static SFML.Graphics.Color HUMANBLOODCOLOR;
        /// <summary>
        /// The color representing BLOOD
        /// </summary>
        public static SFML.Graphics.Color HUMANBLOODSPURTCOLOR;
        /// <summary>
        /// The color representing BLOOD
        /// </summary>
        public static SFML.Graphics.Color ZOMBIEBLOODCOLOR;
        /// <summary>
        /// The color representing BLOOD
        /// </summary>
        public static SFML.Graphics.Color ZOMBIEBLOODSPURTCOLOR;
        /// <summary>
        /// The paper background color.
        /// </summary>
        public static SFML.Graphics.Color PAPERCOLOR;
        /// <summary>
        /// The color of the selection circle.
        /// </summary>
        public static SFML.Graphics.Color SELECTIONCIRCLECOLOR;
        /// <summary>
        /// The color of borders on the geo map.
        /// </summary>
        public static SFML.Graphics.Color GEOBORDERCOLOR;
        /// <summary>
        /// The color representing a human territory on the Geo Map
        /// </summary>
        public static SFML.Graphics.Color GEOHUMANCOLOR;
        /// <summary>
        /// The color representing the zombie zeppelings on the geo map.
        /// </summary>
        public static SFML.Graphics.Color GEOZEPPELINCOLOR;
        /// <summary>
        /// The background map color.
        /// </summary>
        public static SFML.Graphics.Color GEOUNCLAIMEDCOLOR;
        /// <summary>
        /// The color of error lines on the geo map.
        /// </summary>
        public static SFML.Graphics.Color GEOERRORLINECOLOR;
        /// <summary>
        /// The color representing the nectar bomb indicator on the map.
        /// </summary>
        public static SFML.Graphics.Color NECTARCOLOR;
        /// <summary>
        /// This color is not read from the manifest, unlike those set in InitializeVariables.
        /// Unlike the readonly values below, it can still be reassigned at run time.
        /// </summary>
        public static SFML.Graphics.Color INSUFFICIENTCOSTCOLOR = new Color(255,64,64);
        /// <summary>
        /// For building structures.
        /// </summary>
        public static readonly SFML.Graphics.Color BUILDCOLOR = new Color(185,180,118);
        /// <summary>
        /// Mercenary numbers.
        /// </summary>
        public static readonly SFML.Graphics.Color MERCSCOLOR = new Color(255, 100, 0);
        /// <summary>
        /// Supply color.
        /// </summary>
        public static readonly SFML.Graphics.Color SUPPLYCOLOR = new Color(200,40,40);
        /// <summary>
        /// Color when a mouseover an expended resource mercenary.
        /// </summary>
        public static readonly SFML.Graphics.Color DONECOLORHOVER = new Color(255,0,0);
        /// <summary>
        /// Color when player can select a certain action on their control points.
        /// </summary>
        public static readonly SFML.Graphics.Color ACTIONBUTTONCOLOR = new Color(255,210,55);
        public static readonly int GAME_REFUGEE_RECYCLE_PAYMENT = 50;
        /// <summary>
        /// The color of a disabled button.
        /// </summary>
        public static readonly SFML.Graphics.Color UI_DISABLEDBUTTONCOLOR = new Color(56, 56, 56);
        /// <summary>
        /// The color for goodies.
        /// </summary>
        public static readonly SFML.Graphics.Color GOODIECOLOR = new Color(50, 220, 70);

        /// <summary>
        /// This relates to scientist rescuing.
        /// </summary>
        public static readonly int GAME_SCIENTISTS_MAXRESCUE = 10;
        /// <summary>
        /// This relates to scientist rescuing.
        /// </summary>
        public static readonly int GAME_SCIENTISTS_PER_CIVS = 10;
        /// <summary>
        /// The number of scientists necessary to build a lab.
        /// </summary>
        public static readonly int GAME_RESEARCHLAB_SCIENTISTCOST = 10;
        public static readonly float GAME_RESEARCH_MAPCUTOFFPOINT = 0.6f;
        /// <summary>
        /// The research speed modifiers: maximum, mid and minimum multiplier.
        /// </summary>
        public static readonly float GAME_RESEARCH_MAXFACTOR = 3f;
        /// <summary>
        /// The research speed modifiers: maximum, mid and minimum multiplier.
        /// </summary>
        public static readonly float GAME_RESEARCH_MIDFACTOR = 0.4f;
        /// <summary>
        /// The research speed modifiers: maximum, mid and minimum multiplier.
        /// </summary>
        public static readonly float GAME_RESEARCH_MINFACTOR = 0.1f;
        /// <summary>
        /// The amount of extra snipers from a goodie.
        /// </summary>
        public static readonly int GAME_GOODIEAMOUNT_SNIPERS = 5;
        /// <summary>
        /// The amount of extra infantry from a goodie.
        /// </summary>
        public static readonly int GAME_GOODIEAMOUNT_INFANTRY = 4;
        /// <summary>
        /// The amount of extra landmines from a goodie.
        /// </summary>
        public static readonly int GAME_GOODIEAMOUNT_LANDMINES = 7;
        /// <summary>
        /// The speed of a human.
        /// </summary>
        public static float HUMANSPEED;
        /// <summary>
        /// The evacuation speed of a human.
        /// </summary>
        public static float HUMANEVACUATIONSPEED;
        /// <summary>
        /// The panic speed of a human.
        /// </summary>
        public static float HUMANPANICSPEED;
        /// <summary>
        /// The speed of a zombie.
        /// </summary>
        public static float ZOMBIESPEED;
        /// <summary>
        /// The zombie speed modifier for Casual playstyle.
        /// </summary>
        public static float ZOMBIESPEED_CASUAL_MODIFIER;
        /// <summary>
        /// The zombie speed modifier for Hardcore playstyle.
        /// </summary>
        public static float ZOMBIESPEED_HARDCORE_MODIFIER;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for research speed upgrade.
        /// </summary>
        public static int MS_RESEARCH_Z;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Catbird z unlock.
        /// </summary>
        public static int MS_CATBIRD_Z;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Elephantbird z unlock.
        /// </summary>
        public static int MS_ELEPHANTBIRD_Z;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for llamabomb z unlock.
        /// </summary>
        public static int MS_LLAMABOMB_Z;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Cabin unlock.
        /// </summary>
        public static int MS_CABIN_Z;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Llamapurchasable upgrades.
        /// </summary>
        public static int MS_LLAMAPURCHASEABLE_Z;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Big outbreaks.
        /// </summary>
        public static int MS_BIGOUTBREAKS_H;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Exploisive buildings.
        /// </summary>
        public static int MS_EXPLOSIVEBUILDINGS_H;
        /// <summary>
        /// The stat value to modify for a unlocked upgrade for Superzombies.
        /// </summary>
        public static int MS_SUPERZOMBIES_H;
        /// <summary>
        /// The Metascore for Research speed upgrade.
        /// </summary>
        public static int MS_RESEARCH;
        /// <summary>
        /// The Metascore for Catbird upgrade.
        /// </summary>
        public static int MS_CATBIRD;
        /// <summary>
        /// The Metascore for Elephantbird upgrade.
        /// </summary>
        public static int MS_ELEPHANTBIRD;
        /// <summary>
        /// The Metascore for Cabin upgrade.
        /// </summary>
        public static int MS_CABIN;
        /// <summary>
        /// The Metascore for Exploisive buildings.
        /// </summary>
        public static int MS_EXPLOSIVEBUILDINGS;
        /// <summary>
        /// The Metascore for Llama Bombs.
        /// </summary>
        public static int MS_LLAMABOMB;
        /// <summary>
        /// The Metascore for SuperZombies.
        /// </summary>
        public static int MS_SUPERZOMBIES;
        /// <summary>
        /// The Metascore for the Big Outbreaks.
        /// </summary>
        public static int MS_BIGOUTBREAKS;
        /// <summary>
        /// The Metascore for Llama purchaseable upgrades.
        /// </summary>
        public static int MS_LLAMAPURCHASEABLE;
        /// <summary>
        /// The size of a map tile.
        /// </summary>
        public static int TILESIZE;
        /// <summary>
        /// How quickly the map is move on arrow keys and D-pad.
        /// </summary>
        public static readonly float PANTIME = 0.2f;
        public static float worldTimer;
        /// <summary>
        /// Option Settings.
        /// </summary>
        public static OptionsData optionsData;
        /// <summary>
        /// Player Profile.
        /// </summary>
        public static ProfileData profileData;

        public static string[] CAMPAIGNMODIFIERNAMES = { "Fully Stocked", "Hardcore", "Casual", "Party Wagon", "Llama Pile", "Triplets", "Permadeath", 
                                                   "Alt. Spawning", "No Quarter", "Combatant", "Chooser" };

        /// <summary>
        /// Plain mutable statics with start-up defaults; none of them is read from the manifest.
        /// </summary>
        public static bool CASCADE_OUTBREAKS = false;
        public static bool soundEnabled = true;
        public static bool joystickEnabled = true;
        public static bool telemetry = true;
        public static bool doSocial = true;


        /// <summary>
        /// The maximum number of tutorial messages possible.
        /// </summary>
        public static readonly int MAXTUTORIALS = 32;

        public static readonly int MAXUPGRADES = 32;
        public static readonly int MAXMODIFIERS = 64;
        public static readonly int MAXMILESTONES = 64;
        public static readonly float DOUBLECLICKTIMER = 0.35f;        //The amount of time to evaluate if a player double clicked something.
        public static readonly int MAXPLAYERS = 3;
        public static readonly int PHOTOWIDTH = 552;
        public static readonly int PHOTOHEIGHT = 296;

        public static readonly float FANFARE_FADETIME = 0.5f;        //Half a second.
        public static readonly float FANFARE_IDLETIME = 7f;        //Seven seconds.

        public static readonly int CONTROLMARGIN = 32;
        public static readonly int MAXMODSTRINGLENGTH = 40;
        public static readonly int GAME_OUTBREAKFREQUENCY = 2;

        /// <summary>
        /// The starting populations on the geo map for the human teams.
        /// </summary>
        public static readonly int GAME_HOMEPOPULATION = 300;
        /// <summary>
        /// The cost of the barrage.
        /// </summary>
        public static readonly int GAME_ARTYCOST = 300;
        /// <summary>
        /// The farthest range the Artillery shells can go.
        /// </summary>
        public static readonly int GAME_ARTYRANGE = 4096;
        public static readonly int GAME_EMINENTDOMAINPOPULATION = 400;
        /// <summary>
        /// The range if initally spawning, range of a city populace.
        /// </summary>
        public static readonly int GAME_POPULATIONMIN = 200;
        /// <summary>
        /// The range if initally spawning, range of a city populace.
        /// </summary>
        public static readonly int GAME_POPULATIONMAX = 390;

        /// <summary>
        /// The two defaults add up to 1.0.
        /// </summary>
        public static readonly float ZEPMOVETIME = 0.9f;
        public static readonly float ZEPWAITTIME = 0.1f;

        /// <summary>
        /// A size that worked for both 1600 and 1280 width.
        /// </summary>
        public static readonly float FONTSIZE_TINY = 0.51f;        //This worked for both 1280x720 and 1600x900.
        // text sizes of the contract and list screens: headings and body in the 018 fonts, captions in the 015 fonts
        public static readonly float HEADING_TEXT_SCALE = 0.6f, CAPTION_TEXT_SCALE = 0.5f, BODY_TEXT_SCALE = 0.6f;
        /// <summary>
        /// The maximum decals allowed on the local city maps. Blood is a decal.
        /// </summary>
        public static readonly int MAXDECALS = 8192;
        public static readonly int ACTIONBUTTONGAP = 52;
        /// <summary>
        /// The max amount of entities one tile can have.
        /// </summary>
        public static readonly int MAXPERSONSPERTILE = 256;

        public static float systemVolumeModifier = 1;

        /// <summary>
        /// Loads the key/value pairs of the given mod's manifest file.
        /// </summary>
        /// <param name="modName">The top folder of the mod.</param>
        /// <returns>True if the manifest holds at least one value.</returns>
        public static bool GetManifestDictionary(string modName)
        {
            #region DEMO_LOCKOUT

            // Demo builds ignore the requested mod and take the no-mod path below, so every
            // setting keeps its built-in default.
            if (Helpers.isDemo)
            {
                modName = string.Empty;
            }

            #endregion
            #region NO_MOD

            // An existing dictionary is cleared rather than set to null. An empty dictionary makes
            // GetGenericData return defaults without trying to load again, while a null one is
            // left null.
            if (string.IsNullOrEmpty(modName))
            {
                if (manifestDictionary != null)
                    manifestDictionary.Clear();

                return false;
            }
            #endregion
            #region DEFAULT_SETUP

            string fileLocation = Path.Combine(StorageManager.GetModFullPath(modName),
                StorageManager.MODFILE);

            string fileContents = Helpers.io.GetFileContents(fileLocation);

            // A missing or empty file returns false before manifestDictionary is touched, so a
            // dictionary from an earlier load stays in place. If nothing was loaded before, the
            // dictionary stays null and GetGenericData repeats this load on its next lookup.
            if (string.IsNullOrEmpty(fileContents))
            {
                return false;
            }

            // remove empty lines.
            fileContents = Helpers.io.RemoveEmptyLines(fileContents);
            // Both CRLF and LF line endings are handled. RemoveEmptyEntries drops the blank
            // entries that splitting would otherwise leave.
            string[] fileSplit = fileContents.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < fileSplit.Length; i++)
            {
                // Trimming first keeps indentation and stray whitespace out of the key and the
                // value. A whitespace-only line becomes empty and is skipped later.
                fileSplit[i] = fileSplit[i].Trim();
                // A line is dropped whole if "//" appears anywhere in it, not only from that point
                // on. "TILESIZE 64 // tiles" is ignored, so TILESIZE keeps its default of 64, and
                // no stored value can ever contain "//".
                bool commentedOut = fileSplit[i].Contains("//");

                // clear commented lines.
                if (commentedOut)
                {
                    fileSplit[i] = string.Empty;    //this is ignored in the next loop.
                }
            }

            #endregion
            #region BASE
            // A fresh dictionary replaces the previous mod's entries, so nothing carries over from
            // one successful load to the next.
            manifestDictionary = new Dictionary<string, object>();
            for (int i = 0; i < fileSplit.Length; i++)
            {
                // skip cleared lines
                if (string.IsNullOrEmpty(fileSplit[i])) continue;

                // Key and value are separated by any mix of spaces and tabs, so a key can never
                // contain whitespace.
                string[] keyValue = fileSplit[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // A key with no value is skipped, so it cannot be used to blank a setting; the
                // built-in default applies instead.
                if (keyValue.Length < 2) continue;

                for (int j = 0; j < keyValue.Length; j++)
                {
                    keyValue[j] = keyValue[j].Trim();
                }

                string val = string.Empty;
                // Everything after the key is rejoined with single spaces, so runs of spaces or
                // tabs inside a value collapse to one. The line "HELI_NAME  Big \t Bird" stores
                // "Big Bird".
                for (int j = 1; j < keyValue.Length; j++)   // allows value to be anything! simply concatenate the entire string
                {
                    val += keyValue[j] + " ";
                }

                val = val.Trim();                    // ditch last white-space

                // The first occurrence of a key wins; a later line with the same key is only
                // reported and never overwrites it. Keys are compared case-sensitively by the
                // default string comparer, so "TILESIZE" and "tilesize" are separate keys and only
                // the exact spelling used in InitializeVariables is ever read.
                if (manifestDictionary.ContainsKey(keyValue[0]))
                {
                    try
                    {
                        // The console may not exist yet when the manifest is loaded at startup.
                        // Any exception from it is swallowed so that one duplicate key cannot
                        // abort the whole load.
                        Assets.screenManager.console.AddMessage(string.Format("Mod {0} contains duplicate parameter: {1}", modName, keyValue[0]));
                    }
                    catch
                    {                        
                        //Console Messages are not good at startup
                        //in the monogame version.
                    }
                }
                else
                {
                    // Values are stored as the raw text from the file. Numbers are parsed on every
                    // GetData call, not here, so a bad value only shows up as a silent fallback to
                    // its default.
                    manifestDictionary.Add(keyValue[0], val);
                }
            }
            #endregion
            #region FINAL
            // This is true only when at least one key/value pair was stored. A file holding
            // nothing but "//" lines counts the same as no mod.
            return manifestDictionary.Count > 0;
            #endregion
        }
        #region SIMPLE_TYPE_CONVERT
        ///This is a reusable function that converts integers to parseable values from the model mod code
        private static int GetData(int defaultValue, string key)
        {
            // The type of the default picks the parser. With an int default, a manifest value such
            // as "1.5" or "3000000000" throws, and the default is returned with no message.
            try
            {
                return Convert.ToInt32(GetGenericData(defaultValue, key));
            }
            catch
            {
            }
            return defaultValue;
        }
        ///This is a reusable function that converts floats to parseable values from the model mod code
        private static float GetData(float defaultValue, string key)
        {
            try
            {
                // Parsing uses the invariant culture, so "1.5" reads the same on every system
                // locale. A comma counts as a group separator, so "1,5" reads as 15, not 1.5.
                return Convert.ToSingle(GetGenericData(defaultValue, key), CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return defaultValue;
        }
        ///This is a reusable function that converts strings to parseable values from the model mod code
        private static string GetData(string defaultValue, string key)
        {

            try
            {
                // Stored values are already strings, so the manifest text comes back unchanged.
                return Convert.ToString(GetGenericData(defaultValue, key));
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Looks up a key in the loaded mod manifest.
        /// </summary>
        /// <param name="defaultValue">The neutral value for the object.</param>
        /// <param name="key">The key identifyer for type.</param>
        /// <returns>Generic object; usually either float, string, int*</returns>
        private static object GetGenericData(object defaultValue, string key)
        {
            if (manifestDictionary == null)
            {
                // Loading is lazy: the first lookup with no dictionary reads the manifest named by
                // loadedModName. loadedModName must therefore be set before the first GetData call
                // for a mod to take effect. Once a dictionary exists it is used as is, even if
                // loadedModName changes later.
                GetManifestDictionary(loadedModName);
            }

            // An empty dictionary counts as no mod and returns the default without retrying the
            // load.
            if (manifestDictionary == null || manifestDictionary.Count <= 0)
            {
                return defaultValue;
            }

            // TryGetValue throws on a null key. That and any other failure here fall back to the
            // default.
            try
            {
                object val;
                // The value comes back as the stored string, never as a typed number. The calling
                // GetData overload does the conversion.
                if (manifestDictionary.TryGetValue(key, out val))
                {
                    return val;
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// This is an important function. Try not to break it.
        /// </summary>
        public static void InitializeVariables()
        {
            #region MAIN_GAMEPLAY

            #region CAMPAIGN

            // Every setting below is read through GetData, which loads a manifest only if none is
            // loaded yet. A different mod takes effect only after GetManifestDictionary has been
            // called for it. Each read stands alone, so the order of these assignments carries no
            // meaning. No value is checked against a range or against its partner value here; only
            // colors are clamped, in GetModColor. Fields keep their zero or null defaults until
            // this method has run.
            DEFAULTVICTORYPOINTS = GetData(6000, "DEFAULTVICTORYPOINTS");

            VICTORYPOINTS_SHORT = GetData(2000, "VICTORYPOINTS_SHORT");

            VICTORYPOINTS_LONG = GetData(20000, "VICTORYPOINTS_LONG");

            GOLDMEDALTHRESHOLD = GetData(60, "GOLDMEDALTHRESHOLD");

            SILVERMEDALTHRESHOLD = GetData(30, "SILVERMEDALTHRESHOLD");

            ASSAULTGOLDTIME = GetData(20, "ASSAULTGOLDTIME");

            ASSAULTSILVERTIME = GetData(40, "ASSAULTSILVERTIME");

            #endregion
            #region STARTING_YEAR

            START_YEAR = GetData(1961, "START_YEAR");

            #endregion
            #region TIME_CYCLE

            DAYTIME_SECONDS = GetData(60, "DAYTIME_SECONDS");

            NIGHTTIME_SECONDS = GetData(60, "NIGHTTIME_SECONDS");

            DAYTIME_MODIFIER_CASUAL = GetData(1.5f, "DAYTIME_MODIFIER_CASUAL");

            DAYTIME_MODIFIER_HARDCORE = GetData(.75f, "DAYTIME_MODIFIER_HARDCORE");

            #endregion
            #region ZOOM_THRESHOLD

            // The camera distances default to negative numbers, and each MAX default is more
            // negative than its MIN: -4000 against -2000 on the geo map, and -2000 against -1000
            // in the city.
            CAM_GEOMAXCAMDIST = GetData(-4000, "CAM_GEOMAXCAMDIST");

            CAM_GEOMINCAMDIST = GetData(-2000, "CAM_GEOMINCAMDIST");

            CAM_CITYMAXCAMDIST = GetData(-2000, "CAM_CITYMAXCAMDIST");

            CAM_CITYMINCAMDIST = GetData(-1000, "CAM_CITYMINCAMDIST");

            #endregion
            #region PARTYWAGON_SETTINGS

            PARTYWAGON_MERCS = GetData(5, "PARTYWAGON_MERCS");

            HUMAN_TERRITORYSCORE = GetData(20, "HUMAN_TERRITORYSCORE");

            #endregion
            #region HOSTILE_COMPATIBILITY

            GAME_MAXSPAWNERS_PERSIDE = GetData(3, "GAME_MAXSPAWNERS_PERSIDE");

            GAME_ASSAULTSCIENTISTREWARD = GetData(35, "GAME_ASSAULTSCIENTISTREWARD");

            GAME_ASSAULT_VP_REWARD = GetData(100, "GAME_ASSAULT_VP_REWARD");

            #endregion
            #region JACK_REACHEAR

            // Strings come back unchanged, apart from runs of whitespace collapsing to one space.
            // An entry whose line contains "//" is never read and keeps its default.
            ZEDPEDIA_UNLOCKS = new string[]{
                GetData("evacheli", "ZEDPEDIA_ENTRY1"),
                GetData("zeppelin", "ZEDPEDIA_ENTRY2"),
                GetData("zedautopsy", "ZEDPEDIA_ENTRY3"),
                GetData("his_lewis", "ZEDPEDIA_ENTRY4"),
                GetData("his_eighteen", "ZEDPEDIA_ENTRY5"),
                GetData("his_hyperborea", "ZEDPEDIA_ENTRY6"),
                GetData("his_arouet", "ZEDPEDIA_ENTRY7")
            
            };
            #endregion
            #region RESCUE_SETTINGS

            // Index 0 is a fixed 0 that no mod can change. SCIPOP_LVL1 lands at index 1, so the
            // index equals the level. Levels 4 to 10 default to 0.
            SCIENTISTAMOUNTS = new int[]{
                0,
                GetData(1, "SCIPOP_LVL1"),
                GetData(5, "SCIPOP_LVL2"),
                GetData(10, "SCIPOP_LVL3"),
                GetData(0, "SCIPOP_LVL4"),
                GetData(0, "SCIPOP_LVL5"),
                GetData(0, "SCIPOP_LVL6"),
                GetData(0, "SCIPOP_LVL7"),
                GetData(0, "SCIPOP_LVL8"),
                GetData(0, "SCIPOP_LVL9"),
                GetData(0, "SCIPOP_LVL10")
            };
            #endregion
            #region CITY_SETTINGS

            // Same layout as SCIENTISTAMOUNTS: index 0 is a fixed 100 and CITYPOP_LVLn sits at
            // index n. The default for level 3, 350, matches the default of
            // GAME_CITYPOPULATIONCLAMP below.
            CITYPOPULATIONS = new int[]{
                100,
                GetData(125, "CITYPOP_LVL1"),
                GetData(250, "CITYPOP_LVL2"),
                GetData(350, "CITYPOP_LVL3"),
                GetData(0, "CITYPOP_LVL4"),
                GetData(0, "CITYPOP_LVL5"),
                GetData(0, "CITYPOP_LVL6"),
                GetData(0, "CITYPOP_LVL7"),
                GetData(0, "CITYPOP_LVL8"),
                GetData(0, "CITYPOP_LVL9"),
                GetData(0, "CITYPOP_LVL10")
            };

            GAME_CITYPOPULATIONCLAMP = GetData(350, "GAME_CITYPOPULATIONCLAMP");

            // Seven capacities, with UPG_HELICARRY_1 at index 0. HELICARRYCOSTS below has the same
            // length, so a capacity and its cost share an index.
            HELICARRYCAPACITIES = new int[]{
                GetData(30, "UPG_HELICARRY_1"),
                GetData(40, "UPG_HELICARRY_2"),
                GetData(45, "UPG_HELICARRY_3"),
                GetData(50, "UPG_HELICARRY_4"),
                GetData(55, "UPG_HELICARRY_5"),
                GetData(60, "UPG_HELICARRY_6"),
                GetData(65, "UPG_HELICARRY_7")};

            // Index 0 is a fixed cost of 0, and the keys start at _COST_2 so that each cost lines
            // up with the capacity key of the same number. For example, HELICARRYCOSTS[1] = 25
            // shares index 1 with HELICARRYCAPACITIES[1] = 40.
            HELICARRYCOSTS = new int[]{
                0,
                GetData(25, "UPG_HELICARRY_COST_2"),
                GetData(30, "UPG_HELICARRY_COST_3"),
                GetData(35, "UPG_HELICARRY_COST_4"),
                GetData(40, "UPG_HELICARRY_COST_5"),
                GetData(45, "UPG_HELICARRY_COST_6"),
                GetData(50, "UPG_HELICARRY_COST_7")};

            // Index 0 holds XP_LVL02, so index i is the requirement for level i + 2. The defaults
            // double at each step, from 125 up to 128000.
            LEVELMILESTONES = new int[]{
                GetData(125, "XP_LVL02"),
                GetData(250, "XP_LVL03"),
                GetData(500, "XP_LVL04"),
                GetData(1000, "XP_LVL05"),
                GetData(2000, "XP_LVL06"),
                GetData(4000, "XP_LVL07"),
                GetData(8000, "XP_LVL08"),
                GetData(16000, "XP_LVL09"),
                GetData(32000, "XP_LVL10"),
                GetData(64000, "XP_LVL11"),
                GetData(128000, "XP_LVL12")
            };
            #endregion
            #region OUTBREAK_SETTINGS

            GAME_MAXZOMBIELEVEL = GetData(4, "GAME_MAXZOMBIELEVEL");

            GAME_EXPLOSIVEBUILDING_RADIUS = GetData(7, "GAME_EXPLOSIVEBUILDING_RADIUS");

            GAME_EXPLOSIVEBUILDING_DAMAGE = GetData(150, "GAME_EXPLOSIVEBUILDING_DAMAGE");

            GAME_EXPLOSIVEBUILDING_MIN = GetData(1, "GAME_EXPLOSIVEBUILDING_MIN");

            GAME_EXPLOSIVEBUILDING_MAX = GetData(5, "GAME_EXPLOSIVEBUILDING_MAX");

            GAME_HELI_GATHERRADIUS = GetData(10, "GAME_HELI_GATHERRADIUS");

            // Twelve entries, with index 0 for January.
            GAME_NEWOUTBREAKAMOUNTS = new int[]{
                GetData(2, "GAME_NEWOUTBREAKAMOUNT_JAN"),
                GetData(2, "GAME_NEWOUTBREAKAMOUNT_FEB"),
                GetData(2, "GAME_NEWOUTBREAKAMOUNT_MAR"),
                GetData(2, "GAME_NEWOUTBREAKAMOUNT_APR"),
                GetData(3, "GAME_NEWOUTBREAKAMOUNT_MAY"),
                GetData(3, "GAME_NEWOUTBREAKAMOUNT_JUN"),
                GetData(3, "GAME_NEWOUTBREAKAMOUNT_JUL"),
                GetData(3, "GAME_NEWOUTBREAKAMOUNT_AUG"),
                GetData(3, "GAME_NEWOUTBREAKAMOUNT_SEP"),
                GetData(3, "GAME_NEWOUTBREAKAMOUNT_OCT"),
                GetData(2, "GAME_NEWOUTBREAKAMOUNT_NOV"),
                GetData(1, "GAME_NEWOUTBREAKAMOUNT_DEC"),
            };

            GAME_BARRAGEGAP = GetData(0.8f, "GAME_BARRAGEGAP");

            GAME_SIGNATURETIME = GetData(0.4f, "GAME_SIGNATURETIME");

            GAME_BLD_MINHEALTH = GetData(10, "GAME_BLD_MINHEALTH");

            GAME_BLD_MAXHEALTH = GetData(70, "GAME_BLD_MAXHEALTH");

            GAME_CITYMAXWIDTH = GetData(45, "GAME_CITYMAXWIDTH");

            GAME_CITYMINWIDTH = GetData(33, "GAME_CITYMINWIDTH");

            GAME_CITYMAXHEIGHT = GetData(30, "GAME_CITYMAXHEIGHT");

            GAME_CITYMINHEIGHT = GetData(26, "GAME_CITYMINHEIGHT");

            GAME_DISPLAYBOMB_FALLTIME = GetData(2f, "GAME_DISPLAYBOMB_FALLTIME");
            #endregion
            #region THE_NEW_HUD

            UI_TOOLTIP1_Y = GetData(95, "UI_TOOLTIP1_Y");

            UI_TOOLTIP2_Y = GetData(135, "UI_TOOLTIP2_Y");

            UI_TOOLTIP3_Y = GetData(58, "UI_TOOLTIP3_Y");

            HOVERTOLERANCE = GetData(1000, "HOVERTOLERANCE");

            BARHEIGHT = GetData(55, "BARHEIGHT");

            SUPPLYBAR_HEIGHT = GetData(30, "SUPPLYBAR_HEIGHT");

            MINBUILDINGSIZE = GetData(2, "MINBUILDINGSIZE");

            MAXBUILDINGSIZE = GetData(5, "MAXBUILDINGSIZE");

            MAXBUILDINGHEIGHT = GetData(100, "MAXBUILDINGHEIGHT");

            MINBUILDINGHEIGHT = GetData(10, "MINBUILDINGHEIGHT");

            ZOOMSTEP = GetData(0.5f, "ZOOMSTEP");

            ZOOMTIME = GetData(0.08f, "ZOOMTIME");
            #endregion
            #region WARM_PERSON_RERENDER

            PERSONHEIGHT = GetData(14, "PERSONHEIGHT");

            PERSONWIDTH = GetData(10, "PERSONWIDTH");

            ZOMBIEWIDTH = GetData(16, "ZOMBIEWIDTH");

            SUPERZOMBIEWIDTH = GetData(48, "SUPERZOMBIEWIDTH");

            SUPERZOMBIEHEIGHT = GetData(96, "SUPERZOMBIEHEIGHT");

            HUMANSPEED = GetData(7f, "HUMANSPEED");

            HUMANEVACUATIONSPEED = GetData(1.6f, "HUMANEVACUATIONSPEED");

            HUMANPANICSPEED = GetData(1.2f, "HUMANPANICSPEED");

            ZOMBIESPEED = GetData(1.55f, "ZOMBIESPEED");

            ZOMBIESPEED_CASUAL_MODIFIER = GetData(1f, "ZOMBIESPEED_CASUAL_MODIFIER");

            ZOMBIESPEED_HARDCORE_MODIFIER = GetData(-.5f, "ZOMBIESPEED_HARDCORE_MODIFIER");
            #endregion
            #region METASCORES

            MS_RESEARCH = GetData(700, "MS_RESEARCH");

            MS_CATBIRD = GetData(1200, "MS_CATBIRD");

            MS_ELEPHANTBIRD = GetData(2000, "MS_ELEPHANTBIRD");

            MS_CABIN = GetData(3500, "MS_CABIN");

            MS_LLAMABOMB = GetData(2600, "MS_LLAMABOMB");

            MS_SUPERZOMBIES = GetData(2500, "MS_SUPERZOMBIES");

            MS_EXPLOSIVEBUILDINGS = GetData(1500, "MS_EXPLOSIVEBUILDINGS");

            MS_BIGOUTBREAKS = GetData(500, "MS_BIGOUTBREAKS");

            MS_LLAMAPURCHASEABLE = GetData(-1, "MS_LLAMAPURCHASEABLE");

            MS_RESEARCH_Z = GetData(-1, "MS_RESEARCH_Z");

            MS_CATBIRD_Z = GetData(-1, "MS_CATBIRD_Z");

            MS_ELEPHANTBIRD_Z = GetData(-1, "MS_ELEPHANTBIRD_Z");

            MS_LLAMABOMB_Z = GetData(-1, "MS_LLAMABOMB_Z");

            MS_CABIN_Z = GetData(-1, "MS_CABIN_Z");

            MS_LLAMAPURCHASEABLE_Z = GetData(-1, "MS_LLAMAPURCHASEABLE_Z");

            MS_BIGOUTBREAKS_H = GetData(-1, "MS_BIGOUTBREAKS_H");

            MS_EXPLOSIVEBUILDINGS_H = GetData(-1, "MS_EXPLOSIVEBUILDINGS_H");

            MS_SUPERZOMBIES_H = GetData(-1, "MS_SUPERZOMBIES_H");


            #endregion

            #endregion

            #region MAP

            TILESIZE = GetData(64, "TILESIZE");

            MINPANDISTANCE = GetData(192, "MINPANDISTANCE");

            MAXPANDISTANCE = GetData(512, "MAXPANDISTANCE");

            MAXKEYBOARDPANDISTANCE = GetData(700, "MAXKEYBOARDPANDISTANCE");

            MINKEYBOARDPANDISTANCE = GetData(1024, "MINKEYBOARDPANDISTANCE");

            #endregion

            #region COLORS

            PAPERCOLOR = GetModColor(210, 195, 160, "PAPERCOLOR");

            NECTARCOLOR = GetModColor(0, 170, 255, "NECTARCOLOR");

            UICOLOR = GetModColor(255, 210, 0, "UICOLOR");

            UI_BUTTONIDLE = GetModColor(55, 75, 50, "UI_BUTTONIDLE");

            UI_BUTTONIDLEGLOW = GetModColor(95, 120, 90, "UI_BUTTONIDLEGLOW");

            ZOMBIECOLOR = GetModColor(255, 50, 255, "ZOMBIECOLOR");

            HUMANCOLOR = GetModColor(255, 230, 110, "HUMANCOLOR");

            BOMBCOLOR = GetModColor(255, 100, 0, "BOMBCOLOR");

            SNIPERCOLOR = GetModColor(0, 255, 255, "SNIPERCOLOR");

            MINECOLOR = GetModColor(120, 180, 255, "MINECOLOR");

            INFANTRYCOLOR = GetModColor(70, 220, 80, "INFANTRYCOLOR");

            HELICOLOR = GetModColor(255, 200, 40, "HELICOLOR");

            DONECOLOR = GetModColor(200, 40, 40, "DONECOLOR");

            RESEARCHCOLOR = GetModColor(70, 180, 255, "RESEARCHCOLOR");

            INFANTRYPATHCOLOR = GetModColor(120, 210, 145, "INFANTRYPATHCOLOR");

            INFANTRYVISIBILITYCOLOR = GetModColor(0, 255, 0, "INFANTRYVISIBILITYCOLOR");

            TIMESCALE_MIN = GetData(.1f, "TIMESCALE_MIN");

            TIMESCALE_MAX = GetData(5f, "TIMESCALE_MAX");

            SUPERZOMBIECOLOR = GetModColor(255, 160, 255, "SUPERZOMBIECOLOR");

            SELECTIONCIRCLECOLOR = GetModColor(255, 255, 255, "SELECTIONCIRCLECOLOR");

            GEOBORDERCOLOR = GetModColor(200, 220, 200, "GEOBORDERCOLOR");

            GEOHUMANCOLOR = GetModColor(250, 230, 140, "GEOHUMANCOLOR");

            GEOZEPPELINCOLOR = GetModColor(255, 170, 0, "GEOZEPPELINCOLOR");

            GEOUNCLAIMEDCOLOR = GetModColor(230, 250, 230, "GEOUNCLAIMEDCOLOR");

            GEOERRORLINECOLOR = GetModColor(180, 0, 0, "GEOERRORLINECOLOR");

            HUMANBLOODCOLOR = GetModColor(70, 0, 0, "HUMANBLOODCOLOR");

            HUMANBLOODSPURTCOLOR = GetModColor(255, 30, 30, "HUMANBLOODSPURTCOLOR");

            ZOMBIEBLOODCOLOR = GetModColor(100, 150, 0, "ZOMBIEBLOODCOLOR");

            ZOMBIEBLOODSPURTCOLOR = GetModColor(130, 240, 0, "ZOMBIEBLOODSPURTCOLOR");

            TOOLTIPCOLOR = GetModColor(32, 96, 145, "TOOLTIPCOLOR");

            #endregion

            #region RESCUE_UPGRADES
            DYNAMITE_DMG = GetData(100, "DYNAMITE_DMG");

            DYNAMITE_GAPTIME = GetData(.3f, "DYNAMITE_GAPTIME");

            DYNAMITE_INITIALTIME = GetData(.3f, "DYNAMITE_INITIALTIME");

            GEO_MAXCITIES = GetData(40, "GEO_MAXCITIES");

            GEO_WIDTH = GetData(100, "GEO_WIDTH");

            GEO_HEIGHT = GetData(60, "GEO_HEIGHT");

            GEO_CITYBUFFER = GetData(3, "GEO_CITYBUFFER");

            GEO_BORDERBUFFER = GetData(6, "GEO_BORDERBUFFER");

            // Keys count from _0 here, unlike most arrays in this method, so INFANTRY_ACCURACY_n
            // sits at index n.
            INFANTRY_ACCURACY = new float[]{
                GetData(.4f, "INFANTRY_ACCURACY_0"),
                GetData(.6f, "INFANTRY_ACCURACY_1"),
                GetData(.8f, "INFANTRY_ACCURACY_2"),
                GetData(.9f, "INFANTRY_ACCURACY_3"),
                GetData(1f, "INFANTRY_ACCURACY_4")
            };

            // Eight entries, against five in INFANTRY_ACCURACY, so the two arrays do not share a
            // length.
            INFANTRY_SPEED = new float[]{
                GetData(1f, "INFANTRY_SPEED_0"),
                GetData(1.2f, "INFANTRY_SPEED_1"),
                GetData(1.4f, "INFANTRY_SPEED_2"),
                GetData(1.6f, "INFANTRY_SPEED_3"),
                GetData(1.8f, "INFANTRY_SPEED_4"),
                GetData(1.85f, "INFANTRY_SPEED_5"),
                GetData(1.9f, "INFANTRY_SPEED_6"),
                GetData(1.95f, "INFANTRY_SPEED_7")
            };

            RESCUEAMOUNT_1 = GetData(10, "RESCUEAMOUNT_1");

            RESCUEAMOUNT_2 = GetData(20, "RESCUEAMOUNT_2");

            RESCUEAMOUNT_3 = GetData(30, "RESCUEAMOUNT_3");

            RESCUEAMOUNT_4 = GetData(40, "RESCUEAMOUNT_4");

            RESCUEAMOUNT_5 = GetData(50, "RESCUEAMOUNT_5");

            RESCUEAMOUNT_DEFAULT = GetData(60, "RESCUEAMOUNT_DEFAULT");

            GAME_OUTBREAK_POINTMOD = GetData(1.25f, "GAME_OUTBREAK_POINTMOD");

            GAME_CITYPARKS_MIN = GetData(2, "GAME_CITYPARKS_MIN");

            GAME_CITYPARKS_MAX = GetData(7, "GAME_CITYPARKS_MAX");

            GAME_ZOMBIETERRITORY_MULTIPLIER = GetData(10, "GAME_ZOMBIETERRITORY_MULTIPLIER");

            HELI_LANDEDTIME = GetData(8.5f, "HELI_LANDEDTIME");

            HELI_LOWERTIME = GetData(3f, "HELI_LOWERTIME");

            HELI_RAISETIME = GetData(2f, "HELI_RAISETIME");

            MERCS_MAX = GetData(4, "MERCS_MAX");

            MERCS_MAX_PLUS = GetData(5, "MERCS_MAX_PLUS");

            GAME_EXPLOSIVEBUILDING_HEALTHMOD = GetData(.25f, "GAME_EXPLOSIVEBUILDING_HEALTHMOD");

            SPEEDBOOTAMOUNTS = new float[]{
                GetData(1f, "UPG_SPEEDBOOTS_1"),
                GetData(.5f, "UPG_SPEEDBOOTS_2"),
                GetData(.35f, "UPG_SPEEDBOOTS_3"),
                GetData(.2f, "UPG_SPEEDBOOTS_4")
            };

            // This pairs with SPEEDBOOTAMOUNTS above: same length, a fixed 0 first, and _COST_2 to
            // _COST_4 lined up with _2 to _4. The XP bonus, llama, barrage, elephantbird, catbird
            // and kraken pairs below follow the same layout.
            SPEEDBOOTCOSTS = new int[]{
                0,
                GetData(15, "UPG_SPEEDBOOTS_COST_2"),
                GetData(20, "UPG_SPEEDBOOTS_COST_3"),
                GetData(25, "UPG_SPEEDBOOTS_COST_4")
            };

            XPBONUSAMOUNTS = new float[]{
                GetData(1f, "UPG_XPBONUSAMOUNTS_1"),
                GetData(1.1f, "UPG_XPBONUSAMOUNTS_2"),
                GetData(1.15f, "UPG_XPBONUSAMOUNTS_3"),
                GetData(1.2f, "UPG_XPBONUSAMOUNTS_4"),
                GetData(1.25f, "UPG_XPBONUSAMOUNTS_5")};

            // Five entries, matching XPBONUSAMOUNTS, with a fixed 0 at index 0.
            XPBONUSCOSTS = new int[]{
                0,
                GetData(15, "UPG_XPBONUSCOSTS_2"),
                GetData(20, "UPG_XPBONUSCOSTS_3"),
                GetData(25, "UPG_XPBONUSCOSTS_4"),
                GetData(30, "UPG_XPBONUSCOSTS_5")
            };

            LLAMA_UPG_AMOUNTS = new int[]{
                GetData(2, "UPG_LLAMAAMOUNT_1"),
                GetData(3, "UPG_LLAMAAMOUNT_2"),
                GetData(4, "UPG_LLAMAAMOUNT_3")
            };

            // Three entries, matching LLAMA_UPG_AMOUNTS, with a fixed 0 at index 0. LLAMA_COST
            // below is a separate single value.
            LLAMA_UPG_COSTS = new int[]{
                0,
                GetData(10, "UPG_LLAMACOST_2"),
                GetData(25, "UPG_LLAMACOST_3")};

            LLAMA_COST = GetData(20, "LLAMA_COST");

            BARRAGEAMOUNTS = new int[]{
                GetData(1, "UPG_BARRAGEAMOUNTS_1"),
                GetData(2, "UPG_BARRAGEAMOUNTS_2"),
                GetData(4, "UPG_BARRAGEAMOUNTS_3"),
                GetData(6, "UPG_BARRAGEAMOUNTS_4"),
                GetData(8, "UPG_BARRAGEAMOUNTS_5")
            };

            // Five entries, matching BARRAGEAMOUNTS, with a fixed 0 at index 0.
            BARRAGECOSTS = new int[]{
                0,
                GetData(15, "UPG_BARRAGECOST_2"),
                GetData(25, "UPG_BARRAGECOST_3"),
                GetData(30, "UPG_BARRAGECOST_4"),
                GetData(35, "UPG_BARRAGECOST_5")
            };

            ELEPHANTBIRDAMOUNTS = new int[]{
                GetData(3, "UPG_ELEPHANTBIRDAMOUNTS_1"),
                GetData(6, "UPG_ELEPHANTBIRDAMOUNTS_2"),
                GetData(12, "UPG_ELEPHANTBIRDAMOUNTS_3"),
                GetData(24, "UPG_ELEPHANTBIRDAMOUNTS_4")
            };

            // Four entries, matching ELEPHANTBIRDAMOUNTS, with a fixed 0 at index 0.
            ELEPHANTBIRDCOSTS = new int[]{
                0,
                GetData(10, "UPG_ELEPHANTBIRDCOST_2"),
                GetData(15, "UPG_ELEPHANTBIRDCOST_3"),
                GetData(20, "UPG_ELEPHANTBIRDCOST_4")
            };

            CATBIRDAMOUNTS = new float[]{
                GetData(1f, "UPG_CATBIRDAMOUNTS_1"),
                GetData(1.2f, "UPG_CATBIRDAMOUNTS_2"),
                GetData(1.3f, "UPG_CATBIRDAMOUNTS_3"),
                GetData(1.4f, "UPG_CATBIRDAMOUNTS_4")
            };

            // Four entries, matching CATBIRDAMOUNTS, with a fixed 0 at index 0.
            CATBIRDCOSTS = new int[]{
                0,
                GetData(20, "UPG_CATBIRDCOST_2"),
                GetData(25, "UPG_CATBIRDCOST_3"),
                GetData(30, "UPG_CATBIRDCOST_4")
            };

            KRAKENAMOUNTS = new float[]{
                GetData(1f, "UPG_KRAKENAMOUNTS_1"),
                GetData(1.5f, "UPG_KRAKENAMOUNTS_2"),
                GetData(2f, "UPG_KRAKENAMOUNTS_3"),
                GetData(2.5f, "UPG_KRAKENAMOUNTS_4")
            };

            // Four entries, matching KRAKENAMOUNTS, with a fixed 0 at index 0.
            KRAKENCOSTS = new int[]{
                0,
                GetData(15, "UPG_KRAKENCOST_2"),
                GetData(20, "UPG_KRAKENCOST_3"),
                GetData(25, "UPG_KRAKENCOST_4")
            };

            #endregion

            #region OUTBREAKS

            //INT ARRAY OUTBREAKS PER MONTH
            NEWOUTBREAKLEVELS = new int[][]{
                new int[]{GetData(2, "OUTBREAKS_JAN_MIN"), GetData(2, "OUTBREAKS_JAN_MAX")},
                new int[]{GetData(2, "OUTBREAKS_FEB_MIN"), GetData(3, "OUTBREAKS_FEB_MAX")},
                new int[]{GetData(2, "OUTBREAKS_MAR_MIN"), GetData(3, "OUTBREAKS_MAR_MAX")},
                new int[]{GetData(2, "OUTBREAKS_APR_MIN"), GetData(3, "OUTBREAKS_APR_MAX")},
                new int[]{GetData(2, "OUTBREAKS_MAY_MIN"), GetData(3, "OUTBREAKS_MAY_MAX")},
                new int[]{GetData(2, "OUTBREAKS_JUN_MIN"), GetData(3, "OUTBREAKS_JUN_MAX")},
                new int[]{GetData(2, "OUTBREAKS_JUL_MIN"), GetData(3, "OUTBREAKS_JUL_MAX")},
                new int[]{GetData(2, "OUTBREAKS_AUG_MIN"), GetData(3, "OUTBREAKS_AUG_MAX")},
                new int[]{GetData(2, "OUTBREAKS_SEP_MIN"), GetData(3, "OUTBREAKS_SEP_MAX")},
                new int[]{GetData(2, "OUTBREAKS_OCT_MIN"), GetData(2, "OUTBREAKS_OCT_MAX")},
                new int[]{GetData(2, "OUTBREAKS_NOV_MIN"), GetData(2, "OUTBREAKS_NOV_MAX")},
                new int[]{GetData(2, "OUTBREAKS_DEC_MIN"), GetData(2, "OUTBREAKS_DEC_MAX")}};

            //BOOL ARRAY OF MONTHS ALLOWING OUTBREAKS
            OUTBREAKMONTHS = new bool[]{
                GetData(1, "OUTBREAKMONTHS_JAN") > 0 ? true : false, 
                GetData(1, "OUTBREAKMONTHS_FEB") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_MAR") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_APR") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_MAY") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_JUN") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_JUL") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_AUG") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_SEP") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_OCT") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_NOV") > 0 ? true : false,
                GetData(1, "OUTBREAKMONTHS_DEC") > 0 ? true : false
            };

            #endregion
            #region STATS_MODULE

            // Array lengths are fixed by this code. A mod can change STAT_HELI_ARRIVALTIME_1 to
            // _11, but a _12 line is never read and cannot add a level. The same holds for every
            // array in this method.
            STAT_HELI_ARRIVALTIME = new float[]{
                GetData(6f, "STAT_HELI_ARRIVALTIME_1"),
                GetData(5.6f, "STAT_HELI_ARRIVALTIME_2"),
                GetData(5.2f, "STAT_HELI_ARRIVALTIME_3"),
                GetData(4.8f, "STAT_HELI_ARRIVALTIME_4"),
                GetData(4.4f, "STAT_HELI_ARRIVALTIME_5"),
                GetData(4f, "STAT_HELI_ARRIVALTIME_6"),
                GetData(3.9f, "STAT_HELI_ARRIVALTIME_7"),
                GetData(3.8f, "STAT_HELI_ARRIVALTIME_8"),
                GetData(3.7f, "STAT_HELI_ARRIVALTIME_9"),
                GetData(3.6f, "STAT_HELI_ARRIVALTIME_10"),
                GetData(3.5f, "STAT_HELI_ARRIVALTIME_11")
            };

            STAT_HELI_LOADTIME = new float[]{
                GetData(0.25f, "STAT_HELI_LOADTIME_1"),
                GetData(0.23f, "STAT_HELI_LOADTIME_2"),
                GetData(0.21f, "STAT_HELI_LOADTIME_3"),
                GetData(0.19f, "STAT_HELI_LOADTIME_4"),
                GetData(0.17f, "STAT_HELI_LOADTIME_5"),
                GetData(0.15f, "STAT_HELI_LOADTIME_6")
            };

            // The array is declared float but filled through the int overload, because the
            // defaults are int literals. A value like "3.5" fails to parse and leaves 3; whole
            // numbers are widened to float.
            STAT_LANDMINE_AMOUNTS = new float[]{
                GetData(3, "STAT_LANDMINE_AMOUNTS_1"),
                GetData(4, "STAT_LANDMINE_AMOUNTS_2"),
                GetData(5, "STAT_LANDMINE_AMOUNTS_3"),
                GetData(6, "STAT_LANDMINE_AMOUNTS_4"),
                GetData(7, "STAT_LANDMINE_AMOUNTS_5"),
                GetData(8, "STAT_LANDMINE_AMOUNTS_6")
            };

            STAT_SNIPERS_REFIRETIME = new float[]{
                GetData(1.1f, "STAT_SNIPERS_REFIRETIME_1"),
                GetData(.9f, "STAT_SNIPERS_REFIRETIME_2"),
                GetData(.8f, "STAT_SNIPERS_REFIRETIME_3"),
                GetData(.7f, "STAT_SNIPERS_REFIRETIME_4"),
                GetData(.6f, "STAT_SNIPERS_REFIRETIME_5"),
                GetData(.5f, "STAT_SNIPERS_REFIRETIME_6")
            };

            STAT_SNIPERS_REPOSITIONTIME = new float[]{
                GetData(3f, "STAT_SNIPERS_REPOSITIONTIME_1"),
                GetData(2f, "STAT_SNIPERS_REPOSITIONTIME_2"),
                GetData(1f, "STAT_SNIPERS_REPOSITIONTIME_3"),
                GetData(.6f, "STAT_SNIPERS_REPOSITIONTIME_4"),
                GetData(.5f, "STAT_SNIPERS_REPOSITIONTIME_5"),
                GetData(.4f, "STAT_SNIPERS_REPOSITIONTIME_6"),
                GetData(.3f, "STAT_SNIPERS_REPOSITIONTIME_7"),
                GetData(.2f, "STAT_SNIPERS_REPOSITIONTIME_8")
            };

            STAT_NECTAR_RANGE = new float[]{
                GetData(7f, "STAT_NECTAR_RANGE_1"),
                GetData(8f, "STAT_NECTAR_RANGE_2"),
                GetData(9f, "STAT_NECTAR_RANGE_3"),
                GetData(10f, "STAT_NECTAR_RANGE_4"),
                GetData(11f, "STAT_NECTAR_RANGE_5"),
                GetData(12f, "STAT_NECTAR_RANGE_6"),
                GetData(13f, "STAT_NECTAR_RANGE_7"),
                GetData(14f, "STAT_NECTAR_RANGE_8")
            };

            STAT_NECTAR_LIFETIME = new float[]{
                GetData(8f, "STAT_NECTAR_LIFETIME_1"),
                GetData(10f, "STAT_NECTAR_LIFETIME_2"),
                GetData(12f, "STAT_NECTAR_LIFETIME_3"),
                GetData(14f, "STAT_NECTAR_LIFETIME_4"),
                GetData(16f, "STAT_NECTAR_LIFETIME_5"),
                GetData(18f, "STAT_NECTAR_LIFETIME_6"),
                GetData(20f, "STAT_NECTAR_LIFETIME_7")
            };

            STAT_NECTAR_RELOAD = new float[]{
                GetData(30f, "STAT_NECTAR_RELOAD_1"),
                GetData(27f, "STAT_NECTAR_RELOAD_2"),
                GetData(24f, "STAT_NECTAR_RELOAD_3"),
                GetData(21f, "STAT_NECTAR_RELOAD_4"),
                GetData(19f, "STAT_NECTAR_RELOAD_5"),
                GetData(17f, "STAT_NECTAR_RELOAD_6"),
                GetData(15f, "STAT_NECTAR_RELOAD_7"),
                GetData(13f, "STAT_NECTAR_RELOAD_8")
            };

            STAT_ARTY_IMPACTTIME = new float[]{
                GetData(7f, "STAT_ARTY_IMPACTTIME_1"),
                GetData(5f, "STAT_ARTY_IMPACTTIME_2"),
                GetData(4f, "STAT_ARTY_IMPACTTIME_3"),
                GetData(3f, "STAT_ARTY_IMPACTTIME_4"),
                GetData(2.9f, "STAT_ARTY_IMPACTTIME_5"),
                GetData(2.8f, "STAT_ARTY_IMPACTTIME_6"),
                GetData(2.7f, "STAT_ARTY_IMPACTTIME_7"),
                GetData(2.6f, "STAT_ARTY_IMPACTTIME_8"),
                GetData(2.5f, "STAT_ARTY_IMPACTTIME_9")
            };

            STAT_ARTY_RELOADTIME = new float[]{
                GetData(12f, "STAT_ARTY_RELOADTIME_1"),
                GetData(10f, "STAT_ARTY_RELOADTIME_2"),
                GetData(8f, "STAT_ARTY_RELOADTIME_3"),
                GetData(6f, "STAT_ARTY_RELOADTIME_4"),
                GetData(5.9f, "STAT_ARTY_RELOADTIME_5"),
                GetData(5.8f, "STAT_ARTY_RELOADTIME_6"),
                GetData(5.7f, "STAT_ARTY_RELOADTIME_7"),
                GetData(5.6f, "STAT_ARTY_RELOADTIME_8"),
                GetData(5.5f, "STAT_ARTY_RELOADTIME_9")
            };

            // The defaults are int literals, as in STAT_LANDMINE_AMOUNTS, so only whole numbers
            // are accepted for these keys.
            STAT_DYNAMITE_AMOUNTS = new float[]{
                GetData(4, "STAT_DYNAMITE_AMOUNTS_1"),
                GetData(5, "STAT_DYNAMITE_AMOUNTS_2"),
                GetData(6, "STAT_DYNAMITE_AMOUNTS_3"),
                GetData(7, "STAT_DYNAMITE_AMOUNTS_4"),
                GetData(8, "STAT_DYNAMITE_AMOUNTS_5"),
                GetData(9, "STAT_DYNAMITE_AMOUNTS_6"),
                GetData(10, "STAT_DYNAMITE_AMOUNTS_7"),
            };

            // This is also filled through the int overload: "2.5" falls back to the default of 2.
            STAT_BARRICADE_AMOUNTS = new float[]{
                GetData(2, "STAT_BARRICADE_AMOUNTS_1"),
                GetData(3, "STAT_BARRICADE_AMOUNTS_2"),
                GetData(4, "STAT_BARRICADE_AMOUNTS_3"),
                GetData(5, "STAT_BARRICADE_AMOUNTS_4")
            };
            #endregion

            TIMESCALE_DEFAULT = GetData(.7f, "TIMESCALE_DEFAULT");

            #region MERC_UPGRADES
            
            MERCS_AMT_ARTILLERY = GetData(1, "MERCS_AMT_ARTILLERY");

            MERCS_AMT_INFANTRY = GetData(1, "MERCS_AMT_INFANTRY");

            MERCS_AMT_LANDMINE = GetData(1, "MERCS_AMT_LANDMINE");

            MERCS_AMT_SNIPERS = GetData(1, "MERCS_AMT_SNIPERS");

            MERCS_AMT_DYNAMITE = GetData(1, "MERCS_AMT_DYNAMITE");

            MERCS_AMT_BARRICADE = GetData(1, "MERCS_AMT_BARRICADE");

            MERCS_AMT_NECTAR = GetData(1, "MERCS_AMT_NECTAR");
            #endregion
            #region ZED_UPGRADES
            
            ZED_SPAWNTIME = GetData(1.5f, "ZED_SPAWNTIME");

            ZED_SPAWNWAVES = GetData(8, "ZED_SPAWNWAVES");

            ZED_SPAWNAMOUNT = GetData(2, "ZED_SPAWNAMOUNT");

            ZED_INITIALDELAY = GetData(.1f, "ZED_INITIALDELAY");
            #endregion
            #region MODIFIABLE
            
            // Index 0 is a fixed 1 outside the manifest, and STAT_ARTY_SHELLS_n sits at index n,
            // giving eleven entries.
            STAT_ARTY_SHELLS = new int[]{
                1,
                GetData(1, "STAT_ARTY_SHELLS_1"),
                GetData(2, "STAT_ARTY_SHELLS_2"),
                GetData(3, "STAT_ARTY_SHELLS_3"),
                GetData(4, "STAT_ARTY_SHELLS_4"),
                GetData(5, "STAT_ARTY_SHELLS_5"),
                GetData(6, "STAT_ARTY_SHELLS_6"),
                GetData(7, "STAT_ARTY_SHELLS_7"),
                GetData(8, "STAT_ARTY_SHELLS_8"),
                GetData(9, "STAT_ARTY_SHELLS_9"),
                GetData(10, "STAT_ARTY_SHELLS_10")
            };

            SUPERZOMBIE_MAX = GetData(4, "SUPERZOMBIE_MAX");

            SUPERZOMBIE_TIMER = GetData(1.5f, "SUPERZOMBIE_TIMER");

            INFANTRY_REFIRE = GetData(.3f, "INFANTRY_REFIRE");

            FORCE_ALLMERCS = GetData(0, "FORCE_ALLMERCS");

            FORCE_PERMADEATH = GetData(0, "FORCE_PERMADEATH");

            FORCE_NOQUARTER = GetData(0, "FORCE_NOQUARTER");

            FORCE_COMBATANT = GetData(0, "FORCE_COMBATANT");

            FORCE_CHOOSER = GetData(0, "FORCE_CHOOSER");

            ALTERNATE_SPAWN_CHANCE = GetData(0f, "ALTERNATE_SPAWN_CHANCE");
            
            ALTERNATE_SPAWN_AMOUNT_MIN = GetData(3, "ALTERNATE_SPAWN_AMOUNT_MIN");

            ALTERNATE_SPAWN_AMOUNT_MAX = GetData(4, "ALTERNATE_SPAWN_AMOUNT_MAX");

            ALTERNATE_SPAWN_EPIDEMIC = GetData(32, "ALTERNATE_SPAWN_EPIDEMIC");

            // The name may contain spaces, because the manifest rejoins everything after the key:
            // "HELI_NAME Red Kite" gives "Red Kite".
            HELI_NAME = GetData("Pleasant Pheasant", "HELI_NAME");

            SCI_STARTINGAMOUNT = GetData(10, "SCI_STARTINGAMOUNT");

            BARRICADE_LIFETIME = GetData(240f, "BARRICADE_LIFETIME");

            SNIPER_MINBUILDINGSIZE = GetData(2, "SNIPER_MINBUILDINGSIZE");

            MERCS_OFFENSIVE_ARTILLERY = GetData(1, "MERCS_OFFENSIVE_ARTILLERY");

            MERCS_OFFENSIVE_INFANTRY = GetData(1, "MERCS_OFFENSIVE_INFANTRY");

            MERCS_OFFENSIVE_LANDMINE = GetData(0, "MERCS_OFFENSIVE_LANDMINE");

            MERCS_OFFENSIVE_SNIPERS = GetData(1, "MERCS_OFFENSIVE_SNIPERS");

            MERCS_OFFENSIVE_DYNAMITE = GetData(0, "MERCS_OFFENSIVE_DYNAMITE");

            MERCS_OFFENSIVE_BARRICADE = GetData(0, "MERCS_OFFENSIVE_BARRICADE");

            MERCS_OFFENSIVE_NECTAR = GetData(0, "MERCS_OFFENSIVE_NECTAR");

            PARK_MINSIZE = GetData(2, "PARK_MINSIZE");

            GAME_ASSAULTTHRESHOLD = GetData(1, "GAME_ASSAULTTHRESHOLD");

            UI_CONTROLBOX_BUTTONS = GetData(8, "UI_CONTROLBOX_BUTTONS");

            GAME_ASSAULTSPREAD = GetData(1, "GAME_ASSAULTSPREAD");
            
            MINE_MAXDAMAGE = GetData(50, "MINE_MAXDAMAGE");

            MINE_MINDAMAGE = GetData(20, "MINE_MINDAMAGE");

            MINE_TRIGGERTIME = GetData(1.3f, "MINE_TRIGGERTIME");

            ZOMBIE_CHASECHANCE = GetData(25, "ZOMBIE_CHASECHANCE");

            // The color and its alpha come from separate keys: HELI_GATHERCOLOR_R, _G and _B here,
            // and HELI_GATHERCOLOR_A below.
            HELI_GATHERCOLOR = GetModColor(255, 255, 255, "HELI_GATHERCOLOR");

            HELI_GATHERCOLOR_A = GetData(255, "HELI_GATHERCOLOR_A");

            NECTAR_GATHERCOLOR = GetModColor(128,255,255, "NECTAR_GATHERCOLOR");

            NECTAR_GATHERCOLOR_A = GetData(255, "NECTAR_GATHERCOLOR_A");

            #endregion
        }
        #region MOD_COLORS

        /// <summary>
        /// Reads three keys built from keyName, such as PAPERCOLOR_R, PAPERCOLOR_G and
        /// PAPERCOLOR_B. Each channel falls back to its own default, so a mod can change a single
        /// channel. A value that is not a whole number, such as "127.5", also falls back.
        /// </summary>
        private static SFML.Graphics.Color GetModColor(int R, int G, int B, string keyName)
        {
            int Ri = GetData(R, keyName + "_R");
            // The clamp comes before the byte cast. Without it, (byte)300 would wrap to 44 and
            // (byte)-1 to 255; with it they become 255 and 0. The same applies to G and B.
            Ri = Helpers.Clamp(Ri, 0, 255);

            int Gi = GetData(G, keyName + "_G");
            Gi = Helpers.Clamp(Gi, 0, 255);

            int Bi = GetData(B, keyName + "_B");
            Bi = Helpers.Clamp(Bi, 0, 255);

            // This is the three-argument SFML Color, so alpha is always 255. Colors that need an
            // alpha read it from a separate key, as HELI_GATHERCOLOR_A does.
            return new Color((byte)Ri, (byte)Gi, (byte)Bi);
        }
        #endregion

        #endregion
    }
}
