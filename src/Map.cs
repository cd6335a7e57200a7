/*
 * Displays the world map with a marker at the party's position; a Back button or Enter closes it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public class Map : GenericWindow
{
	string title = "-=World Map=-";
	int title_xOffset;
		
	public Map()
	{
		title_xOffset = CalculateNameOffset(title);
		
		this.Name = "Map";
		this.ScreenLocation = new Point(0,0);
		this.size = new Size(800, 600);
		this.Visible = true;
		this.surfaceBitmap = null;

		GenericButton b;
		// The single Back button sits at (325,550) rather than a default location.
		b = new GenericButton(GenericButton.BACK); Point temp = new Point(325, 550);	b.LocationOnScreen.Location = new Point(temp.X, temp.Y);
		this.Buttons.Add(b);
	}
	
	#region GenericWindow Members

	public override void HandleOnLeftMouseUp(Point mouseLoc)
	{
		
		foreach (GenericButton b in this.Buttons)
		{				
			if (b.LocationOnScreen.Contains (mouseLoc.X, mouseLoc.Y))
			{
				b.ButtonState = GenericButton.STATE.IsPressed;
				
				switch (b.m_ButtonType)
				{
					case GenericButton.BACK: this.CloseWindow(); //BACK
						break;
				}
			}
			
		}				
	}
	
	public override void HandleOnKeyPress (int asciiValue)
	{
		base.HandleOnKeyPress (asciiValue);
		
		if (asciiValue == 13)// ENTER KEY
		{
			this.CloseWindow();
		}
	}
	
	public override void OnInit ()
	{
	}
	
	public override void Draw()
	{
		OnPaintHelper.DrawFillScreen(Color.Black);
		OnPaintHelper.DrawBoarderAroundScreen();
		
		TerraAegrus.m_FontEngine.DrawText(this.title, new Point(400 - this.title_xOffset, 22), Color.LightBlue);

		MyTexture.ALL_TEXTURES_HASH["WorldMap"].DrawMyTexture( new Rectangle( new Point(0,0), new Size(500,500)),new Point(150,45));	
		
		float x = PartyOfCharacters.g_CharacterParty.m_PartyPosition.X;
		float y = PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y;
		// Position is scaled by 500/400 onto the 500x500 map drawn at (150,45); e.g. x = 200
		// becomes 250, and subtracting 16 centres the 32x32 marker, putting its left edge at 150 +
		// 250 - 16 = 384.
		x = x / 400 * 500;
		y = y / 400 * 500;

		MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture( new Rectangle( new Point(32,480), new Size(32,32)),new Point(150 + ((int)x) - 16, 45 + ((int)y) - 16));	
	
		foreach (GenericButton b in this.Buttons)
		{
			if (b.IsVisible)
			{
				b.Draw();
			}
		}			
	}

	public override void CloseWindow()
	{
		// Clears the current window instead of opening another.
		TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
		TerraAegrus.genericWindow = null;
	}
	
	#endregion
}
