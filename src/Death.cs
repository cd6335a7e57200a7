/*
 * Shows the party-defeat screen: a full-size background, two red lines of text and one OK button,
 * with a music track started as the window is built. Clicking OK or pressing Enter both go through
 * CloseWindow, which swaps the global window for a new TitleScreen, so defeat always leads back to
 * the title.
 */
using System;
using System.Drawing;
using IrrKlang;

public class Death : GenericWindow
{
    string death = "Your party's adventure has come to a violent end.";
    string generation = "Your heroic deeds thus far will be sung for generations to come.";

    public Death()
    {
        this.Name = "Death";
        this.ScreenLocation = new Point(35, 60);
        this.size = new Size(800, 600);
        this.Visible = true;

        this.surfaceBitmap = MyTexture.CreateSurface(@"Bitmaps\ChapterWindows\m_Death", true);

        ////BUTTONS:
        GenericButton btnOK = new GenericButton(GenericButton.OK);
        Point p = new Point(325, 525);
        btnOK.LocationOnScreen.Location = new Point(p.X, p.Y);

        this.Buttons.Add(btnOK);

        TerraAegrus.soundController.PlayMusic(@"SoundData\Music\Sad Harp.ogg", false);
    }

    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton x in this.Buttons)
        {
            if (x.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
            {
                // Only OK is handled; the button is marked pressed first, though the window is
                // replaced right after.
                x.ButtonState = GenericButton.STATE.IsPressed;
                switch (x.m_ButtonType)
                {
                    case GenericButton.OK:
                        this.CloseWindow();
                        break;
                }
            }
        }
    }

    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);

        //close this window with enter
        if (asciiValue == 13)
        {
            this.CloseWindow();
        }
    }

    public override void OnInit()
    {
    }

    public override void CloseWindow()
    {
        // Replacing genericWindow is what ends this screen; no other state is touched here.
        TerraAegrus.genericWindow = null;
        TerraAegrus.genericWindow = new TitleScreen();
    }

    public override void Draw()
    {
        base.Draw();

        // Text positions are absolute screen points, not offsets from ScreenLocation.
        TerraAegrus.m_FontEngine.DrawText(death, new Point(240, 25), Color.DarkRed);
        TerraAegrus.m_FontEngine.DrawText(generation, new Point(180, 45), Color.DarkRed);
    }
}
