/*
 * Names every drawable region as a SpriteData: a sheet from Assets.Images plus a pixel
 * Rectangle(x, y, width, height). Screens pass these fields to the draw manager, as ResolutionMenu
 * does with menu.checkmark. Each field is built once, when its class is initialized, and each
 * nested class is initialized apart from Sprites, so Assets.Images must hold the sheets by then.
 * On buildings the regions are packed left to right, each x being the previous x plus its width. A
 * new row starts at x = 0 when the next region would pass 2048, at the previous row's y plus that
 * row's tallest region.
 */
namespace TalnoNo
{
    /// <summary>
    /// Every sprite the game draws: a rectangle on one of the texture sheets of Assets.Images.
    /// The sheets (content/textures) are laid out in rows: buildings 2048x2048 (the 3D textures, bound for the
    /// city and the map, and most of the interface), buildings2 1024x1024, portraits01 1024x2048 (photos),
    /// portraits02 1024x512, portraits03 1024x512, loading 400x300 and thumb 1024x512 (game covers).
    /// </summary>
    public static class Sprites
    {
        /// <summary>
        /// This is the top row of buildings, at y = 0. blank is the 16x16 corner at the origin, and
        /// everything after it in this row is placed to its right.
        /// </summary>
        public static readonly SpriteData blank = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 0, 16, 16));
        /// <summary>
        /// The four damage overlays share one 64x64 size and sit side by side at 16, 80, 144 and
        /// 208, each x being the previous one plus 64.
        /// </summary>
        public static readonly SpriteData bldDamageNE = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(16, 0, 64, 64));
        public static readonly SpriteData bldDamageNW = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(80, 0, 64, 64));
        public static readonly SpriteData bldDamageSE = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(144, 0, 64, 64));
        public static readonly SpriteData bldDamageSW = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(208, 0, 64, 64));
        public static readonly SpriteData blood1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(272, 0, 64, 64));
        /// <summary>
        /// building1 and building2 are 128 pixels tall, the tallest regions in the top row, which
        /// is why the second row begins at y = 128.
        /// </summary>
        public static readonly SpriteData building1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(336, 0, 128, 128));
        public static readonly SpriteData building2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(464, 0, 128, 128));
        /// <summary>
        /// 592 = 464 + 128, the right edge of building2. From here the row drops to icon sizes.
        /// </summary>
        public static readonly SpriteData camera = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(592, 0, 32, 32));
        /// <summary>
        /// The two civilian icons are 24 wide, so crater1 starts at 648 + 24 = 672.
        /// </summary>
        public static readonly SpriteData civilianIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(624, 0, 24, 24));
        public static readonly SpriteData civilianIconFull = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(648, 0, 24, 24));
        public static readonly SpriteData crater1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(672, 0, 64, 64));
        /// <summary>
        /// Dividers are 128x16 strips. The next row still starts at y = 128, so the table places
        /// nothing in the band under them.
        /// </summary>
        public static readonly SpriteData divider1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(736, 0, 128, 16));
        public static readonly SpriteData divider2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(864, 0, 128, 16));
        /// <summary>
        /// doneLabel is 64x24 at 992, ending at 1056 where exclamation begins.
        /// </summary>
        public static readonly SpriteData doneLabel = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(992, 0, 64, 24));
        public static readonly SpriteData exclamation = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1056, 0, 32, 32));
        /// <summary>
        /// geoWood is a 256x64 plank, and geoWoodCorner sits right after it at 1088 + 256 = 1344.
        /// </summary>
        public static readonly SpriteData geoWood = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1088, 0, 256, 64));
        public static readonly SpriteData geoWoodCorner = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1344, 0, 64, 64));
        /// <summary>
        /// gradient is a 64x16 strip at 1408 = 1344 + 64, after geoWoodCorner.
        /// </summary>
        public static readonly SpriteData gradient = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1408, 0, 64, 16));
        public static readonly SpriteData grass1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1472, 0, 64, 64));
        public static readonly SpriteData grass2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1536, 0, 64, 64));
        /// <summary>
        /// line is only 4 pixels tall and 32 wide, so medal follows at 1600 + 32 = 1632.
        /// </summary>
        public static readonly SpriteData line = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1600, 0, 32, 4));
        public static readonly SpriteData medal = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1632, 0, 32, 32));
        /// <summary>
        /// question follows medal at 1632 + 32 = 1664. radiusPoint after it at 1696 is only 16
        /// wide.
        /// </summary>
        public static readonly SpriteData question = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1664, 0, 32, 32));
        public static readonly SpriteData radiusPoint = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1696, 0, 16, 16));
        /// <summary>
        /// ringBar is 8x8, the smallest region in the row, so rooftop1 begins at 1712 + 8 = 1720.
        /// </summary>
        public static readonly SpriteData ringBar = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1712, 0, 8, 8));
        public static readonly SpriteData rooftop1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1720, 0, 64, 64));
        public static readonly SpriteData rooftop2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1784, 0, 64, 64));
        public static readonly SpriteData rooftop3 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1848, 0, 64, 64));
        public static readonly SpriteData rooftop4 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1912, 0, 64, 64));
        /// <summary>
        /// rooftop5 at 1976 ends at 2040. A sixth 64-wide rooftop would end at 2104, past the 2048
        /// sheet width, so rooftop6 opens the second row at (0, 128).
        /// </summary>
        public static readonly SpriteData rooftop5 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1976, 0, 64, 64));
        public static readonly SpriteData rooftop6 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 128, 64, 64));
        /// <summary>
        /// scientistIcon at 64 follows rooftop6's 64 pixels. The second row then runs on through
        /// the nested Barricade, Bird, Dynamite, GrainFleck, Nectar, Weather and blood classes.
        /// </summary>
        public static readonly SpriteData scientistIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(64, 128, 32, 32));
        public static readonly SpriteData streetIntersection = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(96, 128, 64, 64));
        /// <summary>
        /// The three street pieces are 64x64 at 96, 160 and 224, each 64 past the last.
        /// </summary>
        public static readonly SpriteData streetStraight = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(160, 128, 64, 64));
        public static readonly SpriteData streetTIntersection = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(224, 128, 64, 64));
        /// <summary>
        /// stripes16 is 16x16, so trash starts at 288 + 16 = 304.
        /// </summary>
        public static readonly SpriteData stripes16 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(288, 128, 16, 16));
        public static readonly SpriteData trash = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(304, 128, 32, 32));
        /// <summary>
        /// The two tutorial arrows are 64x64 at 336 and 400, and tutorialBG follows at 464.
        /// </summary>
        public static readonly SpriteData tut_arrow1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(336, 128, 64, 64));
        public static readonly SpriteData tut_arrow2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(400, 128, 64, 64));
        public static readonly SpriteData tutorialBG = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(464, 128, 64, 64));
        /// <summary>
        /// woodFloor is 256x256 and reaches y = 384. woodFloorHalf beside it at 784 has the same
        /// width and half the height.
        /// </summary>
        public static readonly SpriteData woodFloor = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(528, 128, 256, 256));
        /// <summary>
        /// woodFloorHalf ends at 784 + 256 = 1040, where Barricade.icon picks the row up.
        /// </summary>
        public static readonly SpriteData woodFloorHalf = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(784, 128, 256, 128));
        /// <summary>
        /// From here the rectangles lie on other sheets, whose coordinates start again at (0, 0).
        /// flagvictory is 256x192 in the top-left of buildings2, with teltavelLogo beside it at x =
        /// 256.
        /// </summary>
        public static readonly SpriteData flagvictory = new SpriteData(Assets.Images.buildings2, new System.Drawing.Rectangle(0, 0, 256, 192));
        public static readonly SpriteData teltavelLogo = new SpriteData(Assets.Images.buildings2, new System.Drawing.Rectangle(256, 0, 256, 128));
        /// <summary>
        /// tickerMachine is 512x512 at x = 512, so it runs to 1024 across and 512 down. That leaves
        /// vignette and the Catbird and Controllers regions the band from y = 512.
        /// </summary>
        public static readonly SpriteData tickerMachine = new SpriteData(Assets.Images.buildings2, new System.Drawing.Rectangle(512, 0, 512, 512));
        public static readonly SpriteData vignette = new SpriteData(Assets.Images.buildings2, new System.Drawing.Rectangle(0, 512, 256, 256));
        /// <summary>
        /// certificate is 768x512, the full height of portraits03 and 768 of its 1024 width.
        /// </summary>
        public static readonly SpriteData certificate = new SpriteData(Assets.Images.portraits03, new System.Drawing.Rectangle(0, 0, 768, 512));
        /// <summary>
        /// The two pilots are 384-pixel squares side by side at x = 0 and 384 on portraits02,
        /// ending at 768.
        /// </summary>
        public static readonly SpriteData pilot01 = new SpriteData(Assets.Images.portraits02, new System.Drawing.Rectangle(0, 0, 384, 384));
        public static readonly SpriteData pilot02 = new SpriteData(Assets.Images.portraits02, new System.Drawing.Rectangle(384, 0, 384, 384));
        /// <summary>
        /// loading covers the whole 400x300 loading sheet.
        /// </summary>
        public static readonly SpriteData loading = new SpriteData(Assets.Images.loading, new System.Drawing.Rectangle(0, 0, 400, 300));
        /// <summary>
        /// Covers are 256x307 each, three across at x = 0, 256 and 512 on thumb.
        /// </summary>
        public static readonly SpriteData cover_airforte = new SpriteData(Assets.Images.thumb, new System.Drawing.Rectangle(0, 0, 256, 307));
        public static readonly SpriteData cover_flotilla = new SpriteData(Assets.Images.thumb, new System.Drawing.Rectangle(256, 0, 256, 307));
        public static readonly SpriteData cover_gravitybone = new SpriteData(Assets.Images.thumb, new System.Drawing.Rectangle(512, 0, 256, 307));

        /// <summary>
        /// Nested classes group regions by feature but keep filling the same rows of buildings.
        /// Barricade's icon, item and selector continue the y = 128 row at 1040, then 1040 + 32 =
        /// 1072, then 1072 + 64 = 1136.
        /// </summary>
        public static class Barricade
        {
            public static readonly SpriteData icon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1040, 128, 32, 32));
            public static readonly SpriteData item = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1072, 128, 64, 64));
            public static readonly SpriteData selector = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1136, 128, 64, 64));
        }

        /// <summary>
        /// Five 32x32 frames at a 32-pixel step, from 1200 to 1328.
        /// </summary>
        public static class Bird
        {
            public static readonly SpriteData bird1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1200, 128, 32, 32));
            public static readonly SpriteData bird2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1232, 128, 32, 32));
            public static readonly SpriteData bird3 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1264, 128, 32, 32));
            public static readonly SpriteData bird4 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1296, 128, 32, 32));
            public static readonly SpriteData bird5 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1328, 128, 32, 32));
        }

        /// <summary>
        /// On buildings2, outerFrame at (256, 512) sits right of vignette, which spans x 0 to 256
        /// at that y.
        /// </summary>
        public static class Catbird
        {
            public static readonly SpriteData outerFrame = new SpriteData(Assets.Images.buildings2, new System.Drawing.Rectangle(256, 512, 128, 128));
        }

        /// <summary>
        /// mouse is 64x96, placed next to outerFrame at 256 + 128 = 384.
        /// </summary>
        public static class Controllers
        {
            public static readonly SpriteData mouse = new SpriteData(Assets.Images.buildings2, new System.Drawing.Rectangle(384, 512, 64, 96));
        }

        /// <summary>
        /// Back on the buildings row at y = 128, bomb at 1360 = 1328 + 32 follows Bird.bird5. At
        /// 48x48 it pushes icon to 1408.
        /// </summary>
        public static class Dynamite
        {
            public static readonly SpriteData bomb = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1360, 128, 48, 48));
            public static readonly SpriteData icon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1408, 128, 32, 32));
            public static readonly SpriteData selector = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1440, 128, 64, 64));
        }

        /// <summary>
        /// Eight 32x32 flecks from 1504 to 1728, each 32 right of the last.
        /// </summary>
        public static class GrainFleck
        {
            public static readonly SpriteData fleck1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1504, 128, 32, 32));
            public static readonly SpriteData fleck2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1536, 128, 32, 32));
            public static readonly SpriteData fleck3 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1568, 128, 32, 32));
            public static readonly SpriteData fleck4 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1600, 128, 32, 32));
            public static readonly SpriteData fleck5 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1632, 128, 32, 32));
            public static readonly SpriteData fleck6 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1664, 128, 32, 32));
            public static readonly SpriteData fleck7 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1696, 128, 32, 32));
            public static readonly SpriteData fleck8 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1728, 128, 32, 32));
        }

        /// <summary>
        /// Nectar continues the row at 1760 = 1728 + 32.
        /// </summary>
        public static class Nectar
        {
            public static readonly SpriteData displayBomb = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1760, 128, 32, 32));
            public static readonly SpriteData icon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1792, 128, 32, 32));
        }

        /// <summary>
        /// Photos tile portraits01 as a two-column grid of 512x256 cells: x is 0 or 512 and y steps
        /// by 256. zed alone opens the fifth row at (0, 1024) and ends at y = 1280.
        /// </summary>
        public static class Photos
        {
            public static readonly SpriteData artillery = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(0, 0, 512, 256));
            public static readonly SpriteData barrier = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(512, 0, 512, 256));
            public static readonly SpriteData dynamite = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(0, 256, 512, 256));
            public static readonly SpriteData helicopter = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(512, 256, 512, 256));
            public static readonly SpriteData infantry = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(0, 512, 512, 256));
            public static readonly SpriteData landmines = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(512, 512, 512, 256));
            public static readonly SpriteData nectar = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(0, 768, 512, 256));
            public static readonly SpriteData snipers = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(512, 768, 512, 256));
            public static readonly SpriteData zed = new SpriteData(Assets.Images.portraits01, new System.Drawing.Rectangle(0, 1024, 512, 256));
        }

        /// <summary>
        /// lightning is 128x512 at (1824, 128), so it reaches y = 640. As the tallest region of the
        /// second row, it sets where the third row starts.
        /// </summary>
        public static class Weather
        {
            public static readonly SpriteData lightning = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1824, 128, 128, 512));
            /// <summary>
            /// rain is 8x32 at 1952 = 1824 + 128, so blood.frame00 starts at 1960.
            /// </summary>
            public static readonly SpriteData rain = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1952, 128, 8, 32));
        }

        /// <summary>
        /// Sprites.blood is a class of eight 64x64 frames, separate from the single blood1 field
        /// above. frame00 at 1960 ends at 2024. frame01 would end at 2088, so it wraps to (0, 640),
        /// the third row.
        /// </summary>
        public static class blood
        {
            public static readonly SpriteData frame00 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1960, 128, 64, 64));
            /// <summary>
            /// frame01 to frame07 step by 64 along y = 640, so frame07 ends at 448, where
            /// bomb.beacon starts.
            /// </summary>
            public static readonly SpriteData frame01 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 640, 64, 64));
            public static readonly SpriteData frame02 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(64, 640, 64, 64));
            public static readonly SpriteData frame03 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(128, 640, 64, 64));
            public static readonly SpriteData frame04 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(192, 640, 64, 64));
            public static readonly SpriteData frame05 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(256, 640, 64, 64));
            public static readonly SpriteData frame06 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(320, 640, 64, 64));
            public static readonly SpriteData frame07 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(384, 640, 64, 64));
        }

        public static class bomb
        {
            /// <summary>
            /// beacon and beaconlight are 32x32 at 448 and 480, and cannon follows at 512.
            /// </summary>
            public static readonly SpriteData beacon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(448, 640, 32, 32));
            public static readonly SpriteData beaconlight = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(480, 640, 32, 32));
            /// <summary>
            /// cannon is 64x64 at 512, then cursorCircle is 128x128 at 576.
            /// </summary>
            public static readonly SpriteData cannon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(512, 640, 64, 64));
            /// <summary>
            /// cursorDots at 704 is 256x256 and reaches y = 896, as does safeZone at 1024. These
            /// two set the fourth row at y = 896.
            /// </summary>
            public static readonly SpriteData cursorCircle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(576, 640, 128, 128));
            public static readonly SpriteData cursorDots = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(704, 640, 256, 256));
            public static readonly SpriteData feet = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(960, 640, 32, 32));
            public static readonly SpriteData missile = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(992, 640, 32, 64));
            /// <summary>
            /// safeZone ends at 1280, where geoscape.artillery continues the third row.
            /// </summary>
            public static readonly SpriteData safeZone = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1024, 640, 256, 256));
        }

        /// <summary>
        /// geoscape reuses the names artillery, star and line1 from other classes. Each is still a
        /// separate region, because the enclosing classes differ.
        /// </summary>
        public static class geoscape
        {
            public static readonly SpriteData artillery = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1280, 640, 32, 32));
            public static readonly SpriteData bend1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1312, 640, 64, 64));
            public static readonly SpriteData bend2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1376, 640, 64, 64));
            public static readonly SpriteData bend3 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1440, 640, 64, 64));
            public static readonly SpriteData bend4 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1504, 640, 64, 64));
            /// <summary>
            /// blimpBig is 128x64, and blimpSmall is half that, 64x32, at 1568 + 128 = 1696.
            /// </summary>
            public static readonly SpriteData blimpBig = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1568, 640, 128, 64));
            public static readonly SpriteData blimpSmall = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1696, 640, 64, 32));
            /// <summary>
            /// city is 32x32 at 1760, after the 64-wide blimpSmall at 1696.
            /// </summary>
            public static readonly SpriteData city = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1760, 640, 32, 32));
            public static readonly SpriteData cross = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1792, 640, 64, 64));
            public static readonly SpriteData intersection1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1856, 640, 64, 64));
            public static readonly SpriteData intersection2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1920, 640, 64, 64));
            /// <summary>
            /// intersection3 at 1984 ends exactly at 2048, so line1 opens the fourth row at (0,
            /// 896).
            /// </summary>
            public static readonly SpriteData intersection3 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1984, 640, 64, 64));
            public static readonly SpriteData line1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 896, 64, 64));
            public static readonly SpriteData line2 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(64, 896, 64, 64));
            public static readonly SpriteData line3 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(128, 896, 64, 64));
            public static readonly SpriteData line4 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(192, 896, 64, 64));
            /// <summary>
            /// outbreakIcon and outbreakIconEmpty are 32x32 at 256 and 288 on the fourth row.
            /// </summary>
            public static readonly SpriteData outbreakIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(256, 896, 32, 32));
            public static readonly SpriteData outbreakIconEmpty = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(288, 896, 32, 32));
            public static readonly SpriteData star = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(320, 896, 32, 32));
            /// <summary>
            /// supplyIcon is 24x24, so tileCorner starts at 352 + 24 = 376. The tiles after it step
            /// by 64 from there and never land on a multiple of 64.
            /// </summary>
            public static readonly SpriteData supplyIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(352, 896, 24, 24));
            public static readonly SpriteData tileCorner = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(376, 896, 64, 64));
            public static readonly SpriteData tileDeadend = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(440, 896, 64, 64));
            public static readonly SpriteData tileElbow = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(504, 896, 64, 64));
            public static readonly SpriteData tileStraight = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(568, 896, 64, 64));
            /// <summary>
            /// Each zedArrow comes in widths 128, 256 and 384, all 64 tall. zedArrow1_128 starts at
            /// 568 + 64 = 632, zedArrow1_256 at 760, and zedArrow1_384 at 1016, ending at 1400.
            /// </summary>
            public static readonly SpriteData zedArrow1_128 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(632, 896, 128, 64));
            public static readonly SpriteData zedArrow1_256 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(760, 896, 256, 64));
            public static readonly SpriteData zedArrow1_384 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1016, 896, 384, 64));
            public static readonly SpriteData zedArrow2_128 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1400, 896, 128, 64));
            public static readonly SpriteData zedArrow2_256 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1528, 896, 256, 64));
            /// <summary>
            /// zedArrow2_256 ends at 1784, and 384 more would reach 2168. So zedArrow2_384 opens
            /// the fifth row at (0, 960), which is 896 plus this row's 64-pixel height.
            /// </summary>
            public static readonly SpriteData zedArrow2_384 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 960, 384, 64));
            public static readonly SpriteData zedArrow3_128 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(384, 960, 128, 64));
            public static readonly SpriteData zedArrow3_256 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(512, 960, 256, 64));
            /// <summary>
            /// zedArrow3_384 ends at 768 + 384 = 1152, where helicopter.hull begins.
            /// </summary>
            public static readonly SpriteData zedArrow3_384 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(768, 960, 384, 64));
        }

        public static class helicopter
        {
            /// <summary>
            /// hull is 96x48, so icon starts at 1152 + 96 = 1248.
            /// </summary>
            public static readonly SpriteData hull = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1152, 960, 96, 48));
            /// <summary>
            /// icon and icon32 are both 32x32, at 1248 and 1280, but they are separate regions.
            /// </summary>
            public static readonly SpriteData icon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1248, 960, 32, 32));
            public static readonly SpriteData icon32 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1280, 960, 32, 32));
            public static readonly SpriteData landingPad = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1312, 960, 64, 64));
            public static readonly SpriteData play = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1376, 960, 32, 32));
            /// <summary>
            /// rotor at 1408 is 128x128 and reaches y = 1088. As the tallest region of the fifth
            /// row, it puts the sixth row at y = 1088.
            /// </summary>
            public static readonly SpriteData rotor = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1408, 960, 128, 128));
            public static readonly SpriteData selector = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1536, 960, 64, 64));
            public static readonly SpriteData takeoff = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1600, 960, 32, 32));
        }

        public static class infantry
        {
            /// <summary>
            /// tracer is a 64x8 strip at 1632 = 1600 + 32, after helicopter.takeoff.
            /// </summary>
            public static readonly SpriteData tracer = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1632, 960, 64, 8));
            /// <summary>
            /// visCap, visCorner, visSide and visStraight are 64x64 at 1696, 1760, 1824 and 1888.
            /// visStraight ends at 1952, where menu.actionButton starts.
            /// </summary>
            public static readonly SpriteData visCap = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1696, 960, 64, 64));
            public static readonly SpriteData visCorner = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1760, 960, 64, 64));
            public static readonly SpriteData visSide = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1824, 960, 64, 64));
            public static readonly SpriteData visStraight = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1888, 960, 64, 64));
        }

        public static class menu
        {
            /// <summary>
            /// actionButton ends at 1952 + 48 = 2000. actionButtonFrame is 52 wide and would end at
            /// 2052, past 2048, so it opens the sixth row at (0, 1088).
            /// </summary>
            public static readonly SpriteData actionButton = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1952, 960, 48, 48));
            public static readonly SpriteData actionButtonFrame = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 1088, 52, 52));
            public static readonly SpriteData arrow = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(52, 1088, 24, 24));
            /// <summary>
            /// Odd widths take the row off round numbers. badgeCap30 is 15 wide at 76, so
            /// badgeCap40 starts at 91, and being 20 wide it pushes bombIcon to 111.
            /// </summary>
            public static readonly SpriteData badgeCap30 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(76, 1088, 15, 30));
            public static readonly SpriteData badgeCap40 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(91, 1088, 20, 40));
            public static readonly SpriteData bombIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(111, 1088, 32, 32));
            public static readonly SpriteData buttonHighlight = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(143, 1088, 32, 32));
            public static readonly SpriteData buttonShadow = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(175, 1088, 32, 32));
            /// <summary>
            /// Checkbox parts come in 28, 32 and 48 pixel sizes: the 28s at 207 and 235, checkbox32
            /// at 263, and the 48s at 295 and 343.
            /// </summary>
            public static readonly SpriteData checkbox28Button = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(207, 1088, 28, 28));
            public static readonly SpriteData checkbox28Frame = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(235, 1088, 28, 28));
            public static readonly SpriteData checkbox32 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(263, 1088, 32, 32));
            public static readonly SpriteData checkboxButton = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(295, 1088, 48, 48));
            public static readonly SpriteData checkboxFrame = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(343, 1088, 48, 48));
            public static readonly SpriteData checkboxMark = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(391, 1088, 32, 32));
            /// <summary>
            /// checkmark is the 24x24 mark that ResolutionMenu draws beside the current video mode.
            /// </summary>
            public static readonly SpriteData checkmark = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(423, 1088, 24, 24));
            public static readonly SpriteData circle24 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(447, 1088, 24, 24));
            public static readonly SpriteData circle40 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(471, 1088, 40, 40));
            public static readonly SpriteData cursor = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(511, 1088, 32, 32));
            /// <summary>
            /// damageCircle is 128x128, one of the two regions that make the sixth row 128 tall, so
            /// the seventh row begins at 1216.
            /// </summary>
            public static readonly SpriteData damageCircle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(543, 1088, 128, 128));
            public static readonly SpriteData dottedCircle32 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(671, 1088, 32, 32));
            public static readonly SpriteData dottedCircle64 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(703, 1088, 64, 64));
            public static readonly SpriteData fastForward = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(767, 1088, 32, 32));
            public static readonly SpriteData fatCircle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(799, 1088, 64, 64));
            public static readonly SpriteData fingerCursor = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(863, 1088, 32, 32));
            /// <summary>
            /// glowBox and glowRectangle are both 64x64, at 895 and 959.
            /// </summary>
            public static readonly SpriteData glowBox = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(895, 1088, 64, 64));
            public static readonly SpriteData glowRectangle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(959, 1088, 64, 64));
            public static readonly SpriteData hollowCircle32 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1023, 1088, 32, 32));
            public static readonly SpriteData hollowCircle40 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1055, 1088, 40, 40));
            /// <summary>
            /// hoverCircle is 64x64 and hoverCircle32 is 32x32, at 1095 and 1159.
            /// </summary>
            public static readonly SpriteData hoverCircle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1095, 1088, 64, 64));
            public static readonly SpriteData hoverCircle32 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1159, 1088, 32, 32));
            public static readonly SpriteData iconcircle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1191, 1088, 48, 48));
            public static readonly SpriteData infantryIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1239, 1088, 32, 32));
            public static readonly SpriteData infantrySelector = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1271, 1088, 64, 64));
            public static readonly SpriteData magnifyingGlass = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1335, 1088, 32, 32));
            /// <summary>
            /// modeEmptyFrame is 96x48 at 1367, ending at 1463, where the 24x12 modearrow sits.
            /// </summary>
            public static readonly SpriteData modeEmptyFrame = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1367, 1088, 96, 48));
            /// <summary>
            /// modearrow is 24 wide, so modebutton follows at 1487 = 1463 + 24.
            /// </summary>
            public static readonly SpriteData modearrow = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1463, 1088, 24, 12));
            public static readonly SpriteData modebutton = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1487, 1088, 96, 48));
            public static readonly SpriteData modebuttonMiddle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1583, 1088, 16, 48));
            /// <summary>
            /// modeframe is not placed along the row. It reuses modebutton's x = 1487 at y = 1088 +
            /// 48 = 1136, right under it. The row itself goes on from modebuttonMiddle's end, 1583
            /// + 16 = 1599, with modeframeMiddle.
            /// </summary>
            public static readonly SpriteData modeframe = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1487, 1136, 96, 48));
            public static readonly SpriteData modeframeMiddle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1599, 1088, 16, 48));
            public static readonly SpriteData moon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1615, 1088, 32, 32));
            public static readonly SpriteData moveCursor = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1647, 1088, 32, 32));
            /// <summary>
            /// nosign16 at 1679 is 16 wide, so nosign32 starts at 1695.
            /// </summary>
            public static readonly SpriteData nosign16 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1679, 1088, 16, 16));
            public static readonly SpriteData nosign32 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1695, 1088, 32, 32));
            /// <summary>
            /// nuevosCrest is the row's other 128x128 region, and its 56x56 version follows at 1727
            /// + 128 = 1855.
            /// </summary>
            public static readonly SpriteData nuevosCrest = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1727, 1088, 128, 128));
            public static readonly SpriteData nuevosCrest56x56 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1855, 1088, 56, 56));
            public static readonly SpriteData pause = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1911, 1088, 32, 32));
            public static readonly SpriteData photoCorner = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1943, 1088, 32, 32));
            /// <summary>
            /// plusButton at 1975 ends at 1995. The 64-wide rectangle would end at 2059, so it
            /// opens the seventh row at (0, 1216).
            /// </summary>
            public static readonly SpriteData plusButton = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1975, 1088, 20, 20));
            /// <summary>
            /// rectangle is 64x32 at the start of the seventh row, and reloadIcon follows at 64.
            /// </summary>
            public static readonly SpriteData rectangle = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 1216, 64, 32));
            public static readonly SpriteData reloadIcon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(64, 1216, 32, 32));
            public static readonly SpriteData roundArrow = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(96, 1216, 32, 32));
            /// <summary>
            /// signature is 224x48, the widest region in this row after paper.line1 and
            /// paper448x96.
            /// </summary>
            public static readonly SpriteData signature = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(128, 1216, 224, 48));
            public static readonly SpriteData skull = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(352, 1216, 24, 24));
            /// <summary>
            /// sliderBar is 16 wide and 40 tall, so star starts at 376 + 16 = 392.
            /// </summary>
            public static readonly SpriteData sliderBar = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(376, 1216, 16, 40));
            /// <summary>
            /// menu.star is 24x24 and is a separate region from the 32x32 geoscape.star.
            /// </summary>
            public static readonly SpriteData star = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(392, 1216, 24, 24));
            public static readonly SpriteData star_five = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(416, 1216, 24, 24));
            public static readonly SpriteData sun = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(440, 1216, 32, 32));
            public static readonly SpriteData xmark24 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(472, 1216, 24, 24));
        }

        public static class mine
        {
            /// <summary>
            /// mine continues the row at 496 = 472 + 24, after menu.xmark24.
            /// </summary>
            public static readonly SpriteData bomb = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(496, 1216, 32, 32));
            public static readonly SpriteData icon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(528, 1216, 32, 32));
            public static readonly SpriteData light = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(560, 1216, 32, 32));
            public static readonly SpriteData selector = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(592, 1216, 64, 64));
        }

        public static class paper
        {
            /// <summary>
            /// The four paper corners are 32x32 at 656, 688, 720 and 752, each 32 past the last.
            /// </summary>
            public static readonly SpriteData cornerNE = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(656, 1216, 32, 32));
            public static readonly SpriteData cornerNW = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(688, 1216, 32, 32));
            public static readonly SpriteData cornerSE = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(720, 1216, 32, 32));
            public static readonly SpriteData cornerSW = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(752, 1216, 32, 32));
            /// <summary>
            /// line1 is a 512x16 strip. paper448x96 follows at 784 + 512 = 1296, and rip at 1296 +
            /// 448 = 1744.
            /// </summary>
            public static readonly SpriteData line1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(784, 1216, 512, 16));
            public static readonly SpriteData paper448x96 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1296, 1216, 448, 96));
            public static readonly SpriteData rip = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1744, 1216, 128, 64));
        }

        public static class particles
        {
            /// <summary>
            /// circle16 starts at 1744 + 128 = 1872, after paper.rip.
            /// </summary>
            public static readonly SpriteData circle16 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1872, 1216, 16, 16));
            /// <summary>
            /// explosion at 1888 is 128x128, which makes the seventh row 128 tall, so the last row
            /// begins at 1344.
            /// </summary>
            public static readonly SpriteData explosion = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(1888, 1216, 128, 128));
            /// <summary>
            /// glow16 at 2016 ends at 2032. The 64-wide lightFlare would end at 2096, so it opens
            /// the last row at (0, 1344).
            /// </summary>
            public static readonly SpriteData glow16 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(2016, 1216, 16, 16));
            /// <summary>
            /// lightFlare and lightdonut64 are both 64x64, at 0 and 64 on the last row.
            /// </summary>
            public static readonly SpriteData lightFlare = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(0, 1344, 64, 64));
            public static readonly SpriteData lightdonut64 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(64, 1344, 64, 64));
            /// <summary>
            /// muzzleflash is 32 wide and 64 tall, so smoke1 starts at 128 + 32 = 160.
            /// </summary>
            public static readonly SpriteData muzzleflash = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(128, 1344, 32, 64));
            public static readonly SpriteData smoke1 = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(160, 1344, 64, 64));
            public static readonly SpriteData smokeRing = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(224, 1344, 64, 64));
        }

        public static class sniper
        {
            /// <summary>
            /// barbCorner and barbLine are 64x64 at 288 and 352, and icon follows at 416.
            /// </summary>
            public static readonly SpriteData barbCorner = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(288, 1344, 64, 64));
            public static readonly SpriteData barbLine = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(352, 1344, 64, 64));
            public static readonly SpriteData icon = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(416, 1344, 32, 32));
            /// <summary>
            /// laser is a 64x8 strip at 448, and the social icons pick up at 512.
            /// </summary>
            public static readonly SpriteData laser = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(448, 1344, 64, 8));
        }

        public static class social
        {
            /// <summary>
            /// The four 32x32 social icons run facebook, teltavel, twitter, youtube on the sheet.
            /// SocialManager orders its buttons teltavel, facebook, twitter, youtube instead.
            /// DrawSocialButton picks the field by name for each index, so the two orders need not
            /// agree.
            /// </summary>
            public static readonly SpriteData facebook = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(512, 1344, 32, 32));
            public static readonly SpriteData teltavel = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(544, 1344, 32, 32));
            /// <summary>
            /// youtube at 608 ends at 640 and is the last buildings region in the table.
            /// </summary>
            public static readonly SpriteData twitter = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(576, 1344, 32, 32));
            public static readonly SpriteData youtube = new SpriteData(Assets.Images.buildings, new System.Drawing.Rectangle(608, 1344, 32, 32));
        }
    }
}
