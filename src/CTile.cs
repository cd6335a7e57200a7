/*
 * Loads game images into OpenGL textures held in a static name-keyed table, and draws rectangular
 * regions of them as quads that can be rotated or mirrored. InitAllTexturesHash registers every
 * entry. Entries flagged for deferred loading get their bitmap from ForceLoadAllImagesOnly and
 * their GL texture id from CreateOpenGLTexturesFromImages, so the two run in that order, and the
 * second needs a current GL context. SmokeTrail keeps a pool of at most 25 animated particles
 * spawned at a moving emitter and drawn from the "Missiles" entry. WeightedRandomNumber produces
 * normal deviates in pairs and caches the second one under a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class MyTexture
{
   //client size assumed 800 x 600
   public static System.Collections.Generic.Dictionary<string,MyTexture> ALL_TEXTURES_HASH = new Dictionary<string,MyTexture>();

   /// <summary>
   /// Pixel size of the loaded image, set in CreateTextureID. Draw calls divide by it to get
   /// texture coordinates, so it stays empty until a texture has been created.
   /// </summary>
   public Size m_Size;
   /// <summary>
   /// GL texture name. It is 0 until CreateTextureID runs.
   /// </summary>
   public uint m_TextureId;
   /// <summary>
   /// True for entries registered by CreateSurface with deferred loading. ForceLoadAllImagesOnly
   /// replaces these entries with fresh objects, which leave it false.
   /// </summary>
   public bool m_LoadOnThread=false;
   public string m_ImageName;
   /// <summary>
   /// Bitmap held between ForceLoadAllImagesOnly and CreateOpenGLTexturesFromImages.
   /// CreateTextureID disposes it.
   /// </summary>
   public Bitmap m_TempTextureImage;

   /// <summary>
   /// Dictionary.Add throws ArgumentException on a duplicate key, so calling this a second time
   /// fails on the first entry. The first three entries pass true, so they load and create GL
   /// textures immediately and need a GL context now. The rest only record their path.
   /// </summary>
   public static void InitAllTexturesHash()
   {
      ALL_TEXTURES_HASH.Add("MousePointers", CreateSurface("Bitmaps\\MousePointers.png", true));
      // LoadTextureImage matches the last path segment as a prefix, so a name without an extension
      // works as long as exactly one file starts with it.
      ALL_TEXTURES_HASH.Add("TitleScreen", CreateSurface("Bitmaps\\m_TitleScreen", true));
	  ALL_TEXTURES_HASH.Add("Loading", CreateSurface("Bitmaps\\LoadingGame.png", true));
      ALL_TEXTURES_HASH.Add("DimBackGround", CreateSurface("Bitmaps\\DimBackGround.png", false));
      ALL_TEXTURES_HASH.Add("Buttons", CreateSurface("Bitmaps\\m_Buttons.png", false));
      ALL_TEXTURES_HASH.Add("Portraits", CreateSurface("Bitmaps\\m_Portraits.png", false));
      ALL_TEXTURES_HASH.Add("Tiles", CreateSurface("Bitmaps\\m_Tiles.png", false));
      ALL_TEXTURES_HASH.Add("WeaponsArmor", CreateSurface("Bitmaps\\m_ItemsWeaponsArmor.png", false));
      ALL_TEXTURES_HASH.Add("CharacterStats", CreateSurface("Bitmaps\\m_CharacterStats.png", false));
      ALL_TEXTURES_HASH.Add("Animation", CreateSurface("Bitmaps\\m_Animation.png", false));
      ALL_TEXTURES_HASH.Add("PartyAnimations", CreateSurface("Bitmaps\\PartyAnimations\\PartyAnimations.png", false));
      ALL_TEXTURES_HASH.Add("EquippedItems", CreateSurface("Bitmaps\\PartyAnimations\\EquippedItems.png", false));
      ALL_TEXTURES_HASH.Add("Objects", CreateSurface("Bitmaps\\m_Objects.png", false));
      ALL_TEXTURES_HASH.Add("Missiles", CreateSurface("Bitmaps\\m_Missiles.png", false));
      ALL_TEXTURES_HASH.Add("Explosions", CreateSurface("Bitmaps\\m_Explosion.png", false));
      ALL_TEXTURES_HASH.Add("Fire", CreateSurface("Bitmaps\\m_Fire.png", false));
      ALL_TEXTURES_HASH.Add("NPCBodies", CreateSurface("Bitmaps\\m_NPCBodies.png", false));
      ALL_TEXTURES_HASH.Add("TownTiles", CreateSurface("Bitmaps\\TownTiles.png", false));
      ALL_TEXTURES_HASH.Add("WorldMap", CreateSurface("Bitmaps\\WorldMap\\WorldMap.png", false));
         //Terrain
         ALL_TEXTURES_HASH.Add("Swamp", CreateSurface("Bitmaps\\Terrain\\m_Swamp.png", false));
         ALL_TEXTURES_HASH.Add("Grass", CreateSurface("Bitmaps\\Terrain\\m_Grass.png", false));
         ALL_TEXTURES_HASH.Add("Trees", CreateSurface("Bitmaps\\Terrain\\m_Trees.png", false));
         ALL_TEXTURES_HASH.Add("Desert", CreateSurface("Bitmaps\\Terrain\\m_Desert.png", false));
         ALL_TEXTURES_HASH.Add("Road", CreateSurface("Bitmaps\\Terrain\\m_Road.png", false));
         ALL_TEXTURES_HASH.Add("Cabin", CreateSurface("Bitmaps\\Terrain\\m_Cabin.png", false));
         ALL_TEXTURES_HASH.Add("BadTrees", CreateSurface("Bitmaps\\Terrain\\m_BadTrees.png", false));
         ALL_TEXTURES_HASH.Add("BadGrass", CreateSurface("Bitmaps\\Terrain\\m_BadGrass.png", false));
         ALL_TEXTURES_HASH.Add("Wall", CreateSurface("Bitmaps\\Terrain\\m_Wall.png", false));
         ALL_TEXTURES_HASH.Add("Boat", CreateSurface("Bitmaps\\Terrain\\m_Boat.png", false));
         ALL_TEXTURES_HASH.Add("Town", CreateSurface("Bitmaps\\Terrain\\m_Town.png", false));
      ALL_TEXTURES_HASH.Add("Combat", CreateSurface("Bitmaps\\m_Combat.png", false));
      // The null value is skipped by both later loops. Anything that draws through this key needs
      // a texture stored here first.
      ALL_TEXTURES_HASH.Add("CombatBackGround", null);

      return;
   }

   public static void ForceLoadAllImagesOnly()
   {
      // The keys are copied to an array because assigning through the indexer during enumeration
      // of Keys would invalidate the enumerator.
      string[] strKeys = new string[ALL_TEXTURES_HASH.Keys.Count];
      ALL_TEXTURES_HASH.Keys.CopyTo(strKeys, 0);

      for (int i = 0; i < strKeys.Length; i++)
      {
         if (ALL_TEXTURES_HASH[strKeys[i]] != null)
         {
            // Only deferred entries are touched. The replacement object's m_LoadOnThread is false,
            // so a second call does not reload them.
            if (ALL_TEXTURES_HASH[strKeys[i]].m_LoadOnThread == true)
            {
               MyTexture temp = new MyTexture();
               temp.m_ImageName = ALL_TEXTURES_HASH[strKeys[i]].m_ImageName;
               // LoadTextureImage makes no OpenGL calls, so this step only reads and flips the
               // file. m_Size stays empty until CreateOpenGLTexturesFromImages runs.
               temp.m_TempTextureImage = temp.LoadTextureImage(temp.m_ImageName);
               ALL_TEXTURES_HASH[strKeys[i]] = temp;
            }
         }
      }
   }

   /// <summary>
   /// Uploads each held bitmap with CreateTextureID, which sets m_Size and m_TextureId and disposes
   /// the bitmap. This must run on the thread that owns the GL context.
   /// </summary>
   public static void CreateOpenGLTexturesFromImages()
   {
      string[] strKeys = new string[ALL_TEXTURES_HASH.Keys.Count];
      ALL_TEXTURES_HASH.Keys.CopyTo(strKeys, 0);

      for (int i = 0; i < strKeys.Length; i++)
      {
         if (ALL_TEXTURES_HASH[strKeys[i]] != null)
         {
            if (ALL_TEXTURES_HASH[strKeys[i]].m_TempTextureImage != null)
            {
               MyTexture temp = ALL_TEXTURES_HASH[strKeys[i]];
               temp.m_TextureId = temp.CreateTextureID(temp.m_TempTextureImage);
               ALL_TEXTURES_HASH[strKeys[i]] = temp;
            }
         }
      }
   }

   /// <summary>
   /// With true, the file is read and turned into a GL texture at once. With false, only the path
   /// and the deferred flag are stored, and the image is loaded later by the two static passes.
   /// </summary>
   public static MyTexture CreateSurface(string filename, bool bLoadImageOnlyNow)
   {
      MyTexture obj = new MyTexture();
      obj.m_ImageName = filename;

      if (bLoadImageOnlyNow == true)
      {
         //we will also convert image to open gl texture now
         obj.m_TextureId = obj.CreateTextureID(filename);
         return obj;
      }
      else
      {
         obj.m_LoadOnThread = true;
         return obj;
      }
   }

   /// <summary>
   /// m_Size starts as 0x0, so drawing before a texture exists divides by zero and yields
   /// non-finite float coordinates.
   /// </summary>
   public MyTexture()
   {
      this.m_TextureId = 0;
      this.m_Size = new Size();
      this.m_ImageName = "";
   }

   /// <summary>
   /// Maps a texel index to a coordinate near that texel's centre. For example, dim 256 and pos 0
   /// give 0.5/256 ≈ 0.00195, and pos 128 gives about 0.00195 + 0.49999.
   /// </summary>
   private static float TexCoordByTexel(int textureDim, int texelPos)
   {
      /* see:
       * http://www.gamedev.net/community/forums/topic.asp?topic_id=253590
       * http://www.opengl.org/wiki/Common_Mistakes#Texture_upload_and_pixel_reads
       */
      float dim = textureDim;
      float pos = texelPos;
      float t = ((0.5f / dim) + (pos / (dim + (1.0f / dim))));

      return t;
   }

   /// <summary>
   /// Copies a rectangle of the current read buffer into this texture with glCopyTexSubImage2D. The
   /// texture must already exist and be large enough, or GL raises GL_INVALID_VALUE.
   /// </summary>
   public void ReplaceWithWhatsOnScreen(Rectangle srcRect, Point destPoint)
   {
      Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, this.m_TextureId);

      // The layout numbers below are in 800x600 units and are scaled to the real client size. With
      // 1024x768, both scales are 1.28: y becomes 40, width 778, height 727 and textureY 583 after
      // truncation.
      float scaleX = TerraAegrus.m_ClientSize.Width / 800.0f;
      float scaleY = TerraAegrus.m_ClientSize.Height / 600.0f;

      float textureX = 0;
      float textureY = 456 * scaleY;
      float x = 0;
      float y = 32 * scaleY;
      float width = 608 * scaleX;
      float height = 568 * scaleY;

      Tao.OpenGl.Gl.glCopyTexSubImage2D(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0, (int)textureX, (int)textureY, (int)x, (int)y, (int)width, (int)height);
   }

   /// <summary>
   /// Same texture-coordinate mapping as DrawMyTexture(Rectangle, Point, bool), but emitted as a
   /// triangle strip with z = 0. It has no flip or rotation.
   /// </summary>
   public void DrawParticle(Rectangle srcRect, Point destPoint)
   {
      Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, this.m_TextureId);
      Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_TRIANGLE_STRIP);
      {
         // Images are flipped vertically at load, so a row counted from the top of the file sits
         // at Height − Y in GL's bottom-origin space. For a 256-tall texture with srcRect Y = 32
         // and H = 32, top = 224/256 = 0.875 and bottom = 192/256 = 0.75.
         srcRect.Location = new Point(srcRect.Location.X, m_Size.Height - srcRect.Location.Y);

         float fLeft=(float)srcRect.Location.X/(float)m_Size.Width;
         float fRight=(float)(srcRect.Location.X+srcRect.Width)/(float)m_Size.Width;

         float fTopFlipped=(float)srcRect.Location.Y/(float)m_Size.Height;
         float fBottomFlipped=(float)(srcRect.Location.Y-srcRect.Height)/(float)m_Size.Height;

         Tao.OpenGl.Gl.glTexCoord2f(fRight, fBottomFlipped); Tao.OpenGl.Gl.glVertex3f(srcRect.Size.Width+destPoint.X, srcRect.Size.Height+destPoint.Y, 0);
         Tao.OpenGl.Gl.glTexCoord2f(fLeft, fBottomFlipped);  Tao.OpenGl.Gl.glVertex3f(0 + destPoint.X, srcRect.Size.Height+destPoint.Y, 0);
         Tao.OpenGl.Gl.glTexCoord2f(fLeft, fTopFlipped);     Tao.OpenGl.Gl.glVertex3f(0 + destPoint.X, 0 + destPoint.Y, 0);
         Tao.OpenGl.Gl.glTexCoord2f(fRight, fTopFlipped);    Tao.OpenGl.Gl.glVertex3f(srcRect.Size.Width+destPoint.X, 0 + destPoint.Y, 0);
      }
      Tao.OpenGl.Gl.glEnd();
   }

   /// <summary>
   /// glLoadIdentity discards whatever modelview transform the caller set. The sprite therefore
   /// lands at destPoint and rotates about its top-left corner, by angle degrees around the z axis.
   /// </summary>
   public void DrawMyTexture(Rectangle srcRect, Point destPoint, float angle)
   {
      Tao.OpenGl.Gl.glPushMatrix();

      Tao.OpenGl.Gl.glLoadIdentity();
      Tao.OpenGl.Gl.glTranslatef(destPoint.X, destPoint.Y, 0);

      Tao.OpenGl.Gl.glRotatef(angle, 0, 0, 1);

      DrawMyTexture(srcRect, new Point(0, 0));

      Tao.OpenGl.Gl.glPopMatrix();
   }

   /// <summary>
   /// Rotates about destPoint + centerFromDestPoint rather than the corner. The sprite is moved to
   /// the pivot, rotated, then moved back by the offset. For a 32x32 sprite, pass (16,16) to spin
   /// it about its middle.
   /// </summary>
   public void DrawMyTexture(Rectangle srcRect, Point destPoint, float angle, Point centerFromDestPoint, bool bFlipHorizontal)
   {
      Tao.OpenGl.Gl.glPushMatrix();

      Tao.OpenGl.Gl.glLoadIdentity();
      Tao.OpenGl.Gl.glTranslatef(destPoint.X + centerFromDestPoint.X,
         destPoint.Y + centerFromDestPoint.Y, 0);
                  
      Tao.OpenGl.Gl.glRotatef(angle, 0, 0, 1);

      Tao.OpenGl.Gl.glTranslatef(-centerFromDestPoint.X, - centerFromDestPoint.Y, 0);
      
      DrawMyTexture(srcRect, new Point(0, 0), bFlipHorizontal);

      Tao.OpenGl.Gl.glPopMatrix();
   }

   /// <summary>
   /// Draws without rotation or mirroring, using the current modelview matrix as is.
   /// </summary>
   public void DrawMyTexture(Rectangle srcRect, Point destPoint)
   {
      DrawMyTexture(srcRect, destPoint, false);
   }

   public void DrawMyTexture(Rectangle srcRect, Point destPoint, bool bFlipHorizontal)
   {
      Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, this.m_TextureId);
      Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_QUADS);
      {
         // Converts the top-origin source row into GL's bottom-origin space. LoadTextureImage's
         // vertical flip makes this mapping line up; see DrawParticle for a worked value.
         srcRect.Location = new Point(srcRect.Location.X, m_Size.Height - srcRect.Location.Y);

         float fLeft=(float)srcRect.Location.X/(float)m_Size.Width;
         float fRight=(float)(srcRect.Location.X+srcRect.Width)/(float)m_Size.Width;
		 
		 float fTopFlipped=(float)srcRect.Location.Y/(float)m_Size.Height;
         float fBottomFlipped=(float)(srcRect.Location.Y-srcRect.Height)/(float)m_Size.Height;

         if (bFlipHorizontal==false)
         {
             Tao.OpenGl.Gl.glTexCoord2f(fRight, fBottomFlipped); Tao.OpenGl.Gl.glVertex2f(srcRect.Size.Width + destPoint.X, srcRect.Size.Height + destPoint.Y);
             Tao.OpenGl.Gl.glTexCoord2f(fLeft, fBottomFlipped); Tao.OpenGl.Gl.glVertex2f(0 + destPoint.X, srcRect.Size.Height + destPoint.Y);
             Tao.OpenGl.Gl.glTexCoord2f(fLeft, fTopFlipped); Tao.OpenGl.Gl.glVertex2f(0 + destPoint.X, 0 + destPoint.Y);
             Tao.OpenGl.Gl.glTexCoord2f(fRight, fTopFlipped); Tao.OpenGl.Gl.glVertex2f(srcRect.Size.Width + destPoint.X, 0 + destPoint.Y);
         }
         else
         {
             // Mirroring swaps fLeft and fRight on every vertex, so the same screen rectangle
             // shows the source columns reversed.
             Tao.OpenGl.Gl.glTexCoord2f(fLeft, fBottomFlipped); Tao.OpenGl.Gl.glVertex2f(srcRect.Size.Width + destPoint.X, srcRect.Size.Height + destPoint.Y);
             Tao.OpenGl.Gl.glTexCoord2f(fRight, fBottomFlipped); Tao.OpenGl.Gl.glVertex2f(0 + destPoint.X, srcRect.Size.Height + destPoint.Y);
             Tao.OpenGl.Gl.glTexCoord2f(fRight, fTopFlipped); Tao.OpenGl.Gl.glVertex2f(0 + destPoint.X, 0 + destPoint.Y);
             Tao.OpenGl.Gl.glTexCoord2f(fLeft, fTopFlipped); Tao.OpenGl.Gl.glVertex2f(srcRect.Size.Width + destPoint.X, 0 + destPoint.Y);
         }
      }
      Tao.OpenGl.Gl.glEnd();
   }

   /// <summary>
   /// Takes ownership of image: it is disposed before returning, so the caller must not use it
   /// afterwards.
   /// </summary>
   public uint CreateTextureID(Bitmap image)
   {
      this.m_Size = image.Size;

      uint[] glTexture = new uint[1];

      System.Drawing.Imaging.BitmapData bitmapdata;
      Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);

      // Format32bppArgb is stored in memory as B, G, R, A bytes on little-endian machines, which
      // matches the GL_BGRA / GL_UNSIGNED_BYTE upload below.
      bitmapdata = image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

      Tao.OpenGl.Gl.glGenTextures(glTexture.Length, glTexture); // Create The Texture

      Tao.OpenGl.Gl.glGenTextures(glTexture.Length, glTexture);
      Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, glTexture[0]);
      // Nearest filtering samples single texels with no blending, so neighbouring frames in a
      // sprite sheet do not bleed into the drawn region.
      Tao.OpenGl.Gl.glTexParameteri(Tao.OpenGl.Gl.GL_TEXTURE_2D, Tao.OpenGl.Gl.GL_TEXTURE_MAG_FILTER, Tao.OpenGl.Gl.GL_NEAREST);  // Nearest Filtering
      Tao.OpenGl.Gl.glTexParameteri(Tao.OpenGl.Gl.GL_TEXTURE_2D, Tao.OpenGl.Gl.GL_TEXTURE_MIN_FILTER, Tao.OpenGl.Gl.GL_NEAREST);  // Nearest Filtering

      Tao.OpenGl.Gl.glTexImage2D(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0, Tao.OpenGl.Gl.GL_RGBA, image.Width, image.Height, 0, Tao.OpenGl.Gl.GL_BGRA, Tao.OpenGl.Gl.GL_UNSIGNED_BYTE, bitmapdata.Scan0);
      image.UnlockBits(bitmapdata);

      image.Dispose();

      return glTexture[0];
   }

   /// <summary>
   /// Loads and flips the file via LoadTextureImage, then uploads it. Like the Bitmap overload, it
   /// needs a current GL context.
   /// </summary>
   public uint CreateTextureID(string imageName)
   {
      Bitmap surface = LoadTextureImage(imageName);
      m_Size = surface.Size;

      return CreateTextureID(surface);
   }

   /// <summary>
   /// The path from Globals.LocalPath is split on the directory separator. All segments but the
   /// last form the directory, and the last is used as a file-name prefix. Any failure shows a
   /// message box and ends the process with Environment.Exit(0), so the null returns are not
   /// reached.
   /// </summary>
   public Bitmap LoadTextureImage(string relativePathToFileName)
   {
      string strRelPathToFileName = relativePathToFileName;
      System.IO.DirectoryInfo diDataDir;
      string[] strArray = Globals.LocalPath(strRelPathToFileName).Split(new char[] { System.IO.Path.DirectorySeparatorChar });
      string strDataDir=string.Join(System.IO.Path.DirectorySeparatorChar.ToString(), strArray, 0, strArray.Length - 1);

      diDataDir = new System.IO.DirectoryInfo(strDataDir);

      if (diDataDir.Exists == true)
      {
         //data directory exists.
         System.IO.FileInfo[] fiFiles;

         // The search pattern is prefix + "*", so "m_Fire.png" also matches any longer name that
         // starts with it. That is why more than one hit is treated as an error.
         fiFiles = diDataDir.GetFiles(strArray[strArray.Length - 1] + "*");
         if (fiFiles.Length == 0)
         {
            //data file does not exist. raise error.
            System.Windows.Forms.MessageBox.Show("***Error: LoadTextureImage: cannot find required file: " + relativePathToFileName, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            Environment.Exit(0);
            return null;
         }

         if (fiFiles.Length > 1)
         {
            //cannot have more than 1 data file all having a different extension. raise error.
            System.Windows.Forms.MessageBox.Show("***Error: LoadTextureImage: directory contains more than one file with different file extensions: " + strArray[strArray.Length - 1], "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            Environment.Exit(0);
            return null;
         }

         string strFullPath;
         strFullPath = fiFiles[0].FullName;

         //all is good. we have a data file.
         //load image file and flip it for open gl.
         Bitmap surface = new Bitmap(strFullPath);
         // Flips rows so the bitmap's first scanline is the image's bottom row, matching
         // glTexImage2D's bottom-up row order.
         surface.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipY);
         
         return surface; 
      }
      else
      {
         //directory not found. raise error.
         System.Windows.Forms.MessageBox.Show("***Error: LoadTextureImage: directory does not exist: " + strDataDir, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
         Environment.Exit(0);
         return null;
      }
   }

}

/// <summary>
/// Generates a particle trail along a missile's path. The constructor fixes the path geometry,
/// Update ages, moves and refills the particles each frame, and Draw renders them.
/// </summary>
public class SmokeTrail
{
   /// <summary>
   /// One animated particle with its own frame timer, speed and drift vector. m_SmokeRect is the
   /// 32x32 source cell currently shown.
   /// </summary>
   private class SmokeParticle
   {
      public Rectangle m_SmokeRect;
      public PointF m_CurrentLocation;
      public PointF m_ParticleVector;
      public float m_FrameChangeTime = 0.1f;
      public float m_ElapsedTime = 0f;
      public int m_Speed=100;
      public int m_Frame=0;
      
      /// <summary>
      /// Builds a drift vector that points from the destination back toward a point beside the
      /// start. Both components are then scaled by independent random factors in [0,1) and divided
      /// by magnitude. For start (0,0), dest (100,0), randLength 50 and side +1, randVect is (0,−2)
      /// and the raw vector is (−100,−2), which becomes about (−1,−0.02) before the random factors.
      /// </summary>
      public SmokeParticle(PointF missileStartPos, PointF missileDest, PointF missileVect, float magnitude, PointF currentEmmitterLocation, int yLoc, int speed)
      {
         m_Speed = speed;
         m_SmokeRect = new Rectangle(new Point(0, yLoc), new Size(32, 32));

         // Each particle gets its own frame duration and speed. These random values replace the
         // earlier m_Speed assignment, so Update moves the particle at a random speed.
         m_FrameChangeTime = (float)Utility.randomRange(0.05, 0.2);
         m_Speed = Utility.randomRange(75, 200);

         m_CurrentLocation = currentEmmitterLocation;

         float randLength = (float)Utility.randomRange(1, magnitude);

         PointF randVect=new PointF(0,0);
         // Chooses which side of the path the sideways offset lies on.
         if (Utility.plusMinusOne()==1)
         {
            randVect = new PointF(missileVect.Y / randLength, -missileVect.X / randLength);
         }
         else
         {
            randVect = new PointF(-missileVect.Y / randLength, missileVect.X / randLength);
         }

         PointF randDest = new PointF((float)randVect.X + missileStartPos.X, (float)randVect.Y + missileStartPos.Y);

         m_ParticleVector = new PointF(randDest.X - missileDest.X, randDest.Y - missileDest.Y);
         // Dividing by magnitude makes the drift length independent of path length. If start
         // equals destination, magnitude is 0 and these become non-finite.
         m_ParticleVector.X = (float)Utility.Rnd.NextDouble() * m_ParticleVector.X / magnitude;
         m_ParticleVector.Y = (float)Utility.Rnd.NextDouble() * m_ParticleVector.Y / magnitude;
      }
   }

   /// <summary>
   /// Update never lets the pool grow beyond this count.
   /// </summary>
   private const int MAX_NUM_SMOKE_PARTICLES = 25;

   private PointF m_SmokeEmitterLocation; //updated each frame (aim we will wrap smoke around missile)

   /// <summary>
   /// Particles that are still alive. Update removes them after frame 7 and tops the list back up.
   /// </summary>
   private List<SmokeParticle> m_SmokeTrailParticles = new List<SmokeParticle>();

   private float m_VectorMagnitude;
  
   private PointF m_MissileVector;
   private PointF m_MissileStartLocation;
   private PointF m_MissileDestination; 
   private PointF m_ParticleDestUp;
   private PointF m_ParticleDestDown;

   int m_ImageYLoc;
   int m_ParticleSpeed;

   /// <summary>
   /// Stores the path and derives its length. Utility-based randomness happens per particle, not
   /// here.
   /// </summary>
   public SmokeTrail(Point missileDestination, Point missileStartLocation, int imageYLoc, int particleSpeed) //image 0=smoke, 90=small particle, 180=colored particle
   {
      m_ParticleSpeed = particleSpeed;
      m_ImageYLoc = imageYLoc;
      m_SmokeEmitterLocation = missileStartLocation;
      m_MissileStartLocation = missileStartLocation;
      m_MissileDestination = missileDestination;
      m_MissileVector = new PointF(missileDestination.X - missileStartLocation.X, missileDestination.Y - missileStartLocation.Y); //in form: [ax, ay]
      m_VectorMagnitude = (float)Math.Sqrt(Math.Pow(m_MissileVector.X, 2) + Math.Pow(m_MissileVector.Y, 2)); //magnitude of line given its x and y components 

      //now find points on each side of line to limit spread of smoke 
      PointF missileVectUp = new PointF(m_MissileVector.Y, -m_MissileVector.X);
      // Both perpendiculars have the same length as the missile vector. For start (0,0) and dest
      // (100,0), up is (0,−100) and down is (0,100), offset from the start point.
      PointF missileVectDown = new PointF(-m_MissileVector.Y, m_MissileVector.X);

      m_ParticleDestUp = new PointF(missileVectUp.X + missileStartLocation.X, missileVectUp.Y + missileStartLocation.Y);
      m_ParticleDestDown = new PointF(missileVectDown.X + missileStartLocation.X, missileVectDown.Y + missileStartLocation.Y);      
   }

   public void Update(float elapsedTime, PointF newEmitterLocation)
   {
      m_SmokeEmitterLocation = newEmitterLocation;
      // Iterating from the end lets RemoveAt drop an entry without shifting the ones still to be
      // visited.
      for (int i = m_SmokeTrailParticles.Count-1; i >= 0; i--)
      {
         SmokeParticle sp = m_SmokeTrailParticles[i];
         sp.m_ElapsedTime += elapsedTime;

         // Leftover time is discarded when the frame advances, so a long elapsedTime advances at
         // most one frame per call.
         if (sp.m_ElapsedTime > sp.m_FrameChangeTime)
         {
            sp.m_ElapsedTime = 0;
            sp.m_Frame++;

            // Frames 0 to 7 are shown, and the particle is removed once it would reach frame 8.
            if (sp.m_Frame > 7)
            {
               m_SmokeTrailParticles.RemoveAt(i);
            }
         }
         // Frame n is the 32-pixel cell at x = n*32 in the strip at row m_ImageYLoc.
         sp.m_SmokeRect.Location = new Point(sp.m_Frame * 32, m_ImageYLoc);

         //update smoke position
         sp.m_CurrentLocation.X += sp.m_ParticleVector.X * elapsedTime * sp.m_Speed;
         sp.m_CurrentLocation.Y += sp.m_ParticleVector.Y * elapsedTime * sp.m_Speed;       
      }

      // The bound shrinks as particles are added. From an empty list, the check i < 25 − Count
      // passes for i = 0 to 12, adding 13 particles. In general, a list of c particles gains
      // ceil((25 − c)/2), so it approaches 25 over several frames but never exceeds it.
      for (int i = 0; i < MAX_NUM_SMOKE_PARTICLES - m_SmokeTrailParticles.Count; i++)
      {
         m_SmokeTrailParticles.Add(new SmokeParticle(m_MissileStartLocation, m_MissileDestination, m_MissileVector, m_VectorMagnitude, m_SmokeEmitterLocation, m_ImageYLoc, m_ParticleSpeed));
      }
   }

   /// <summary>
   /// Each particle is drawn 32x32 from the "Missiles" entry, rotated about its top-left corner. A
   /// missing key throws KeyNotFoundException.
   /// </summary>
   public void Draw(float angle)
   {
      foreach (SmokeParticle sp in m_SmokeTrailParticles)
      {
          MyTexture.ALL_TEXTURES_HASH["Missiles"].DrawMyTexture(sp.m_SmokeRect, new Point((int)sp.m_CurrentLocation.X, (int)sp.m_CurrentLocation.Y),angle);
      }
   }
}


/// <summary>
/// Random helpers built on Utility.Rnd. The normal generator keeps static state shared by all
/// callers.
/// </summary>
class WeightedRandomNumber
{
    /// <summary>
    /// Returns a random number with a normal distribution. 
    /// </summary>
    /// <param name="min">Min. value.</param>
    /// <param name="max">Max. value.</param>
    /// <returns>A random number within min. and max., with a normal distribution (weight).</returns>
    public static int RandomNumWeighted(int min, int max)
    {
        // Because d is |1 − |z|| with z ~ N(0, 0.25), values cluster near max and fall off toward
        // 0. For max = 10, z = 0.1 gives 9, and z = 1.2 gives 2.
        if (max < min)
        {
            Log.WriteToLog("***Error: RandomNumWeighted's max is less than min.");
            return min;
        }
        bool found = false;
        int i = 0;
        while (!found)
        {
            // d can exceed 1 only when |z| > 2, which is eight standard deviations here. Results
            // above max are therefore very rare and get rejected like values below min.
            double d = Math.Abs(1 - Math.Abs(RandNoTrig(0, 0.25)));
            d = d * max;
            // Rounding away from zero sends 4.5 to 5. Draws are repeated until one lands in [min,
            // max], so a min close to max means more retries.
            double result = Math.Round(d, 0, MidpointRounding.AwayFromZero);
            i = (int)result;
            if (i >= min && i <= max)
            {
                return i;
            }
        }
        return i; 
    } 

	/// <summary> 
	/// Obtains normally distributed random numerbers. Values are calculated within the given range.
	/// </summary>
	/// <param name="mu">Mean value.</param>
	/// <param name="sigma">Standard deviation.</param>
	/// <returns>[mean - 3 * sd, mean + 3 * sd]</returns>
	public static double RandNoTrig(double mu, double sigma) 
	{	
		// Uses the polar method: two uniform values in (−1,1) are kept only if they fall inside
		// the unit circle, and are turned into two independent standard normals. One is returned
		// now and the other is saved for the next call. The result is z·sigma + mu and is not
		// clamped.
		double x, y;
		double v1, v2, s;
        // Lock this piece of code.
        lock (thisLock)
        {
            // Calls alternate between generating a new pair and returning the cached half.
            if (!deviateAvailable)
            {
                // Points on or outside the unit circle are rejected. The accepted point is uniform
                // in the disk, which the transform below requires.
                do
                {
                    v1 = 2.0 * Utility.Rnd.NextDouble() - 1;
                    v2 = 2.0 * Utility.Rnd.NextDouble() - 1;
                    s = v1 * v1 + v2 * v2;
                } while (s >= 1.0);

                // x = sqrt(−2 ln s / s). Both v1·x and v2·x are then standard normal.
                x = Math.Sqrt(-2.0 * Math.Log(s) / s);
                storedDeviate = v1 * x;
                deviateAvailable = true;

                return (v2 * x * sigma + mu);
            }
            else
            {
                // The flag is cleared before returning, so the cached value is used once only.
                deviateAvailable = false;
                return storedDeviate * sigma + mu;
            }
        }
	}
    // Helper variables.
    private static bool deviateAvailable = false;
    private static double storedDeviate;
    /// <summary>
    /// Guards the flag and the cached deviate together, so concurrent callers neither read a
    /// half-updated pair nor consume the same cached value twice.
    /// </summary>
    private static object thisLock = new object();
}
