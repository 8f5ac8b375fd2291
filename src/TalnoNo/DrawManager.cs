/*
 * Provides the game's rendering helpers over SFML and raw OpenGL: a per-frame pool of SFML sprites
 * for 2D screen drawing, shared text objects for drawing and measuring strings, and immediate-mode
 * GL helpers that emit textured quads and lines for the 3D board. Update must run once per frame
 * before any drawing, because it rewinds the sprite pool and animates the horizontal position used
 * by the help-line widgets. The 3D helpers for tiles, buildings, persons, floors and lines only
 * emit vertices, so the caller opens and closes the glBegin/glEnd batch; DrawPoly and DrawSidePoly
 * close and reopen a GL_QUADS batch themselves. Start3D sets the perspective and clears the frame,
 * and Start2D/End2D bracket 2D overlay drawing by saving and restoring GL state. The higher-level
 * UI pieces, such as boxes, tooltips, buttons, photos and paper, are built from the sprite and
 * string primitives.
 */
using System;
using System.Globalization;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;
using Tao.OpenGl;

namespace TalnoNo
{
	/// <summary>
	/// Holds per-frame drawing state: the sprite pool with its cursor, two reusable text objects,
	/// and the eased X position of the help line.
	/// </summary>
	public class DrawManager
	{
		#region Members
		/// <summary>
		/// Upper bound on pooled sprites drawn between two Update calls; sprite draws beyond it are
		/// silently skipped.
		/// </summary>
		const int MAXSPRITES = 92048;
		/// <summary>
		/// Shared text object used both to draw strings and to measure them, so every DrawString or
		/// GetString* call overwrites its text, font and scale.
		/// </summary>
		public String2D scratchString;
		/// <summary>
		/// Always holds the fixed text "AZ" while drawing, and gives a line height that does not
		/// depend on the characters of the drawn text.
		/// </summary>
		public String2D scratchString2;

		/// <summary>
		/// Index of the next unused sprite in spriteArray; reset to 0 by Update and advanced by
		/// each successful pooled Draw.
		/// </summary>
		int spriteIndex = 0;
		Sprite[] spriteArray;

		/// <summary>
		/// Which of the three help-line slots is current; it starts at -1 so the first
		/// UpdateHelpLine always sees a change and sets a target.
		/// </summary>
		int helpLineTargetPosition = -1;
		/// <summary>
		/// Progress of the slide towards helpLineTargetX; 0 at the moment the target changes, and
		/// only advanced while below 1.
		/// </summary>
		float helpLineTransition;
		/// <summary>
		/// X position the help line was at when the current slide began, so a retarget mid-slide
		/// continues from wherever it was.
		/// </summary>
		float helpLineStartX;
		float helpLineTargetX;
		/// <summary>
		/// Current eased X centre shared by DrawHelpline and both DrawMiniHelpLine overloads.
		/// </summary>
		float helpLineX;
		#endregion

		#region Constructor
		/// <summary>
		/// The scratch strings are created before the pool, and every Sprite is allocated up front
		/// so drawing a frame never allocates a sprite.
		/// </summary>
		public DrawManager()
		{
			DoATICheck();
			spriteArray = new Sprite[MAXSPRITES];
			for(int i = 0; i < spriteArray.Length; i++)
			{
				spriteArray[i] = new Sprite();
			}
		}

		/// <summary>
		/// Builds the two shared String2D objects; a second attempt is made if the first throws,
		/// and an exception on the retry propagates out of the constructor.
		/// </summary>
		void DoATICheck()
		{
			try
			{  // test for the HD4850 bug ... where this causes a crash on drivers 9.1 and older
				scratchString = new String2D();
				scratchString2 = new String2D();
			}
			catch
			{  // if a crash happened, retry creating
				scratchString = new String2D();
				scratchString2 = new String2D();
			}
		}
		#endregion

		#region Update
		/// <summary>
		/// Must run once per frame before drawing: rewinding spriteIndex lets the pool's sprites be
		/// reused for the new frame.
		/// </summary>
		public void Update(float elapsedTime)
		{
			spriteIndex = 0;
			UpdateHelpLine(elapsedTime);
		}

		/// <summary>
		/// Eases helpLineX towards one of three X positions chosen from the mouse position,
		/// restarting the ease whenever the chosen slot changes.
		/// </summary>
		void UpdateHelpLine(float elapsedTime)
		{
			// Progress is advanced before the target is checked, so on the frame a new target is
			// picked the transition is reset to 0 and helpLineX equals helpLineStartX.
			if(helpLineTransition < 1f)
				helpLineTransition = Helpers.Transition(elapsedTime, helpLineTransition, 0.4f);

			// GetTargetHelplinePos returns 0, 1 or 2; only a change of slot restarts the ease.
			int pos = GetTargetHelplinePos();
			if(pos != helpLineTargetPosition)
			{
				helpLineTargetPosition = pos;
				helpLineTransition = 0f;
				helpLineStartX = helpLineX;

				// With VideoWidth 1280 the targets below are 320 for slot 0, 640 for slot 1 and
				// 960 for slot 2; w / 4 and w / 2 are integer divisions.
				int w = Constants.optionsData.VideoWidth;

				if(helpLineTargetPosition <= 0 )
				{  // default left
					helpLineTargetX = w / 4;
				}
				else if(helpLineTargetPosition == 1)
				{ // mouse near bottom
					helpLineTargetX = w / 2;
				}
				else
				{ // mouse near default .. move to right side
					helpLineTargetX = w * 0.75f;
				}
			}

			// The start and target are blended through Helpers.smoothstep of the progress rather
			// than the raw progress.
			helpLineX = Helpers.Lerp(helpLineStartX, helpLineTargetX, Helpers.smoothstep(helpLineTransition));
		}
		/// <summary>
		/// Returns 1 while the mouse is above the band just over the bottom tooltip area, 2 when
		/// inside that band on the left half of the screen, and 0 when inside it on the right half,
		/// so the help line moves away from a cursor near it.
		/// </summary>
		int GetTargetHelplinePos()
		{

			int w = Constants.optionsData.VideoWidth;
			Point mouse = Assets.screenManager.inputmanager.MousePos;
			// Top edge of the band: everything from VideoHeight minus UI_TOOLTIP1_Y minus 80
			// pixels down to the bottom counts as near the help line.
			int bottomY = Constants.optionsData.VideoHeight - Constants.UI_TOOLTIP1_Y - 80;
			if(mouse.Y < bottomY)
				return 1;
			else if(mouse.X < w / 2) 
				return 2;
			else
				return 0;
		}
		#endregion

		#region 3D Draw Functions
		/// <summary>
		/// Sets standard alpha blending (source alpha, one minus source alpha) for later GL
		/// drawing; it only selects the function and does not enable blending.
		/// </summary>
		public void Init3D()
		{
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
		}

		/// <summary>
		/// Starts a 3D frame: enables depth testing and writing, loads a perspective projection,
		/// binds texture sheet 0 with a white colour, clears colour and depth, and leaves an
		/// identity modelview for the caller to set the camera.
		/// </summary>
		public void Start3D()
		{
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			// Depth writes are turned back on here because Start2D disables them and End2D does
			// not restore them, as the depth mask is not part of the attribute groups pushed
			// there.
			Gl.glDepthMask(Gl.GL_TRUE);
			Gl.glMatrixMode(Gl.GL_PROJECTION);

			Gl.glLoadIdentity();
	
			// calculate the parameters of the perspective projection
			float aspect = (float)Constants.optionsData.VideoWidth / (float)Constants.optionsData.VideoHeight;
			// 70 degree vertical field of view, near plane 1 and far plane 32768, with the aspect
			// ratio taken from the current video size.
			Glu.gluPerspective(70.0, aspect, 1.0, 32768.0);

			Gl.glEnable(Gl.GL_TEXTURE_2D);
			Assets.textures[0].Bind();
			Gl.glColor3f(1.0f, 1.0f, 1.0f);		// white

			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);

			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glLoadIdentity();

		}

		/// <summary>
		/// Must be paired with End2D; it saves both matrix stacks and the listed attribute groups,
		/// then disables alpha and depth testing so 2D overlays draw over the 3D scene.
		/// </summary>
		public void Start2D()
		{
			Gl.glDepthMask(Gl.GL_FALSE);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glPushMatrix();
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glPushMatrix();
			Gl.glPushAttrib(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_CURRENT_BIT | Gl.GL_ENABLE_BIT | Gl.GL_TRANSFORM_BIT | Gl.GL_VIEWPORT_BIT | Gl.GL_TEXTURE_BIT);
			Gl.glDisable(Gl.GL_ALPHA_TEST);
			Gl.glDisable(Gl.GL_DEPTH_TEST);
		}

		/// <summary>
		/// Pops the state pushed by Start2D; the projection and modelview stacks are separate, so
		/// their pop order does not matter, but each push needs exactly one pop.
		/// </summary>
		public void End2D()
		{
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glPopMatrix();
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glPopMatrix();
			Gl.glPopAttrib();
		}

		/// <summary>
		/// Covers the whole screen with the blank sprite stretched to the video size, tinted with
		/// the given colour and alpha.
		/// </summary>
		public void DrawFade(Color color)
		{
			Draw(Sprites.blank, new Vector2(0,0), color, 0f, new Vector2(0,0), new Vector2(Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight));
		}

		/// <summary>
		/// Draws a half-size circle whose colour pulses around mid grey, between black and white.
		/// </summary>
		public void DrawDebugDot(Vector2 position)
		{
			Color color = Helpers.Lerp(Color.Black, Color.White, 0.5f + Helpers.Pulse(0.49f, 8f));
			Draw(Sprites.menu.circle24, position, color, 0f, 0.5f);
		}

		#region Sprite Draw
		/// <summary>
		/// Default overload: rotates and scales about the centre of the sprite's source rectangle
		/// (integer halves of width and height) with no explicit pixel size.
		/// </summary>
		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation = 0f, float size = 1f)
		{
			Draw(spriteData, position, color, rotation, size, new Vector2(spriteData.rectangle.Width / 2, spriteData.rectangle.Height / 2), new Vector2(0f, 0f));
		}

		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, float size,
			BlendMode blendMode)
		{
			Draw(spriteData, position, color, rotation, size, new Vector2(spriteData.rectangle.Width / 2, spriteData.rectangle.Height / 2), new Vector2(0f, 0f), blendMode);
		}

		/// <summary>
		/// The origin is taken as given because TextAlign.leftTop skips the alignment computation
		/// in the next overload.
		/// </summary>
		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, float size, Vector2 origin)
		{
			Draw(spriteData, position, color, rotation, size, TextAlign.leftTop, origin);
		}

		/// <summary>
		/// For any alignment other than leftTop, the origin argument is replaced by
		/// Helpers.GetAlignment applied to the source rectangle's size; for leftTop the given
		/// origin (zero by default) is kept.
		/// </summary>
		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, float size, TextAlign textAlign, Vector2 origin = default(Vector2))
		{
			if(textAlign != TextAlign.leftTop)
			{
				Vector2 spriteSize = new Vector2(spriteData.rectangle.Width, spriteData.rectangle.Height);
				
				origin = Helpers.GetAlignment(textAlign, spriteSize);
			}

			Draw(spriteData, position, color, rotation, size, origin, new Vector2(0,0));
		}

		/// <summary>
		/// Overloads taking sizeVector pass size 0, so the pooled Draw uses a scale of 1 and sets
		/// the sprite's pixel width and height from sizeVector.
		/// </summary>
		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 sizeVector)
		{
			Draw(spriteData, position, color, rotation, 0f, origin, sizeVector);
		}

		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 sizeVector, BlendMode blendMode)
		{
			Draw(spriteData, position, color, rotation, 0f, origin, sizeVector, blendMode);
		}

		/// <summary>
		/// Converts the sprite's rectangle to corner form (left, top, right, bottom) because the
		/// pooled Draw builds its sub-rectangle from corner coordinates rather than a width and
		/// height.
		/// </summary>
		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, float size, Vector2 origin, Vector2 sizeVector)
		{
			Draw(spriteData.rectangle.X, spriteData.rectangle.Y,
			 spriteData.rectangle.X + spriteData.rectangle.Width,
			 spriteData.rectangle.Y + spriteData.rectangle.Height, spriteData, position, color, rotation, size, origin, sizeVector);
		}

		public void Draw(SpriteData spriteData, Vector2 position, Color color, float rotation, float size, Vector2 origin, Vector2 sizeVector, BlendMode blendMode)
		{
			Draw(spriteData.rectangle.X, spriteData.rectangle.Y,
			 spriteData.rectangle.X + spriteData.rectangle.Width,
			 spriteData.rectangle.Y + spriteData.rectangle.Height, spriteData, position, color, rotation, size, origin, sizeVector, blendMode);
		}

		/// <summary>
		/// Uses alpha blending when no blend mode is given.
		/// </summary>
		public void Draw(int x1, int y1, int x2, int y2, SpriteData spriteData, Vector2 position, Color color, float rotation, float size, Vector2 origin, Vector2 sizeVector)
		{
			Draw(x1, y1, x2, y2, spriteData, position, color, rotation, size, origin, sizeVector, BlendMode.Alpha);
		}

		/// <summary>
		/// Central pooled draw: configures the next Sprite from the pool with the source
		/// sub-rectangle, position, colour, origin, blend mode, scale and optional pixel size, then
		/// hands it to the render window; every other sprite overload ends here.
		/// </summary>
		public void Draw(int x1, int y1, int x2, int y2, SpriteData spriteData, Vector2 position, Color color, float rotation, float size, Vector2 origin, Vector2 sizeVector, BlendMode blendMode)
		{
			// A null sprite, an invisible size (size not positive and no pixel size) or an
			// exhausted pool all return without drawing and without consuming a pool slot.
			if(spriteData == null)
				return;
			if(size <= 0f && sizeVector.X == 0f && sizeVector.Y == 0f)
				return;
			if(spriteIndex >= spriteArray.Length)
				return;

			Sprite s = spriteArray[spriteIndex];

			// The texture sheet is picked by using the sprite's imageSheet enum value as an index
			// into Assets.textures.
			s.Image = Assets.textures[(int)spriteData.imageSheet];
			// x2 and y2 are the right and bottom edges, so a 32x32 sprite at (64,0) arrives as
			// 64,0,96,32.
			s.SubRect = new IntRect(x1,y1,x2,y2);
			s.Position = position;
			s.Color = color;
			s.Center = origin;
			s.BlendMode = blendMode;
			
			
			// A positive size is a uniform scale; otherwise scale is reset to 1 so a pooled sprite
			// does not keep the scale from its previous use.
			if(size > 0)
			{
				s.Scale = new Vector2(size, size);
			}
			else
			{
				s.Scale = new Vector2(1f, 1f);
			}
			// Width and height are only set when either component of sizeVector is positive, and
			// they are set after the scale.
			if(sizeVector.X > 0 || sizeVector.Y > 0)
			{
				s.Width = sizeVector.X;
				s.Height = sizeVector.Y;
			}
			// Callers pass rotations in radians; SFML sprites take degrees.
			s.Rotation = Helpers.RadianToDegree(rotation);
			

			Assets.screenManager.App.Draw(s);

			// The slot is consumed only after a successful draw, so skipped draws leave the cursor
			// where it was.
			spriteIndex++;
		}


		/// <summary>
		/// Draws a caller-owned Sprite outside the pool, overwriting its position, colour,
		/// rotation, uniform scale and origin; its image and sub-rectangle are left as the caller
		/// set them.
		/// </summary>
		public void DrawRaw(Sprite sprite, Vector2 position, Color color, float rotation, float size, Vector2 origin)
		{
			sprite.Position = position;
			sprite.Color = color;
			sprite.Rotation = Helpers.RadianToDegree(rotation);
			sprite.Scale = new Vector2(size, size);
			sprite.Center = origin;
			Assets.screenManager.App.Draw(sprite);

		}

		/// <summary>
		/// Draws four copies in the outline colour, each offset by the point Helpers.surrounding
		/// returns for indices 0 to 3, then the sprite itself on top, all centred on their source
		/// rectangles.
		/// </summary>
		public void DrawSpriteOutline(SpriteData spriteData, Vector2 position, Color color, Color outlineColor, float rotation, float size)
		{
			for(int i = 0; i < 4; i++)
			{
				Point p = Helpers.surrounding(i);
				Draw(spriteData, position + new Vector2(p.X, p.Y), outlineColor, rotation, size,
					     new Vector2(spriteData.rectangle.Width / 2, spriteData.rectangle.Height / 2), new Vector2(0f, 0f));
			}
			
			Draw(spriteData, position + new Vector2(0, 0), color, rotation, size,
				     new Vector2(spriteData.rectangle.Width / 2, spriteData.rectangle.Height / 2), new Vector2(0f, 0f));
		}
        #endregion

		#region Bar Draw Functions

		/// <summary>
		/// Uses a radius of 28.5, a dot every 0.05 radians and dots at 0.75 scale.
		/// </summary>
		public void DrawRing(Vector2 position, Color color, float amount)
		{
			DrawRing(position, color, amount, 28.5f, 0.05f, 0.75f);
		}

		public void DrawRing(Vector2 position, Color color, float amount, float size)
		{
			DrawRing(position, color, amount, size, 0.05f, 0.75f);
		}

		/// <summary>
		/// Draws a ring shaped bar that uses 3 sprites: 1 start, 1 fill, 1 end
		/// </summary>
		/// <param name="position">center position of the circle</param>
		/// <param name="color">color of sprites</param>
		/// <param name="amount">0 - 1, amount of completness</param>
		public void DrawRing(Vector2 position, Color color, float amount, float size, float step, float dotSize)
		{
			// Nothing is drawn for zero or negative progress; values above 1 go on past a full
			// turn.
			if(amount <= 0f)
				return;

			// Angle covered by the ring: amount 0.5 gives about 3.14 radians, so with step 0.05
			// about 63 dots are drawn.
			float maxValue = (float)Math.PI * 2 * amount;

			for(float i = 0; i < maxValue; i += step)
			{
				Vector2 p = position;
				// Subtracting about a quarter turn (1.57 radians) starts the ring at the top of
				// its circle in screen coordinates, where Y grows downwards, and fills clockwise.
				p.X += (float)Math.Cos(i - 1.57f) * size;
				p.Y += (float)Math.Sin(i - 1.57f) * size;
				
				// Each dot is rotated by its own angle so the dot sprite follows the curve.
				Draw(Sprites.ringBar, new Vector2(p.X, p.Y), color, i, dotSize);
			}
		}

		/// <summary>
		/// Draws an outlined string in three steps. Outlined, Shadow, Text
		/// </summary>
		public float DrawStringOutline(Assets.Fonts font, string text, Vector2 position, Color color, Color outlineColor, float rotation, TextAlign textAlign, float size)
		{
			// The outline is four copies of the text offset by Helpers.surrounding, drawn before
			// the main text so the main text covers them; the return value is the width reported
			// by the final draw.
			for(int i = 0; i < 4; i++)
			{
				Point p = Helpers.surrounding(i);
				DrawString(font, text, position + new Vector2(p.X, p.Y), outlineColor, rotation, textAlign, size);
			}
			return DrawString(font, text, position, color, rotation, textAlign, size);
		}


		/// <summary>
		/// Draws with a zero origin, which the next overload treats as "use textAlign".
		/// </summary>
		public float DrawString(Assets.Fonts font, string text, Vector2 position, Color color, float rotation, TextAlign textAlign, float size)
		{
			return DrawString(font, text, position, color, rotation, textAlign, size, new Vector2(0,0));
		}

		/// <summary>
		/// Draws text with the shared scratchString and returns its rendered width at the given
		/// scale, or -1 when nothing was drawn.
		/// </summary>
		public float DrawString(Assets.Fonts font, string text, Vector2 position, Color color, float rotation, TextAlign textAlign, float size, Vector2 origin)
		{
			// Empty text, a non-positive size or a missing scratch string all return -1 without
			// drawing.
			if(string.IsNullOrEmpty(text))
				return -1;
			if(size <= 0f)
				return -1;

			
			if(scratchString == null) 
				return -1;
			if(scratchString2 == null)
				return -1;

			scratchString.Text = text;
			scratchString.Font = Assets.fonts[(int)font];
			scratchString.Position = new Vector2(position.X, position.Y);
			scratchString.Color = color;
			// Scale is reset to 1 so the alignment size below is measured unscaled; the real size
			// is applied just before drawing.
			scratchString.Scale = new Vector2(1f, 1f);

			// Measuring the height of a fixed sample keeps every string in a font aligned on the
			// same vertical offset regardless of its characters.
			scratchString2.Text = "AZ";
			scratchString2.Font = Assets.fonts[(int)font];
			
			scratchString.Rotation = Helpers.RadianToDegree(rotation);
			
			// An origin of exactly (0,0) means "compute from textAlign", so an explicit zero
			// origin cannot be requested; any other origin is used as given.
			if(origin.X == 0f && origin.Y == 0f)
			{
				// Width comes from the actual text and height from the "AZ" sample, both at scale
				// 1.
				Vector2 textSize = new Vector2(scratchString.GetRect().Width, scratchString2.GetRect().Height);
				scratchString.Center = Helpers.GetAlignment(textAlign, textSize);
			}
			else
			{
				scratchString.Center = origin;
			}
			
			scratchString.Scale = new Vector2(size, size);
			Assets.screenManager.App.Draw(scratchString);
			
			// Read after the final scale has been applied, so the returned width includes size.
			return scratchString.GetRect().Width;
		}
        #endregion

		/// <summary>
		/// Measures by overwriting the shared scratchString's text, font and scale; its colour,
		/// position and rotation are left from the last use.
		/// </summary>
		public float GetStringWidth(String str, Assets.Fonts font, float fontSize)
		{
			scratchString.Text = str;
			scratchString.Font = Assets.fonts[(int)font];
			scratchString.Scale = new Vector2(fontSize, fontSize);
			return scratchString.GetRect().Width;
		}

		/// <summary>
		/// Same measuring approach as GetStringWidth, returning the scaled height of the actual
		/// text.
		/// </summary>
		public float GetStringHeight(String str, Assets.Fonts font, float fontSize)
		{
			scratchString.Text = str;
			scratchString.Font = Assets.fonts[(int)font];
			scratchString.Scale = new Vector2(fontSize, fontSize);
			return scratchString.GetRect().Height;
		}
		#endregion

		#region Gl Draw Functions
		/// <summary>
		/// Converts a grid cell to world units by multiplying by TILESIZE and draws a white tile at
		/// height 0 centred on that point.
		/// </summary>
		public void DrawTile(Point position, SpriteData sprite, Cardinal direction)
		{
			
			float tilePosX = position.X * Constants.TILESIZE;
			float tilePosY = position.Y * Constants.TILESIZE;

			// draw it on a polygon

			DrawTile(tilePosX, tilePosY, 0f, sprite, direction, Color.White);
		}			

		/// <summary>
		/// Emits one textured quad of TILESIZE per side centred on the position, with corners in
		/// the order top-left, bottom-left, bottom-right, top-right; the caller must have a
		/// GL_QUADS batch open.
		/// </summary>
		public void DrawTile(float positionX, float positionY, float positionZ, SpriteData sprite, Cardinal direction, Color color)
		{
			// GL colour components are 0 to 1, so the 0 to 255 colour bytes are divided by 255.
			Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

			// top left
			CallTexCoord(direction, sprite, 0);
			Gl.glVertex3f(positionX + -Constants.TILESIZE / 2, positionY + -Constants.TILESIZE / 2, positionZ);
				
			// bottom left 
			CallTexCoord(direction, sprite, 1);
			Gl.glVertex3f(positionX + -Constants.TILESIZE / 2, positionY + Constants.TILESIZE / 2, positionZ);
				
			// bottom right
			CallTexCoord(direction, sprite, 2);
			Gl.glVertex3f(positionX + Constants.TILESIZE / 2, positionY + Constants.TILESIZE / 2, positionZ);
				
			// top right
			CallTexCoord(direction, sprite, 3);
			Gl.glVertex3f(positionX + Constants.TILESIZE / 2, positionY + -Constants.TILESIZE / 2, positionZ);

		}

		/// <summary>
		/// Like DrawTile but at a fixed height of 1.5, which places it above tiles drawn at height
		/// 0; the grid point is scaled to world units by TILESIZE.
		/// </summary>
		public void DrawTileOverlay(Point position, SpriteData sprite, Cardinal direction, Color color)
		{
			int x = position.X *= Constants.TILESIZE;
			int y = position.Y *= Constants.TILESIZE;

			Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

			// top left
			CallTexCoord(direction, sprite, 0);
			Gl.glVertex3f(x + -Constants.TILESIZE / 2, y + -Constants.TILESIZE / 2, 1.5f);
				
			// bottom left 
			CallTexCoord(direction, sprite, 1);
			Gl.glVertex3f(x + -Constants.TILESIZE / 2, y + Constants.TILESIZE / 2, 1.5f);
				
			// bottom right
			CallTexCoord(direction, sprite, 2);
			Gl.glVertex3f(x + Constants.TILESIZE / 2, y + Constants.TILESIZE / 2, 1.5f);
				
			// top right
			CallTexCoord(direction, sprite, 3);
			Gl.glVertex3f(x + Constants.TILESIZE / 2, y + -Constants.TILESIZE / 2, 1.5f);

		}
        #endregion

		#region Polygon Tile Draw
		/// <summary>
		/// Draws a length-by-width quad rotated about the Z axis around (positionX, positionY) and
		/// shifted by the origin; it expects an open GL_QUADS batch and leaves one open when it
		/// returns.
		/// </summary>
		public void DrawPoly(float positionX, float positionY, float positionZ, float originX, float originY, int length, int width, float rotation, SpriteData sprite, Cardinal direction, Color color)
		{
			// A zero or negative length or width draws nothing and leaves the caller's batch
			// untouched.
			if(length <= 0 || width <= 0)
				return;

			// Matrix calls are not allowed between glBegin and glEnd, so the caller's batch is
			// closed before pushing, translating and rotating.
			Gl.glEnd();

			Gl.glPushMatrix();

			Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

			// Only X and Y are translated; the height comes from positionZ on each vertex.
			Gl.glTranslatef(positionX, positionY, 0f);
			float degree = Helpers.RadianToDegree(rotation);
			Gl.glRotatef(degree, 0f, 0f, 1f);

			Gl.glBegin(Gl.GL_QUADS);

			// top left
			CallTexCoord(direction, sprite, 0);
			// length / 2 and width / 2 are integer divisions, so a length of 64 spans -32 to 32
			// along X before the origin shift.
			Gl.glVertex3f(-originX + -length / 2, -originY + -width / 2, positionZ);
				
			// bottom left 
			CallTexCoord(direction, sprite, 1);
			Gl.glVertex3f(-originX + -length / 2, -originY + width / 2, positionZ);
				
			// bottom right
			CallTexCoord(direction, sprite, 2);
			Gl.glVertex3f(-originX + length / 2, -originY + width / 2, positionZ);
				
			// top right
			CallTexCoord(direction, sprite, 3);
			Gl.glVertex3f(-originX + length / 2, -originY + -width / 2, positionZ);

			// This quad is drawn in its own batch so the transform applies to it alone.
			Gl.glEnd();

			Gl.glPopMatrix();

			// Reopens a GL_QUADS batch so the caller's following vertices and its own glEnd still
			// pair up.
			Gl.glBegin(Gl.GL_QUADS);
		}

		/// <summary>
		/// Draws an upright quad in the plane x = -originX of the rotated frame, width along Y and
		/// length along Z centred on positionZ; note the parameter order is width then length, the
		/// reverse of DrawPoly. Batch handling is the same as in DrawPoly.
		/// </summary>
		public void DrawSidePoly(float positionX, float positionY, float positionZ, float originX, float originY, int width, int length, float rotation, SpriteData sprite, Cardinal direction, Color color)
		{
			if(length <= 0 || width <= 0)
				return;

			Gl.glEnd();

			Gl.glPushMatrix();

			Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

			Gl.glTranslatef(positionX, positionY, 0f);
			float degree = Helpers.RadianToDegree(rotation);
			Gl.glRotatef(degree, 0f, 0f, 1f);

			Gl.glBegin(Gl.GL_QUADS);

			// top left
			CallTexCoord(direction, sprite, 0);
			// The bottom edge sits at positionZ - length/2 and the top at positionZ + length/2,
			// both integer halves.
			Gl.glVertex3f(-originX, -originY + -width/2, positionZ - length / 2);
				
			// bottom left 
			CallTexCoord(direction, sprite, 1);
			Gl.glVertex3f(-originX, -originY + width/2, positionZ - length / 2);
				
			// bottom right
			CallTexCoord(direction, sprite, 2);
			Gl.glVertex3f(-originX, -originY + width/2, positionZ + length / 2);
				
			// top right
			CallTexCoord(direction, sprite, 3);
			Gl.glVertex3f(-originX, -originY + -width/2, positionZ + length / 2);

			Gl.glEnd();

			Gl.glPopMatrix();

			Gl.glBegin(Gl.GL_QUADS);
		}

		/// <summary>
		/// Emits a 2*size square centred on the position inside the caller's GL_QUADS batch; colour
		/// components are taken as 0 to 1 directly, not as 0 to 255 bytes.
		/// </summary>
		public void DrawDecal(float positionX, float positionY, SpriteData sprite, Cardinal direction, float size, float colorR, float colorG, float colorB)
		{

			Gl.glColor3f(colorR, colorG, colorB);

			// top left
			CallTexCoord(direction, sprite, 0);
			// Corners alternate between heights 1.2 and 0.5, so the quad is not flat.
			Gl.glVertex3f(positionX + -size, positionY + -size, 1.2f);
				
			// bottom left 
			CallTexCoord(direction, sprite, 1);
			Gl.glVertex3f(positionX + -size, positionY + size, 0.5f);
				
			// bottom right
			CallTexCoord(direction, sprite, 2);
			Gl.glVertex3f(positionX + size, positionY + size, 1.2f);
				
			// top right
			CallTexCoord(direction, sprite, 3);
			Gl.glVertex3f(positionX + size, positionY + -size, 0.5f);

		}
		#endregion

		#region Building Draw
		/// <summary>
		/// Emits a box's roof and four walls as quads into the caller's GL_QUADS batch; the bottom
		/// face is not drawn.
		/// </summary>
		public void DrawBuilding(Building building)
		{
			int height = building.Height;

			// Tiles are centred on their grid point, so the box spans half a tile beyond the outer
			// tiles: with TILESIZE 32, MinX 2 and MaxX 4, left is 48 and right is 144, three tiles
			// wide.
			int left = building.MinX * Constants.TILESIZE - Constants.TILESIZE / 2;
			int right = building.MaxX * Constants.TILESIZE + Constants.TILESIZE / 2;
			int top = building.MinY * Constants.TILESIZE - Constants.TILESIZE / 2;
			int bottom = building.MaxY * Constants.TILESIZE + Constants.TILESIZE / 2;

			// The shake offsets move all four edges together, so the whole box shifts without
			// changing size.
			left += building.ShakeX;
			right += building.ShakeX;
			top += building.ShakeY;
			bottom += building.ShakeY;

			// roof
			Gl.glColor4f(building.roofColor.R / 255f, building.roofColor.G / 255f, building.roofColor.B / 255f, 1f);
			CallTexCoord(building.RoofDirection, building.rooftexture, 0);
			Gl.glVertex3f(left, top, height);
			CallTexCoord(building.RoofDirection, building.rooftexture, 1);
			Gl.glVertex3f(left, bottom, height);
			CallTexCoord(building.RoofDirection, building.rooftexture, 2);
			Gl.glVertex3f(right, bottom, height);
			CallTexCoord(building.RoofDirection, building.rooftexture, 3);
			Gl.glVertex3f(right, top, height);

			// walls
			Gl.glColor4f(building.wallColor.R / 255f, building.wallColor.G / 255f, building.wallColor.B / 255f, 1f);
			// The left wall (x = left) and bottom wall (y = bottom) use the full wall colour.
			CallTexCoord(Cardinal.east, building.WallTexture, 0);
			Gl.glVertex3f(left, top, 0f);
			CallTexCoord(Cardinal.east, building.WallTexture, 1);
			Gl.glVertex3f(left, bottom, 0f);
			CallTexCoord(Cardinal.east, building.WallTexture, 2);
			Gl.glVertex3f(left, bottom, height);
			CallTexCoord(Cardinal.east, building.WallTexture, 3);
			Gl.glVertex3f(left, top, height);
			CallTexCoord(Cardinal.south, building.WallTexture, 0);
			Gl.glVertex3f(left, bottom, height);
			CallTexCoord(Cardinal.south, building.WallTexture, 1);
			Gl.glVertex3f(left, bottom, 0f);
			CallTexCoord(Cardinal.south, building.WallTexture, 2);
			Gl.glVertex3f(right, bottom, 0f);
			CallTexCoord(Cardinal.south, building.WallTexture, 3);
			Gl.glVertex3f(right, bottom, height);

			// The right and top walls are drawn at 70% of the wall colour.
			float wallShadow = 0.7f;

			Gl.glColor4f(building.wallColor.R * wallShadow /255f, building.wallColor.G * wallShadow / 255f, building.wallColor.B * wallShadow / 255f, 1f);
			CallTexCoord(Cardinal.east, building.WallTexture, 0);
			Gl.glVertex3f(right, top, 0f);
			CallTexCoord(Cardinal.east, building.WallTexture, 1);
			Gl.glVertex3f(right, bottom, 0f);
			CallTexCoord(Cardinal.east, building.WallTexture, 2);
			Gl.glVertex3f(right, bottom, height);
			CallTexCoord(Cardinal.east, building.WallTexture, 3);
			Gl.glVertex3f(right, top, height);
			CallTexCoord(Cardinal.south, building.WallTexture, 0);
			Gl.glVertex3f(left, top, height);
			CallTexCoord(Cardinal.south, building.WallTexture, 1);
			Gl.glVertex3f(left, top, 0f);
			CallTexCoord(Cardinal.south, building.WallTexture, 2);
			Gl.glVertex3f(right, top, 0f);
			CallTexCoord(Cardinal.south, building.WallTexture, 3);
			Gl.glVertex3f(right, top, height);
		}
		#endregion

		#region PrimitiveDrawing
		/// <summary>
		/// Emits one large quad at height -4096 whose right edge is blended from -11999 to 22000 by
		/// transition, so the floor extends to the right as transition grows; nothing is emitted at
		/// transition 0 or below.
		/// </summary>
		public void DrawFloor(Color color, float transition)
		{
			if(transition <= 0f)
				return;

			Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
			int min = -12000;
			int max = (int)Helpers.Lerp(-11999f, 22000f, transition);
			int top = -8000;
			int bottom = 14000;
			int posZ = -4096;

			CallTexCoord(Cardinal.east, Sprites.woodFloorHalf, 0);
			Gl.glVertex3f(min, top, posZ);
			CallTexCoord(Cardinal.east, Sprites.woodFloorHalf, 1);
			Gl.glVertex3f(min, bottom, posZ);
			CallTexCoord(Cardinal.east, Sprites.woodFloorHalf, 2);
			Gl.glVertex3f(max, bottom, posZ);
			CallTexCoord(Cardinal.east, Sprites.woodFloorHalf, 3);
			Gl.glVertex3f(max, top, posZ);
		}

		/// <summary>
		/// Works only with concrete floor sprite. Floor will be 4 times the size of a map
		/// </summary>
		public void DrawFloor(int mapWidth, int mapHeight, int plankWidth)
		{
			// The planks run from -2 map widths to +4 map widths in X and 6000 units either side
			// of the map's vertical middle in Y.
			int max = mapWidth * 4 * Constants.TILESIZE;
			int yOffset = mapHeight / 2 * Constants.TILESIZE;
			int left = mapWidth * -2 * Constants.TILESIZE;
			Gl.glColor4f(0.73f, 0.65f, 0.32f, 1f);
			// plankWidth must be positive, since it is the loop step; with mapWidth 10, TILESIZE
			// 32 and plankWidth 256 the planks start at -640 and eight of them are drawn up to
			// 1280.
			for(int x = left; x < max; x += plankWidth)
			{
				DrawTableFrame(x, x + plankWidth, yOffset - 6000, yOffset + 6000, Cardinal.north, -2048, Sprites.woodFloor);
			}
		}

		/// <summary>
		/// Draws a frame of width frameWidth around the map at height 0: four long strips along the
		/// sides, then four corner pieces, each oriented with its own Cardinal value.
		/// </summary>
		public void DrawTable(int mapWidth, int mapHeight, int frameWidth, SpriteData longSprite, SpriteData cornerSprite)
		{
			Gl.glColor4f(1f, 1f, 1f, 1f);
			// The map area spans from -TILESIZE/2 to mapWidth*TILESIZE - TILESIZE/2 because tiles
			// are centred on their grid points; each strip starts or ends on that boundary.
			DrawTableFrame(-frameWidth-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, mapHeight * Constants.TILESIZE - Constants.TILESIZE/2, Cardinal.east, 0, longSprite);
			DrawTableFrame(mapWidth * Constants.TILESIZE - Constants.TILESIZE/2, mapWidth *Constants.TILESIZE + frameWidth-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, mapHeight * Constants.TILESIZE - Constants.TILESIZE/2, Cardinal.west, 0, longSprite);
			DrawTableFrame(0-Constants.TILESIZE/2, mapWidth * Constants.TILESIZE - Constants.TILESIZE/2, -frameWidth, 0-Constants.TILESIZE/2, Cardinal.north, 0, longSprite);
			DrawTableFrame(0-Constants.TILESIZE/2, mapWidth * Constants.TILESIZE - Constants.TILESIZE/2, mapHeight * Constants.TILESIZE - Constants.TILESIZE/2, mapHeight * Constants.TILESIZE + frameWidth-Constants.TILESIZE/2, Cardinal.south, 0, longSprite);
			
			DrawTableFrame(-frameWidth-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, -frameWidth, Cardinal.south, 0, cornerSprite);
			DrawTableFrame(mapWidth * Constants.TILESIZE - Constants.TILESIZE/2, mapWidth * Constants.TILESIZE + frameWidth-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, -frameWidth, Cardinal.west, 0, cornerSprite);
			DrawTableFrame(-frameWidth-Constants.TILESIZE/2, 0-Constants.TILESIZE/2, mapHeight * Constants.TILESIZE - Constants.TILESIZE/2, mapHeight * Constants.TILESIZE + frameWidth-Constants.TILESIZE/2, Cardinal.south, 0, cornerSprite);
			DrawTableFrame(mapWidth * Constants.TILESIZE - Constants.TILESIZE/2, mapWidth * Constants.TILESIZE + frameWidth-Constants.TILESIZE/2, mapHeight * Constants.TILESIZE - Constants.TILESIZE/2, mapHeight * Constants.TILESIZE + frameWidth-Constants.TILESIZE/2, Cardinal.west, 0, cornerSprite);
 		
		}

		/// <summary>
		/// Emits one axis-aligned quad at height z with texture orientation dir into the caller's
		/// GL_QUADS batch.
		/// </summary>
		void DrawTableFrame(int leftPosition, int rightPosition, int topPosition, int bottomPosition, Cardinal dir, int z, SpriteData sprite)
		{

			CallTexCoord(dir, sprite, 0);
			Gl.glVertex3f(leftPosition, topPosition, z);
			CallTexCoord(dir, sprite, 1);
			Gl.glVertex3f(leftPosition, bottomPosition, z);
			CallTexCoord(dir, sprite, 2);
			Gl.glVertex3f(rightPosition, bottomPosition, z);
			CallTexCoord(dir, sprite, 3);
			Gl.glVertex3f(rightPosition, topPosition, z);
		}
        #endregion

		#region Person Draw
		/// <summary>
		/// Zombies and scientists use ZOMBIEWIDTH, other people PERSONWIDTH; the skin colour is
		/// passed on as 0 to 255 components.
		/// </summary>
		public void DrawPerson(Person person)
		{

			int personWidth = Constants.PERSONWIDTH;
			if(person.persontype == Person.PersonType.zombie || person.IsScientist)
				personWidth = Constants.ZOMBIEWIDTH;
			float x = person.Position.X;
			float y = person.Position.Y;
			float r = person.skinColor.R;
			float g = person.skinColor.G;
			float b = person.skinColor.B;


			DrawPerson(personWidth, x, y, r, g, b);
		}		

		/// <summary>
		/// Draws a standing person at ground level with the standard PERSONHEIGHT.
		/// </summary>
		public void DrawPerson(int personWidth, float x, float y, float colorR, float colorG, float colorB)
		{
			DrawPerson(personWidth, x, y, 0f, Constants.PERSONHEIGHT, colorR, colorG, colorB);
			
		}

		/// <summary>
		/// Emits an axis-aligned box: four side faces at 70% of the colour, then the top face at
		/// full colour; every face uses the blank sprite's texture coordinates so the colour alone
		/// shows.
		/// </summary>
		public void DrawPerson(int personWidth, float x, float y, float z, float personHeight, float colorR, float colorG, float colorB)
		{
			// personWidth/2 is integer division and the edges are truncated to whole units, so
			// width 12 at x 100.6 gives left 88 and right 112.
			int left = (int)(x - personWidth/2);
			int right = (int)(x + personWidth/2);
			int top = (int)(y - personWidth/2);
			int bottom = (int)(y + personWidth/2);

			// draw side in a shadow
			float shading = 0.7f;
			Gl.glColor4f((colorR*shading) / 255f, (colorG*shading) / 255f, (colorB*shading) / 255f, 1f);

			CallTexCoord(Cardinal.north, Sprites.blank, 0);
			Gl.glVertex3f(left, top, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 1);
			Gl.glVertex3f(left, bottom, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 2);
			Gl.glVertex3f(left, bottom, z + personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 3);
			Gl.glVertex3f(left, top, z + personHeight);

			CallTexCoord(Cardinal.north, Sprites.blank, 0);
			Gl.glVertex3f(right, top, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 1);
			Gl.glVertex3f(right, bottom, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 2);
			Gl.glVertex3f(right, bottom, z + personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 3);
			Gl.glVertex3f(right, top, z + personHeight);

			CallTexCoord(Cardinal.north, Sprites.blank, 0);
			Gl.glVertex3f(left, top, z+personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 1);
			Gl.glVertex3f(left, top, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 2);
			Gl.glVertex3f(right, top, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 3);
			Gl.glVertex3f(right, top, z + personHeight);

			CallTexCoord(Cardinal.north, Sprites.blank, 0);
			Gl.glVertex3f(left, bottom, z + personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 1);
			Gl.glVertex3f(left, bottom, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 2);
			Gl.glVertex3f(right, bottom, z);
			CallTexCoord(Cardinal.north, Sprites.blank, 3);
			Gl.glVertex3f(right, bottom, z + personHeight);

			Gl.glColor4f(colorR / 255f, colorG / 255f, colorB / 255f, 1f);

			CallTexCoord(Cardinal.north, Sprites.blank, 0);
			Gl.glVertex3f(left, top, z+personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 1);
			Gl.glVertex3f(left, bottom, z+personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 2);
			Gl.glVertex3f(right, bottom, z+personHeight);
			CallTexCoord(Cardinal.north, Sprites.blank, 3);
			Gl.glVertex3f(right, top, z+personHeight);
		}
		#endregion

		#region Line Draw
		/// <summary>
		/// Line at the height of Z-0
		/// </summary>
		public void DrawLine(float startX, float startY, float endX, float endY)
		{
			// Draws at height 1 with a gradient from dark green at the start to bright green at
			// the end.
			DrawLine(startX, startY, 1f, endX, endY, 1f, new Color(0, 128, 0), new Color(0, 255, 0));
		}

		public void DrawLine(float startX, float startY, float endX, float endY, Color startColor, Color endColor)
		{
			DrawLine(startX, startY, 1f, endX, endY, 1f, startColor, endColor);
		}

		/// <summary>
		/// Emits a pair of coloured vertices, which forms one segment only while the caller has a
		/// GL_LINES batch open; colour is interpolated along the segment.
		/// </summary>
		public void DrawLine(float startX, float startY, float startZ, float endX, float endY, float endZ, Color startColor, Color endColor)
		{
			Gl.glColor4f(startColor.R / 255f, startColor.G / 255f, startColor.B / 255f, startColor.A / 255f);
			Gl.glVertex3f(startX, startY, startZ);
			Gl.glColor4f(endColor.R / 255f, endColor.G / 255f, endColor.B / 255f, endColor.A / 255f);
			Gl.glVertex3f(endX, endY, endZ);
			
		}

		/// <summary>
		/// Approximates a circle with straight segments, each from angle theta to theta plus one
		/// step, using Helpers.GetAngledVector for the points.
		/// </summary>
		public void DrawLineCircle(float centerX, float centerY, float centerZ, float size, float segments, Color color)
		{
			// The step is one full turn divided by segments, so 16 segments give steps of about
			// 0.39 radians.
			double iTheta = (2.0f * Math.PI / segments);
			for (double theta = 0f; theta < 2.0f * Math.PI; theta += iTheta)
			{
				Vector2 p = Helpers.GetAngledVector(size, (float)theta);
				float x1 = centerX + p.X;
				float y1 = centerY + p.Y;
				Vector2 p2 = Helpers.GetAngledVector(size, (float)(theta + iTheta));
				float x2 = centerX + p2.X;
				float y2 = centerY + p2.Y;

				DrawLine(x1, y1, centerZ, x2, y2, centerZ, color, color);
			}
		}

		/// <summary>
		/// Issues the texture coordinate for corner index 0 to 3 of a quad (top-left, bottom-left,
		/// bottom-right, top-right), rotated by direction; it returns without issuing anything when
		/// the sprite, texture table, texture or rectangle is missing or empty.
		/// </summary>
		void CallTexCoord(Cardinal direction, SpriteData sprite, int index)
		{
			if(sprite == null)
				return;
			if(Assets.textures == null)
				return;
			if(Assets.textures[(int)sprite.imageSheet] == null)
				return;
			if(sprite.imageSheet < 0 || (int)sprite.imageSheet > Assets.textures.Length-1)
				return;

			// this calculates percentages
			float width = Assets.textures[(int)sprite.imageSheet].Width;
			float height = Assets.textures[(int)sprite.imageSheet].Height;
			if(sprite.rectangle.IsEmpty)
				return;
			float w1, h1, w2, h2;
			System.Drawing.Rectangle r = sprite.rectangle;
			// Shrinking the rectangle by one pixel on every side keeps sampling away from the
			// neighbouring sprites on the same sheet.
			r.Inflate(-1, -1);
			// Coordinates are fractions of the sheet: a 32x32 sprite at (64,0) on a 256x256 sheet
			// becomes 65..95 and 1..31, so w1 is about 0.254, w2 about 0.371, h1 about 0.004 and
			// h2 about 0.121.
			w1 = r.X / width;
			w2 = (r.X + r.Width) / width;
			h1 = r.Y / height;
			h2 = (r.Y + r.Height) / height;

			// Each direction shifts the four texture corners by one position relative to the
			// previous, rotating the image a quarter turn per Cardinal value; any direction other
			// than north, east or south uses the west mapping.
			if(index == 0)
			{
				if(direction == Cardinal.north)
					Gl.glTexCoord2f(w1, h2);
				else if(direction == Cardinal.east)
					Gl.glTexCoord2f(w2, h2);
				else if(direction == Cardinal.south)
					Gl.glTexCoord2f(w2, h1);
				else // if(direction == Cardinal.west)
					Gl.glTexCoord2f(w1, h1);
			}
			else if(index == 1)
			{
				if(direction == Cardinal.north)
					Gl.glTexCoord2f(w1, h1);
				else if(direction == Cardinal.east)
					Gl.glTexCoord2f(w1, h2);
				else if(direction == Cardinal.south)
					Gl.glTexCoord2f(w2, h2);
				else // if(direction == Cardinal.west)
					Gl.glTexCoord2f(w2, h1);
			}
			else if(index == 2)
			{
				if(direction == Cardinal.north)
					Gl.glTexCoord2f(w2, h1);
				else if(direction == Cardinal.east)
					Gl.glTexCoord2f(w1, h1);
				else if(direction == Cardinal.south)
					Gl.glTexCoord2f(w1, h2);
				else // if(direction == Cardinal.west)
					Gl.glTexCoord2f(w2, h2);
			}
			else
			{
				if(direction == Cardinal.north)
					Gl.glTexCoord2f(w2, h2);
				else if(direction == Cardinal.east)
					Gl.glTexCoord2f(w2, h1);
				else if(direction == Cardinal.south)
					Gl.glTexCoord2f(w1, h1);
				else // if(direction == Cardinal.west)
					Gl.glTexCoord2f(w1, h2);
			}
		}

		/// <summary>
		/// Draws a line from start to target split into pieces of about segmentLength units, with a
		/// dash half a piece long sliding along every piece over time; it needs an open GL_LINES
		/// batch.
		/// </summary>
		public void DrawDottedLine(float startX, float startY, float startZ, float targetX, float targetY, float targetZ, int segmentLength, float speedMultiplier, Color lineColor)
		{
			// A 0 to 1 phase that repeats every 1/speedMultiplier units of worldTimer and is
			// shared by all pieces, so their dashes move in step.
			float pathTransition = Helpers.Clamp((Constants.worldTimer * speedMultiplier) % 1f);
			// The distance is computed from coordinates truncated to integers.
			float dist = Helpers.GetDistanceActual((int)startX, (int)startY, (int)startZ, (int)targetX, (int)targetY, (int)targetZ);
			// Fraction of the whole line covered by one piece: a 100-unit line with segmentLength
			// 20 gives 0.2, so five pieces.
			float step = segmentLength / dist;
			for(float segment = 0f; segment < 1f; segment += step)
			{
				float lineStartX = Helpers.Lerp(startX, targetX, segment);
				float lineStartY = Helpers.Lerp(startY, targetY, segment);
				float lineStartZ = Helpers.Lerp(startZ, targetZ, segment);

				float lineEndX = Helpers.Lerp(startX, targetX, segment + step);
				float lineEndY = Helpers.Lerp(startY, targetY, segment + step);
				float lineEndZ = Helpers.Lerp(startZ, targetZ, segment + step);

				DrawPrimaryDotLine(lineStartX, lineStartY, lineStartZ, lineEndX, lineEndY, lineEndZ, pathTransition, lineColor);

				DrawSecondaryDotLine(lineStartX, lineStartY, lineStartZ, lineEndX, lineEndY, lineEndZ, pathTransition, lineColor);
				
			}
		}

		/// <summary>
		/// Draws the wrapped part of the dash: once the phase passes 0.5, the dash's tail runs from
		/// the piece's start up to phase - 0.5.
		/// </summary>
		void DrawSecondaryDotLine(float startX, float startY, float startZ, float targetX, float targetY, float targetZ, float pathTransition, Color lineColor)
		{
			if(pathTransition <= 0.5f)
				return;

			float secondLineTransition = pathTransition - 0.5f;
			float secondLineTargetX = Helpers.Lerp(startX, targetX, secondLineTransition);
			float secondLineTargetY = Helpers.Lerp(startY, targetY, secondLineTransition);
			float secondLineTargetZ = Helpers.Lerp(startZ, targetZ, secondLineTransition);

			Assets.screenManager.drawmanager.DrawLine(startX, startY, startZ, secondLineTargetX, secondLineTargetY, secondLineTargetZ, lineColor, lineColor);

		}

		/// <summary>
		/// Draws the dash from the phase position to half a piece further on, stopping at the
		/// piece's end; with phase 0.2 it covers 0.2 to 0.7, and with phase 0.8 it covers 0.8 to
		/// 1.0 while DrawSecondaryDotLine adds 0 to 0.3.
		/// </summary>
		void DrawPrimaryDotLine(float startX, float startY, float startZ, float targetX, float targetY, float targetZ, float pathTransition, Color lineColor)
		{
			
			float lineTargetX = Helpers.Lerp(startX, targetX, pathTransition);
			float lineTargetY = Helpers.Lerp(startY, targetY, pathTransition);
			float lineTargetZ = Helpers.Lerp(startZ, targetZ, pathTransition);

			float lineTarget2X, lineTarget2Y, lineTarget2Z;

			if(pathTransition <= 0.5f)
			{
				lineTarget2X = Helpers.Lerp(startX, targetX, pathTransition + 0.5f);
				lineTarget2Y = Helpers.Lerp(startY, targetY, pathTransition + 0.5f);
				lineTarget2Z = Helpers.Lerp(startZ, targetZ, pathTransition + 0.5f);
			}
			else
			{
				lineTarget2X = targetX;
				lineTarget2Y = targetY;
				lineTarget2Z = targetZ;
			}

			Assets.screenManager.drawmanager.DrawLine(lineTargetX, lineTargetY, lineTargetZ, lineTarget2X, lineTarget2Y, lineTarget2Z, lineColor, lineColor);
		}
		#endregion

		#region Colored Help Line

		/// <summary>
		/// Draws a row of differently coloured words on one rounded dark box centred at helpLineX;
		/// texts and colors must have the same length or nothing is drawn.
		/// </summary>
		public void DrawMiniHelpLine(string[] texts, Color[] colors, int positionY, float transition)
		{
			if(texts.Length != colors.Length)
				return;

			// Total width is the sum of the word widths plus 24 between neighbours: widths 50 and
			// 70 give 144, a box 176 wide, and text starting 72 left of the centre.
			int spaceBetweenColors = 24;

			int totalTextWidth = 0;
			for(int i = 0; i < texts.Length; i++)
			{
				totalTextWidth += (int)GetStringWidth(texts[i], Assets.Fonts.share018, 0.6f);
				totalTextWidth += spaceBetweenColors;
			}
			totalTextWidth -= spaceBetweenColors;

			Vector2 center = new Vector2(helpLineX, positionY);
			Color boxColor = Helpers.fadeColor(new Color(0, 0, 0, 192), transition);
			// The box is 32 wider than the text so it has padding on both sides.
			DrawRoundRectangle(center, totalTextWidth + 32, boxColor, 30);


			Vector2 stringPos = new Vector2(center.X - totalTextWidth / 2, center.Y);

			for(int i = 0; i < texts.Length; i++)
			{
				Color color = Helpers.fadeColor(colors[i], transition);
				// Each word is drawn twice: a black copy offset (2, -1) as a shadow, then the
				// coloured word at (0, -3).
				DrawString(Assets.Fonts.share018, texts[i], stringPos + new Vector2(2, -1), Helpers.fadeColor(Color.Black, transition), 0f, TextAlign.leftCenter, 0.6f);
				DrawString(Assets.Fonts.share018, texts[i], stringPos + new Vector2(0, -3), color, 0f, TextAlign.leftCenter, 0.6f);

				// The advance uses the same measurement as the total, so the words end where the
				// box width predicts.
				stringPos.X += (int)GetStringWidth(texts[i], Assets.Fonts.share018, 0.6f);
				stringPos.X += spaceBetweenColors;
			}
		}

		/// <summary>
		/// Single-colour variant: the box is as wide as the measured text with no padding, and the
		/// text is centred with a black shadow behind it.
		/// </summary>
		public void DrawMiniHelpLine(string text, Color color, int positionY, float transition)
		{
			Vector2 center = new Vector2(helpLineX, positionY);
			float textWidth = GetStringWidth(text, Assets.Fonts.share018, 0.6f);

			Color boxColor = Helpers.fadeColor(new Color(0, 0, 0, 192), transition);
			Color newColor = Helpers.fadeColor(color, transition);

			DrawRoundRectangle(center, (int)textWidth, boxColor, 30);

			DrawString(Assets.Fonts.share018, text, center + new Vector2(2, -2), Helpers.fadeColor(Color.Black, transition), 0f, TextAlign.CenterCenter, 0.6f);
			DrawString(Assets.Fonts.share018, text, center + new Vector2(0, -4), newColor, 0f, TextAlign.CenterCenter, 0.6f);

		}

		#endregion

		#region Helpline
		public void DrawHelpline(string text)
		{
			DrawHelpline(text, 1f);
		}

		/// <summary>
		/// Draws the main help line: a dark box sized to the text, centred at helpLineX and
		/// UI_TOOLTIP1_Y above the bottom of the screen, with rounded caps on both ends and
		/// shadowed yellow text.
		/// </summary>
		public void DrawHelpline(string text, float transition)
		{
			Vector2 topCenter = new Vector2(helpLineX, Constants.optionsData.VideoHeight - Constants.UI_TOOLTIP1_Y);
			float textScale = 1.1f;
			float stringWidth = GetStringWidth(text, Assets.Fonts.accid027, textScale);
			int boxWidth = (int)stringWidth + 60;
			int boxHeight = 38;
			// An even box width makes boxWidth / 2 exact, so the box and both caps line up without
			// a one-pixel gap.
			if(boxWidth % 2 != 0)
				boxWidth++;
			Color boxColor = new Color(0, 0, 0, 192);
			boxColor = Helpers.fadeColor(boxColor, transition);
			Color textShadowColor = Helpers.fadeColor(Color.Black, transition);
			Color textColor = Helpers.fadeColor(new Color(255, 200, 0), transition);

			// The box's top-left corner is half its size up and left of the centre.
			Draw(Sprites.blank, topCenter + new Vector2(boxWidth / -2, boxHeight / -2), boxColor, 0f, new Vector2(0, 0), new Vector2(boxWidth, boxHeight));

			DrawString(Assets.Fonts.accid063, text, topCenter + new Vector2(2, -4), textShadowColor, 0f, TextAlign.CenterCenter, textScale);
			DrawString(Assets.Fonts.accid063, text, topCenter + new Vector2(0, -6), textColor, 0f, TextAlign.CenterCenter, textScale);

			// The left cap is aligned right-centre at the box's left edge; the right cap is the
			// same sprite turned half a turn at the right edge, mirroring it.
			Draw(Sprites.menu.badgeCap40, topCenter + new Vector2(boxWidth / -2, 0), boxColor, 0f, 1f, TextAlign.RightCenter, new Vector2(0, 0));
			Draw(Sprites.menu.badgeCap40, topCenter + new Vector2(boxWidth / 2, 0), boxColor, 3.14159f, 1f, TextAlign.RightCenter, new Vector2(0, 0));
		}
		#endregion

		#region Territory

		public void DrawAvailableTerritory(Vector2 screenPos, float territoryTransition)
		{
			DrawAvailableTerritory(screenPos, territoryTransition, Color.Green);
		}

		/// <summary>
		/// Draws a spinning, pulsing circle marker with a shrinking glow ring underneath;
		/// territoryTransition drives speed, size, colour and sprite choice.
		/// </summary>
		public void DrawAvailableTerritory(Vector2 screenPos, float territoryTransition, Color circleColor)
		{
			// The circle spins ten times faster once the transition has started.
			float circleAngle = territoryTransition > 0f ? Constants.worldTimer * -5f : Constants.worldTimer * -0.5f;
			float scalar = 1.7f + Helpers.Pulse(0.1f, 16f);
			scalar = Helpers.PopLerp(1.2f, 2.5f, scalar, territoryTransition);
			Color originalColor = Helpers.Lerp(Color.White, circleColor, 0.5f + Helpers.Pulse(0.49f, 16f));
			// At transition 0 the colour is the plain circleColor; towards 1 it moves to a pulse
			// between white and circleColor.
			Color color = Helpers.Lerp(circleColor, originalColor, territoryTransition);


			DrawDonutGlow(screenPos, territoryTransition, circleColor);

			// The dotted circle replaces the hover circle only once the transition has fully
			// reached 1.
			SpriteData btnBack = (territoryTransition >= 1f) ? Sprites.menu.dottedCircle32 : Sprites.menu.hoverCircle32;

			// A translucent black copy offset by (2, 2) gives the marker a drop shadow.
			Assets.screenManager.drawmanager.Draw(btnBack, screenPos + new Vector2(2, 2), new Color(0,0,0,192), circleAngle, scalar);
			Assets.screenManager.drawmanager.Draw(btnBack, screenPos, color, circleAngle, scalar);
		}

		/// <summary>
		/// Repeats every half unit of worldTimer: a ring sprite shrinks from 1.5 to 0.1 scale while
		/// its colour goes from Helpers.fadeColor(color) to the full colour, scaled overall by
		/// territoryTransition.
		/// </summary>
		void DrawDonutGlow(Vector2 screenPos, float territoryTransition, Color color)
		{
			float donutTransition = Helpers.Clamp((Constants.worldTimer * 2f) % 1f);
			
			Color donutColor = Helpers.Lerp(Helpers.fadeColor(color), color, donutTransition);
			donutColor = Helpers.fadeColor(donutColor, territoryTransition);
			float donutSize = Helpers.Lerp(1.5f, 0.1f, donutTransition);

			Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, screenPos, donutColor, 0f, donutSize);
		}

		/// <summary>
		/// Draws a red "no" icon bobbing up and down, its scale popping in with
		/// territoryTransition.
		/// </summary>
		public void DrawNegativeSign(Vector2 screenPos, float territoryTransition)
		{
			screenPos.Y += Helpers.Pulse(2f, 8f);
			Color aColor = new Color(255, 60, 60);
			float iconScale = Helpers.PopLerp(0f, 1f, 0.8f, territoryTransition);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.nosign32, screenPos, aColor, 0f, iconScale);
		}

		#endregion

		#region Numbers
		/// <summary>
		/// Draws with full opacity.
		/// </summary>
		public void DrawCivilianRescueBox(Vector2 basePosition, int value)
		{
			DrawCivilianRescueBox(basePosition, value, 1f);
		}

		/// <summary>
		/// Civilian boxes use the generic rescue box with a yellow icon and number.
		/// </summary>
		public void DrawCivilianRescueBox(Vector2 basePosition, int value, float transition)
		{
			DrawGenericRescueBox(basePosition, value, transition, new Color(255, 200, 0));
		}
		/// <summary>
		/// Draws a rounded box 70 wide with the scientist icon on the left and the count to its
		/// right in the research colour.
		/// </summary>
		public void DrawScientistRescueBox(Vector2 basePosition, int value, float transition)
		{
			int boxWidth = 70;
			Color outerBoxColor = new Color(0, 0, 0, 224);
			Color innerBoxColor = new Color(255, 255, 255);
			Color textShadow = new Color(0, 0, 0, 192);
			outerBoxColor = Helpers.fadeColor(outerBoxColor, transition);
			textShadow = Helpers.fadeColor(textShadow, transition);
			innerBoxColor = Helpers.fadeColor(innerBoxColor, transition);

			DrawRoundRectangle(basePosition, boxWidth, textShadow, 30);
			DrawScientistIcon(basePosition + new Vector2(-26, 0));
			
			// InvariantCulture keeps the number's formatting independent of the user's locale.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, value.ToString(CultureInfo.InvariantCulture), basePosition + new Vector2(-10, -5), Constants.RESEARCHCOLOR, 0f, TextAlign.leftCenter, 0.9f);
		}

		/// <summary>
		/// Draws a rounded box 70 wide holding a slightly rocking civilian icon and the count, both
		/// in iconColor faded by transition.
		/// </summary>
		public void DrawGenericRescueBox(Vector2 basePosition, int value, float transition, Color iconColor)
		{
			int boxWidth = 70;
			Color outerBoxColor = new Color(0, 0, 0, 224);
			Color innerBoxColor = new Color(255, 255, 255);
			Color textShadow = new Color(0, 0, 0, 192);
			outerBoxColor = Helpers.fadeColor(outerBoxColor, transition);
			iconColor = Helpers.fadeColor(iconColor, transition);
			textShadow = Helpers.fadeColor(textShadow, transition);
			innerBoxColor = Helpers.fadeColor(innerBoxColor, transition);

			DrawRoundRectangle(basePosition, boxWidth, textShadow, 30);
			Assets.screenManager.drawmanager.Draw(Sprites.civilianIcon, basePosition + new Vector2(-28, 0), iconColor, Helpers.Pulse(0.04f, 4f), 0.9f);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, value.ToString(CultureInfo.InvariantCulture), basePosition + new Vector2(-18, -5), iconColor, 0f, TextAlign.leftCenter, 0.9f);
		}

		/// <summary>
		/// The box is 70 wide or as wide as the text at 0.9 scale, whichever is larger, with the
		/// text centred.
		/// </summary>
		public void DrawGenericNumberBox(Vector2 basePosition, string value, float transition, Color textColor)
		{
			int valueWidth = (int)Assets.screenManager.drawmanager.GetStringWidth(value, Assets.Fonts.din027, 0.9f);
			int boxWidth = Math.Max(70, valueWidth);
			Color outerBoxColor = new Color(0, 0, 0, 224);
			Color textShadow = new Color(0, 0, 0, 192);
			outerBoxColor = Helpers.fadeColor(outerBoxColor, transition);
			textShadow = Helpers.fadeColor(textShadow, transition);
			textColor = Helpers.fadeColor(textColor, transition);

			DrawRoundRectangle(basePosition, boxWidth, textShadow, 30);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, value, basePosition + new Vector2(-1, -5), textColor, 0f, TextAlign.CenterCenter, 0.9f);

		}

		/// <summary>
		/// Draws a box centred on basePosition of the given width and height with a round cap
		/// sprite on each end; heights up to 30 use the 30-pixel cap, taller boxes the 40-pixel
		/// cap, each with its own one-pixel vertical nudge.
		/// </summary>
		public void DrawRoundRectangle(Vector2 basePosition, int boxWidth, Color boxColor, int height)
		{
			int boxHeight = height;
			
			SpriteData roundCap;
			Vector2 spriteAdjustLeft = new Vector2(0,0);
			Vector2 spriteAdjustRight = new Vector2(0,0);

			if(boxHeight <= 30)
			{
				roundCap = Sprites.menu.badgeCap30;
				spriteAdjustLeft = new Vector2(0, 0);
				spriteAdjustRight = new Vector2(0, 1);

			}
			else
			{
				roundCap = Sprites.menu.badgeCap40;
				spriteAdjustLeft = new Vector2(0, 1);
				spriteAdjustRight = new Vector2(0, 0);
			}

			// Top-left corner of the box body, half its size up and left of the centre.
			Vector2 bgPosition = basePosition + new Vector2(boxWidth / -2, boxHeight / -2);

			Assets.screenManager.drawmanager.Draw(Sprites.blank, bgPosition, boxColor, 0f, new Vector2(0, 0), new Vector2(boxWidth, boxHeight));

			int w = roundCap.rectangle.Width;

			// The left cap's top-left corner is placed one cap width left of the body.
			Assets.screenManager.drawmanager.Draw(roundCap, bgPosition + new Vector2(-w, -1) + spriteAdjustLeft, boxColor, 0f, 1f, TextAlign.leftTop, new Vector2(0, 0));
			// Turning half a turn about its top-left origin flips the sprite up and left, so
			// placing that origin at (boxWidth + w, boxHeight) lands the mirrored cap flush on the
			// body's right side.
			Assets.screenManager.drawmanager.Draw(roundCap, bgPosition + new Vector2(boxWidth + w, boxHeight) + spriteAdjustRight, boxColor, 3.1416f, 1f, TextAlign.leftTop, new Vector2(0, 0));

		}
		#endregion

		#region SignatureLine
		/// <summary>
		/// Draws a signature field: a blinking cross, a line, an optional printed name, and a
		/// signature image revealed left to right by signatureTransition.
		/// </summary>
		public void DrawSignatureLine(Vector2 leftTopPosition, bool isHovering, float signatureTransition, float fadeTransition, string playerName = null)
		{

			Color drawColor = Helpers.fadeColor(Color.Black, fadeTransition);
			Color onColor = new Color(20, 20, 90);
			Color signatureColor;

			float yOff = 0f;
			
			// Three states: already signing shows the signature in ink colour; hovering shows a
			// faint pulsing preview with a bobbing offset; otherwise the signature is fully
			// transparent.
			if(signatureTransition > 0f)
			{
				signatureColor = Helpers.fadeColor(onColor, fadeTransition);
			}
			else if(isHovering)
			{
				yOff = Helpers.Pulse(2f, 12f);
				signatureColor = Helpers.Lerp(Helpers.fadeColor(onColor, 0.05f), Helpers.fadeColor(onColor, 0.2f), 0.5f + Helpers.Pulse(0.49f, 6f));
				// Forcing 0.99 while hovering shows almost the whole signature as the preview and
				// keeps the value below 1, so the glow and blinking cross stay visible.
				signatureTransition = 0.99f;
			}
			else
			{
				signatureColor = new Color(0,0,0,0);
			}




			const int signOffsetY = 42;
			Vector2 textPos =  leftTopPosition + new Vector2(0, signOffsetY);

			// While not fully signed, a pulsing white glow rectangle highlights the field.
			if(signatureTransition < 1f)
			{
				Vector2 targetPos = leftTopPosition + new Vector2(-32, -8);
				targetPos.Y += Helpers.Pulse(1f, 12f);
				Color erasedColor = Helpers.Lerp(new Color(255, 255, 255, 128), new Color(255, 255, 255, 255), 0.5f + Helpers.Pulse(0.49f, 6f));
				Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, targetPos, erasedColor, 0f, new Vector2(0,0), new Vector2(314, 70));

			}
			
			// draw cross
			if((int)(Constants.worldTimer * 6) % 2 == 0 && signatureTransition < 1f || signatureTransition >= 1f)
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "X", textPos + new Vector2(0, 2), drawColor, 0f, TextAlign.leftBottom, 0.6f);
			
			// draw sign line
			Vector2 linePos = textPos + new Vector2(14, 0);
			Assets.screenManager.drawmanager.Draw(Sprites.blank, linePos, drawColor, 0f, new Vector2(0,0), new Vector2(230, 1));
			
			// draw player name
			if(playerName != null)
			{
				Vector2 namePos = leftTopPosition + new Vector2(16, 47);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, playerName, namePos,  drawColor, 0f, TextAlign.leftTop, 0.55f);
			}

			// draw signature itself
			Vector2 pos = linePos + new Vector2(0, -signOffsetY + yOff);
			// Width of source rectangle to show; the sub-rectangle is cropped to it so the
			// signature appears from the left as the transition grows.
			int signWidth = (int)Helpers.Lerp(0f, Sprites.menu.signature.rectangle.Width, signatureTransition);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.signature.rectangle.X, Sprites.menu.signature.rectangle.Y, Sprites.menu.signature.rectangle.X + signWidth,
				Sprites.menu.signature.rectangle.Y + Sprites.menu.signature.rectangle.Height,
				Sprites.menu.signature, pos, signatureColor, 0f, 1f, new Vector2(0,0), new Vector2(0,0));

			
			
		}
		#endregion

		#region Vignette
		/// <summary>
		/// Stretches the vignette sprite over the whole screen in half-transparent black.
		/// </summary>
		public void DrawVignette()
		{
			Draw(Sprites.vignette, new Vector2(0,0), new Color(0,0,0,128), 0f, new Vector2(0,0), new Vector2(Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight));
		}

		#endregion

		#region Supplies
		/// <summary>
		/// Draws the supply counter without its "AVAILABLE SUPPLIES:" label.
		/// </summary>
		public void DrawSupplies(int amount)
		{
			DrawSupplies(amount, 0f);

		}

		/// <summary>
		/// Draws the scientist count in the top-right corner and a tooltip while the mouse is
		/// inside the box passed to Helpers.IsPointInBox.
		/// </summary>
		public void DrawScientists(int amount)
		{
			int w = Constants.optionsData.VideoWidth;
			// The counter block sits 100 pixels left of the right screen edge and 3 below the top;
			// the icon is drawn 12 left and 13 down from there.
			Vector2 topRight = new Vector2(w - 100, 3);

			Vector2 spritePos = topRight + new Vector2(-12, 13);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.iconcircle, spritePos, Constants.RESEARCHCOLOR, 0f, 1.1f);
			Assets.screenManager.drawmanager.Draw(Sprites.scientistIcon, spritePos, Color.White, 0f, 0.9f);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, amount.ToString(CultureInfo.InvariantCulture), topRight + new Vector2(5, -3), Color.White, 0f, TextAlign.leftTop, 0.8f);

			Point rightCorner = new Point((int)spritePos.X - 16, (int)spritePos.X + 50);
			int bottomY = 0;
			int topY = Constants.SUPPLYBAR_HEIGHT - 5;
			Point mouse = Assets.screenManager.inputmanager.MousePos;
			if(Helpers.IsPointInBox(rightCorner.X, rightCorner.Y, bottomY, topY, mouse.X, mouse.Y))
			{
				Assets.screenManager.drawmanager.DrawTooltip(new string[]{"Scientists rescued"});
			}
		}

		/// <summary>
		/// Draws the supply icon and count in the top-right corner; the label to its left is drawn
		/// only while tagTransition is above 0 and fades with it.
		/// </summary>
		public void DrawSupplies(int amount, float tagTransition)
		{
			int w = Constants.optionsData.VideoWidth;
			Vector2 topRight = new Vector2(w - 100, 3);

			Vector2 spritePos = topRight + new Vector2(-12, 13);
			DrawSupplyIcon(spritePos);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, amount.ToString(CultureInfo.InvariantCulture), topRight + new Vector2(5, -3), Color.White, 0f, TextAlign.leftTop, 0.8f);

			if(tagTransition > 0f)
			{
				Color tagColor = Helpers.fadeColor(Color.White, tagTransition);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "AVAILABLE SUPPLIES:", topRight + new Vector2(-36, 0), tagColor, 0f, TextAlign.RightTop, 0.7f);
			}
		}

		/// <summary>
		/// Layers the supply icon over a circle in SUPPLYCOLOR at the same position.
		/// </summary>
		public void DrawSupplyIcon(Vector2 iconPos)
		{
			Assets.screenManager.drawmanager.Draw(Sprites.menu.iconcircle, iconPos, Constants.SUPPLYCOLOR, 0f, 1f);
			Assets.screenManager.drawmanager.Draw(Sprites.geoscape.supplyIcon, iconPos, Color.White, 0f, 1f);
		}

		public void DrawScientistIcon(Vector2 iconPos)
		{
			DrawScientistIcon(iconPos, 1f);
		}

		/// <summary>
		/// Layers a slowly rotating scientist icon over a circle in the research colour, both faded
		/// by transition.
		/// </summary>
		public void DrawScientistIcon(Vector2 iconPos, float transition)
		{
			Color iconCircleColor = Helpers.fadeColor(Constants.RESEARCHCOLOR, transition);
			Color iconColor = Helpers.fadeColor(Color.White, transition);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.iconcircle, iconPos, iconCircleColor, 0f, 1f);
			Assets.screenManager.drawmanager.Draw(Sprites.scientistIcon, iconPos, iconColor, Constants.worldTimer * -0.5f, 0.85f);
		}
		#endregion

		#region Photo

		/// <summary>
		/// Draws a photo: background and frame, the sprite inset by 20 pixels, frayed edges, then
		/// the four corner pieces on top; photos entirely off the top or bottom of the screen are
		/// skipped.
		/// </summary>
		public void DrawPhoto(Vector2 topLeftCorner, SpriteData sprite)
		{
			if(!DoPhotoSanityCheck(topLeftCorner))
				return;
			
			DrawPhotoOutline(topLeftCorner);

			Draw(sprite, topLeftCorner + new Vector2(20, 20), Color.White, 0f, 1f, TextAlign.leftTop, new Vector2(0, 0));

			DrawPhotoEdges(topLeftCorner);

			DrawPhotoCorners(topLeftCorner);
		}

		/// <summary>
		/// Same layering as the SpriteData overload, but moves and draws the caller's Sprite
		/// directly instead of using the pool, so only its position is set here.
		/// </summary>
		public void DrawPhoto(Vector2 topLeftCorner, Sprite spriteImage)
		{
			if(!DoPhotoSanityCheck(topLeftCorner))
				return;
			
			DrawPhotoOutline(topLeftCorner);

			spriteImage.Position = topLeftCorner + new Vector2(20f, 20f);
			Assets.screenManager.App.Draw(spriteImage);

			DrawPhotoEdges(topLeftCorner);
			
			DrawPhotoCorners(topLeftCorner);
		}

		/// <summary>
		/// Places a corner piece 18 pixels in from each photo corner, each turned by roughly a
		/// quarter turn more than the previous so it faces its own corner.
		/// </summary>
		void DrawPhotoCorners(Vector2 topLeftCorner)
		{
			Color col = new Color(120, 110, 95);
			Draw(Sprites.menu.photoCorner, topLeftCorner + new Vector2(18, 18), col, 0.05f, 1.2f);
			Draw(Sprites.menu.photoCorner, topLeftCorner + new Vector2(Constants.PHOTOWIDTH-18, 18), col, -1.50f, 1.2f);
			Draw(Sprites.menu.photoCorner, topLeftCorner + new Vector2(18, Constants.PHOTOHEIGHT-18), col, +1.53f, 1.2f);
			Draw(Sprites.menu.photoCorner, topLeftCorner + new Vector2(Constants.PHOTOWIDTH-18, Constants.PHOTOHEIGHT-18), col, 3.14f, 1.2f);
		}

		/// <summary>
		/// Returns false when the photo lies entirely above the screen (its bottom edge above 0) or
		/// entirely below it (its top edge past the video height).
		/// </summary>
		bool DoPhotoSanityCheck(Vector2 topLeftCorner)
		{
			if(topLeftCorner.Y + Constants.PHOTOHEIGHT < 0)
				return false;

			if(topLeftCorner.Y > Constants.optionsData.VideoHeight)
				return false;

			return true;
		}

		/// <summary>
		/// Draws a translucent dark backing one pixel larger than the photo, then the grey photo
		/// body.
		/// </summary>
		void DrawPhotoOutline(Vector2 topLeftCorner)
		{
			Assets.screenManager.drawmanager.Draw(Sprites.blank, topLeftCorner + new Vector2(-1, -1), new Color(0,0,0,128), 0f, new Vector2(0, 0), new Vector2(554, Constants.PHOTOHEIGHT+2));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, topLeftCorner, new Color(160, 160, 160), 0f, new Vector2(0, 0), new Vector2(Constants.PHOTOWIDTH, Constants.PHOTOHEIGHT));
		}

		/// <summary>
		/// Frays both the outer photo border and the border of the 512 by 256 image area inset by
		/// 20 pixels.
		/// </summary>
		void DrawPhotoEdges(Vector2 topLeftCorner)
		{
			Color photoEdge = new Color(255, 255, 255, 128);
			DrawFrayedEdges(topLeftCorner.X, topLeftCorner.Y, Constants.PHOTOWIDTH, Constants.PHOTOHEIGHT, photoEdge);

			Color imageEdge = new Color(190, 150, 60, 128);
			DrawFrayedEdges(topLeftCorner.X + 20, topLeftCorner.Y + 20, 512, 256, imageEdge);
		}

		/// <summary>
		/// Inserts line breaks so each line's measured width stays under _width, keeping the
		/// existing newlines; null gives null and an empty string gives an empty string.
		/// </summary>
		public string StringWrap(string _text, int _width, Assets.Fonts fontname, float fontSize)
		{
			// If no text was given, return null
			if(_text == null)
				return null;

			// Split the string into paragraphs by new lines
			string[] paragraphs = _text.Split(new char[] { '\n' });
			String strLine = string.Empty;

			// For each paragraph, test if a new line is needed.
			for(int i = 0; i < paragraphs.Length; i++)
			{
				Vector2 strSize = new Vector2(0, 0);

				// Split the line into words
				string[] words = paragraphs[i].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

				// Loop though all the words.
				for(int w = 0; w < words.Length; w++)
				{
					// Test if adding another word will make the paragraph 
					// too long, If so add a new line.
					strSize.X += GetStringWidth(words[w] + " ", fontname, fontSize);

					// A word is never split: one wider than _width on its own is moved to a new
					// line and kept whole, and if it is the first word the result begins with an
					// empty line.
					if(strSize.X < _width)
					{
						strLine = strLine + words[w] + " ";
					}
					else
					{
						// first remove any trailing spaces, then add a new line
						strLine = strLine.TrimEnd(new char[] { ' ' }) + "\n";

						// The new line's running width starts from the word that did not fit.
						strSize = new Vector2(0, 0);
						strSize.X += GetStringWidth(words[w] + " ", fontname, fontSize);
						strLine = strLine + words[w] + " ";
					}
				}

				// Add a new line after each paragraph apart from the last paragraph.
				if(i < paragraphs.Length - 1)
				{
					strLine = strLine + "\n";
				}
			}
			// Lines that were not broken keep their trailing space.
			return (strLine);
		}

		/// <summary>
		/// Returns a character's position within the string, taken from a new String2D at the
		/// font's natural size and multiplied by fontSize; the shared scratchString is not touched.
		/// </summary>
		public Vector2 GetCharacterPosition(string str, int index, Assets.Fonts fontName, float fontSize)
		{
			String2D strObject = new String2D();
			strObject.Text = str;
			strObject.Font = Assets.fonts[(int)fontName];
			Vector2 v = strObject.GetCharacterPos((uint)index);
			v.X *= fontSize;
			v.Y *= fontSize;
			return v;
		}

		/// <summary>
		/// Hit-tests a point against a drawn string: returns the index of the character whose
		/// scaled position, offset by strPos, is nearest to targetPosition, or -1 for an empty
		/// string.
		/// </summary>
		public int GetCharacterPosition(string str, Vector2 strPos, Vector2 targetPosition, Assets.Fonts fontName, float fontSize)
		{
			if(string.IsNullOrEmpty(str))
				return -1;

			// Only characters within a squared distance below 999 (about 31.6 pixels) can match;
			// when none is that close the result is -1.
			float minDist = 999f;
			int minChar = -1;
			for(int i = 0; i < str.Length; i++)
			{
				scratchString.Text = str;
				scratchString.Font = Assets.fonts[(int)fontName];
				Vector2 v = scratchString.GetCharacterPos((uint)i);
				v.X *= fontSize;
				v.Y *= fontSize;
			
				// add the line offset, since we are always drawing the string 28px too high
				v.Y += 28;
				Vector2 cPos = strPos + v;
				// Positions are truncated to integers before the squared distance is computed.
				float dist = Helpers.GetDistanceSquared((int)targetPosition.X, (int)targetPosition.Y, (int)cPos.X, (int)cPos.Y);
				if(dist < minDist)
				{
					minDist = dist;
					minChar = i;
				}
			}

			return minChar;
		}
		#endregion

		#region Generic Screen

		#region Medals
		/// <summary>
		/// Draws a medal with a pulsing glow, a slightly rocking icon, its initial letter with
		/// pulsing alpha and its name beneath; any value other than Bronze or Silver is drawn as
		/// gold.
		/// </summary>
		public void DrawMedal(Medal medalType, Vector2 position)
		{
			Color textColor;
			string shortText;
			string text;
			
			if(medalType == Medal.Bronze)
			{
				textColor = new Color(192, 135, 0);
				shortText = "B";
				text = "BRONZE";
			}
			else if(medalType == Medal.Silver)
			{
				textColor = new Color(192, 192, 192);
				shortText = "S";
				text = "SILVER";
			}
			else
			{
				// Gold
				textColor = new Color(255, 240, 95);
				shortText = "G";
				text = "GOLD";
			}

			Draw(Sprites.particles.glow16, position, textColor, 0f, 6f + Helpers.Pulse(1f, 8f));

			float iconRot = Helpers.Pulse(0.03f, 4f);

			Draw(Sprites.medal, position, textColor, iconRot, 1f);
			// The letter's alpha pulses between 80 and 160.
			float textAlpha = Helpers.Lerp(80f, 160f, 0.5f + Helpers.Pulse(0.49f, 4f));
			DrawString(Assets.Fonts.dustismo027, shortText, position + new Vector2(0, -4), new Color(255, 255, 255, (byte)textAlpha), iconRot, TextAlign.CenterCenter, 0.9f);
			DrawString(Assets.Fonts.share018, text, position + new Vector2(0, 40), new Color(0, 0, 0, 112), 0f, TextAlign.CenterCenter, 0.6f);
		}
		#endregion

		#region Tooltip
		/// <summary>
		/// Places the tooltip 14 pixels right of and 28 below the mouse, in white text on the
		/// default tooltip colour.
		/// </summary>
		public void DrawTooltip(params string[] text)
		{
			DrawTooltip(Assets.screenManager.inputmanager.MousePos.X + 14, Assets.screenManager.inputmanager.MousePos.Y + 28, text, null, Constants.TOOLTIPCOLOR, 1f);
		}

		public void DrawTooltip(string[] text, Color color, float transition)
		{
			DrawTooltip(Assets.screenManager.inputmanager.MousePos.X + 14, Assets.screenManager.inputmanager.MousePos.Y + 28, text, null, color, transition);
		}

		public void DrawTooltip(float posX, float posY, string[] text, object[] args, Color bgColor, float transition)
		{
			DrawTooltip(posX, posY, text, args, Color.White, bgColor, transition);
		}

		/// <summary>
		/// Draws a multi-line tooltip at the given point: each line is formatted with args, the box
		/// is sized to the widest line, moved back on screen if needed, and drawn as glow, border,
		/// background and text.
		/// </summary>
		public void DrawTooltip(float posX, float posY, string[] text, object[] args, Color txtColor, Color bgColor, float transition)
		{
			int x = (int)posX;
			int y = (int)posY;
			int ybuffer = 17; // two px more for shadow alignment
			int height = 0;
			int width = 0;
			Color color1 = Helpers.fadeColor(new Color(0, 0, 0, 160), transition);
			Color txtColorFade = Helpers.fadeColor(txtColor, transition);
			Color bgColorFade = Helpers.fadeColor(bgColor, transition);

			float maxTextWidth = 0f;
			// With no args, an empty array is used; a line containing a placeholder such as "{0}"
			// then fails to format and is shown as written.
			if(args == null)
				args = new object[0];
			string[] actualText = new string[text.Length];
			for(int i = 0; i < text.Length; i++)
			{
				string str = string.Empty;
				try
				{
					// Any exception from formatting is caught, so a malformed line never stops the
					// tooltip from being drawn.
					str = string.Format(text[i], args);
				}
				catch
				{
					//If string.format fails, just draw the unformatted text
					str = text[i];
				}
				actualText[i] = str;
			}
			for(int i = 0; i < actualText.Length; i++)
			{
				float w = GetStringWidth(actualText[i], Assets.Fonts.share018, 0.6f);
				if(w > maxTextWidth)
					maxTextWidth = w;
			}
			maxTextWidth = (int)maxTextWidth;
			// Width is the widest line plus 6 pixels of padding on each side.
			width = (int)maxTextWidth + 6 * 2;
			height = 24;
			// Height is 24 for the first line plus 17 per extra line: three lines give 58.
			if(text.Length > 0)
				height += ((text.Length-1) * ybuffer);

			// The box is first pushed off negative coordinates, then pulled back from the right
			// and bottom edges with a 2-pixel margin, so the right and bottom rules win when both
			// apply.
			if(x < 0)
				x = 0;
			if(y < 0)
				y = 0;
			if(x + width + 2 > Constants.optionsData.VideoWidth)
				x = Constants.optionsData.VideoWidth - width - 2;
			if(y + height + 2 > Constants.optionsData.VideoHeight)
				y = Constants.optionsData.VideoHeight - height - 2;


			// The glow extends 16 pixels beyond the box on every side.
			Draw(Sprites.menu.glowRectangle, new Vector2(x-16, y-16), color1, 0f, new Vector2(0,0), new Vector2(width + 16*2, height + 16*2));
			DrawBorder(x, y, width, height, txtColorFade);

			
			Draw(Sprites.blank, new Vector2(x, y), bgColorFade, 0f, new Vector2(0,0), new Vector2(width, height));
			int pos = 0;
			for(int i = 0; i < text.Length; i++)
			{
				// Lines are drawn 17 pixels apart from the top of the box, 6 pixels in from its
				// left edge.
				DrawString(Assets.Fonts.share018, actualText[i], new Vector2(x + 6, y + pos), txtColorFade, 0f, TextAlign.leftTop, 0.6f);
				pos += ybuffer; 
			}
		}

		/// <summary>
		/// Draws a flat paper rectangle in the given colour with frayed edges whose darkness
		/// follows the paper colour's alpha.
		/// </summary>
		public void DrawPaper(float topLeftX, float topLeftY, float width, float height, Color color)
		{
			Color paperColor = Helpers.fadeColor(new Color(0, 0, 0, 128), color.A / 255f);

			// draw paper
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(topLeftX, topLeftY), color, 0f, new Vector2(0,0), new Vector2(width, height));
			DrawFrayedEdges(topLeftX, topLeftY, width, height, paperColor);
		}

		/// <summary>
		/// Draws an edge strip along each side, starting from a corner and running in the given
		/// direction, then a corner sprite aligned into each corner of the rectangle.
		/// </summary>
		public void DrawFrayedEdges(float topLeftX, float topLeftY, float width, float height, Color edgeColor)
		{
			Vector2 pos = new Vector2(topLeftX, topLeftY);
			Vector2 pos2 = new Vector2(topLeftX+width, topLeftY);
			Vector2 pos3 = new Vector2(topLeftX, topLeftY+height);
			Vector2 pos4 = new Vector2(topLeftX+width, topLeftY+height);

			DrawPaperEdge(pos, Cardinal.east, width, edgeColor);
			DrawPaperEdge(pos4, Cardinal.west, width, edgeColor);
			DrawPaperEdge(pos3, Cardinal.north, height, edgeColor);
			DrawPaperEdge(pos2, Cardinal.south, height, edgeColor);

			Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerNW, pos, edgeColor, 0f, 1f, TextAlign.leftTop, new Vector2(0, 0));
			Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerNE, pos2, edgeColor, 0f, 1f, TextAlign.RightTop, new Vector2(0, 0));
			Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerSW, pos3, edgeColor, 0f, 1f, TextAlign.leftBottom, new Vector2(0, 0));
			Assets.screenManager.drawmanager.Draw(Sprites.paper.cornerSE, pos4, edgeColor, 0f, 1f, TextAlign.RightBottom, new Vector2(0, 0));
		}

		/// <summary>
		/// Tiles the edge sprite along the given length in panels of 512 pixels, with the last
		/// panel cropped to the remainder; a length of 1200 gives three panels.
		/// </summary>
		void DrawPaperEdge(Vector2 position, Cardinal direction, float length, Color color)
		{
			float rot = 0f;
			float adjustX = 0f;
			float adjustY = 0f;
			
			if(direction == Cardinal.east)
				rot = 0f;
			else if(direction == Cardinal.west)
				rot = 3.1416f;
			else if(direction == Cardinal.north)
				rot = 1.57f;
			else if(direction == Cardinal.south)
				rot = -1.57f;
			
			// The counter starts at the number of panels as a fraction and counts down by one, so
			// the loop ends once the fractional remainder has been drawn.
			for(float numberOfPanels = length / 512; numberOfPanels > 0f; numberOfPanels--)
			{
				// A full 512-pixel panel while at least one whole panel remains, otherwise the
				// fraction left; the source rectangle is cropped to this width.
				int panelLength = (int)Helpers.Lerp(0, 512, Math.Min(1f, numberOfPanels));
				
				Assets.screenManager.drawmanager.Draw(Sprites.paper.line1.rectangle.X, Sprites.paper.line1.rectangle.Y,
					Sprites.paper.line1.rectangle.X + panelLength, Sprites.paper.line1.rectangle.Y + Sprites.paper.line1.rectangle.Height,
					Sprites.paper.line1, position + new Vector2(adjustX, adjustY),
					color, rot, 1f, new Vector2(0,0), new Vector2(0, 0));

				// Each panel starts 512 pixels further along the edge in its direction.
				if(direction == Cardinal.east)
					adjustX += 512f;
				else if(direction == Cardinal.west)
					adjustX -= 512f;
				else if(direction == Cardinal.north)
					adjustY -= 512f;
				else if(direction == Cardinal.south)
					adjustY += 512f;
			}
		}
		
		/// <summary>
		/// Draws a one-pixel outline just outside the rectangle: full-width top and bottom lines
		/// including the corners, and left and right lines of the rectangle's height.
		/// </summary>
		public void DrawBorder(int x, int y, int width, int height, Color color)
		{
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(x-1, y-1), color, 0f, new Vector2(0,0), new Vector2(width+2, 1));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(x-1, y+height), color, 0f, new Vector2(0,0), new Vector2(width+2, 1));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(x-1, y), color, 0f, new Vector2(0,0), new Vector2(1, height));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(x+width, y), color, 0f, new Vector2(0,0), new Vector2(1, height));
		}

		/// <summary>
		/// Draws a circular close button: hovering swaps the yellow mark on a clear background for
		/// a black mark on a yellow circle, sized by buttonTransition and faded by
		/// screenTransition.
		/// </summary>
		public void DrawCloseButton(Vector2 position, bool isHovering, float buttonTransition, float screenTransition)
		{

			Color drawColor = (isHovering) ? Color.Black : new Color(255, 200, 0);
			Color bgColor = (isHovering) ? new Color(255, 200, 0) : new Color(0,0,0,0);

			drawColor = Helpers.fadeColor(drawColor, screenTransition);
			bgColor = Helpers.fadeColor(bgColor, screenTransition);

			float imageSize = Helpers.Lerp(0.7f, 1f, buttonTransition);
			float bgSize = Helpers.PopLerp(0.6f, 1.5f, 1.2f, buttonTransition);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.iconcircle, position, bgColor, 0f, bgSize);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.xmark24, position, drawColor, 0f, imageSize);
		}

		/// <summary>
		/// Draws stars centred on pos: every five stars are grouped into one badge, drawn first,
		/// followed by the remaining single stars; nothing is drawn for zero or less.
		/// </summary>
		public void DrawMissionStars(Vector2 pos, int amount, Color color, bool drawShadow)
		{
			if(amount <= 0)
				return;

			int spriteScalar = 16;

			int singleStars = amount % 5;
			int fiveStarBadges = amount / 5;


			// Each icon takes 16 pixels: 13 stars give 2 badges and 3 singles, 5 icons and 80
			// pixels, with the first centre 32 pixels left of pos.
			int starsWidth = (singleStars + fiveStarBadges) * spriteScalar;

			Vector2 starPos = pos + new Vector2(-starsWidth / 2 + spriteScalar / 2, 0);
			for(int i = 0; i < singleStars + fiveStarBadges; i++)
			{
				SpriteData star;
				float starScale;
				if(i < fiveStarBadges)
				{ 
					star = Sprites.menu.star_five;
					starScale = 0.85f;
				}
				else
				{
					star = Sprites.menu.star;
					starScale = 1f;
				}

				if(drawShadow)
					Draw(star, starPos + new Vector2(2, 2), Color.Black, 0f, 1f);
				Draw(star, starPos, color, 0f, starScale);

				starPos.X += spriteScalar;
			}
		}
		#endregion

		#region Buttons

		/// <summary>
		/// Uses the idle colour and a hover colour that pulses between two yellows, always drawing
		/// the button's name.
		/// </summary>
		public void DrawFramedButton(MenuButton button, Vector2 offset, float transition)
		{
			Color hover = Helpers.Lerp(new Color(255, 190, 0), new Color(255, 210, 0), 0.5f + Helpers.Pulse(0.49f, 12));
			DrawFramedButton(button, offset, true, Constants.UI_BUTTONIDLE, hover, transition);
		}

		public void DrawFramedButton(MenuButton button, Vector2 offset, bool drawName, Color buttonIdle, Color buttonHover)
		{
			Color hover = Helpers.Lerp(new Color(255, 190, 0), new Color(255, 210, 0), 0.5f + Helpers.Pulse(0.49f, 12));
			DrawFramedButton(button, offset, true, Constants.UI_BUTTONIDLE, hover, 1f);
		}

		/// <summary>
		/// Draws a menu button: colours and text scale blend from idle to hover by the button's
		/// HoverTransition, then the framed body, a shadow, a highlight and the shadowed name are
		/// drawn at the button position plus offset.
		/// </summary>
		public void DrawFramedButton(MenuButton button, Vector2 offset, bool drawName, Color buttonIdle, Color buttonHover, float transition)
		{
			Color buttonColor = Helpers.Lerp(buttonIdle, buttonHover, button.HoverTransition);
			Color textColor = Helpers.Lerp(new Color(255, 200, 0), new Color(0, 64, 0), button.HoverTransition);
			Color textShadow = Helpers.Lerp(new Color(0, 0, 0, 128), new Color(0, 0, 0, 0), button.HoverTransition);
			buttonColor = Helpers.fadeColor(buttonColor, transition);
			textColor = Helpers.fadeColor(textColor, transition);
			textShadow = Helpers.fadeColor(textShadow, transition);
			float textScale = Helpers.Lerp(0.8f, 0.83f, button.HoverTransition);

			Vector2 pos = new Vector2(button.PositionX, button.PositionY);
			pos += offset;

			DrawFramedButton(pos.X, pos.Y, button.Width, buttonColor, transition);
			// The shadow hangs from the bottom-left corner and the highlight from the top-right,
			// both 2 pixels inside the button's height.
			Draw(Sprites.menu.buttonShadow, new Vector2(button.PositionX - button.Width / 2, button.PositionY + button.Height / 2 - 2) + offset, new Color(0,0,0,96), 0f, 1f, TextAlign.leftBottom, new Vector2(0, 0));
			Draw(Sprites.menu.buttonHighlight, new Vector2(button.PositionX + button.Width / 2, button.PositionY - button.Height / 2 + 2) + offset, new Color(255,255,255,128), 0f, 1f, TextAlign.RightTop, new Vector2(0, 0));

			if(drawName)
			{
				Vector2 textPos = new Vector2(pos.X + 2, pos.Y - 5);
				DrawString(Assets.Fonts.din027, button.name, textPos + new Vector2(2, 2), textShadow, 0f, TextAlign.CenterCenter, textScale);
				DrawString(Assets.Fonts.din027, button.name, textPos, textColor, 0f, TextAlign.CenterCenter, textScale);

			}
		}

		/// <summary>
		/// Draws a horizontally stretchable framed button from its centre: left and right end
		/// pieces cut from the frame and button sprites, with a stretched middle when the width is
		/// larger than the button sprite.
		/// </summary>
		public void DrawFramedButton(float _centerX, float _centerY, float _width, Color buttonColor, float transition)
		{
			int centerX = (int)_centerX;
			int centerY = (int)_centerY;
			int width = (int)_width;

			int buttonHeight = Sprites.menu.modebutton.rectangle.Height;
			Color frameColor = Helpers.fadeColor(Color.White, transition);
			buttonColor = Helpers.fadeColor(buttonColor, transition);

			Point topleft = new Point(centerX + width / -2, centerY + buttonHeight / -2);
			// Ends are at most 48 pixels wide, or half the width for narrow buttons, so the two
			// ends never overlap.
			int sideWidth = Math.Min(width / 2, 48);
			// we need these special x coords for the right parts
			Vector2 topleft1 = new Vector2(topleft.X, topleft.Y);
			// The right end starts sideWidth pixels before the right edge.
			Vector2 topleft2 = new Vector2(topleft.X + width - sideWidth, topleft.Y);

			// Width 200 with a 128-pixel sprite gives 48-pixel ends and a middle of 104 starting
			// 48 in; at or below the sprite width there is no middle and the ends meet.
			if(width > Sprites.menu.modebutton.rectangle.Width)
			{
				int middleWidth = width - sideWidth*2;

				// draw middle part
				Draw(Sprites.menu.modeframeMiddle, new Vector2(topleft.X + sideWidth, topleft.Y), frameColor, 0f, new Vector2(0,0), new Vector2(middleWidth, buttonHeight));
				Draw(Sprites.menu.modebuttonMiddle, new Vector2(topleft.X + sideWidth, topleft.Y), buttonColor, 0f, new Vector2(0,0), new Vector2(middleWidth, buttonHeight));
			}

			// draw left and right side
			Draw(Sprites.menu.modeframe.rectangle.X, Sprites.menu.modeframe.rectangle.Y,
			Sprites.menu.modeframe.rectangle.X + sideWidth , Sprites.menu.modeframe.rectangle.Y + Sprites.menu.modeframe.rectangle.Height,
			Sprites.menu.modeframe, topleft1, frameColor, 0f, 1f,
			new Vector2(0, 0), new Vector2(0, 0));

			Draw(Sprites.menu.modebutton.rectangle.X, Sprites.menu.modebutton.rectangle.Y,
			Sprites.menu.modebutton.rectangle.X + sideWidth, Sprites.menu.modebutton.rectangle.Y + Sprites.menu.modebutton.rectangle.Height,
			Sprites.menu.modebutton, topleft1, buttonColor, 0f, 1f,
			new Vector2(0, 0), new Vector2(0, 0));

			// The rightmost sideWidth pixels of the source are used for the right end; this column
			// comes from modebutton's rectangle and is also used for modeframe, so both sprites
			// need the same X and width on their sheets.
			int rightXCoord = Sprites.menu.modebutton.rectangle.X + Sprites.menu.modebutton.rectangle.Width - sideWidth;
			Draw(rightXCoord, Sprites.menu.modeframe.rectangle.Y,
			rightXCoord + sideWidth, Sprites.menu.modeframe.rectangle.Y + Sprites.menu.modeframe.rectangle.Height,
			Sprites.menu.modeframe, topleft2, frameColor, 0f, 1f,
			new Vector2(0, 0), new Vector2(0, 0));

			Draw(rightXCoord, Sprites.menu.modebutton.rectangle.Y,
			rightXCoord + sideWidth, Sprites.menu.modebutton.rectangle.Y + Sprites.menu.modebutton.rectangle.Height,
			Sprites.menu.modebutton, topleft2, buttonColor, 0f, 1f,
			new Vector2(0, 0), new Vector2(0, 0));
		}

		#endregion

		#region Text
		/// <summary>
		/// Draws pieces of text in different colours as one line centred on position, each piece
		/// outlined in black; colors must have at least as many entries as textLines.
		/// </summary>
		public void DrawColoredText(Vector2 position, string[] textLines, Color[] colors, Assets.Fonts font, float size)
		{
			string concatText = string.Empty;
			for(int i = 0; i < textLines.Length; i++)
			{
				concatText += textLines[i];
			}
			// The total is measured on the joined text, then each piece advances the pen by its
			// own measured width.
			float totalWidth = GetStringWidth(concatText, font, size);
			Vector2 currentTextPos = position + new Vector2(-totalWidth / 2, 0);

			for(int i = 0; i < textLines.Length; i++)
			{
				DrawStringOutline(font, textLines[i], currentTextPos, colors[i], Color.Black, 0f, TextAlign.leftCenter, size);
				currentTextPos.X += GetStringWidth(textLines[i], font, size);
			}

		}
		#endregion

		/// <summary>
		/// Layers a black glow, a black ring, a UI-coloured disc and a black arrow turned by
		/// iconAngle, all centred on iconPos.
		/// </summary>
		public void DrawArrowCircle(Vector2 iconPos, float iconAngle)
		{
			Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, iconPos, new Color(0,0,0), 0f, 2.4f);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, iconPos, Color.Black, 0f, 1.1f);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, iconPos, Constants.UICOLOR, 0f, 0.9f);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, iconPos, Color.Black, iconAngle, 0.8f);
		}
		#endregion
	}
}
