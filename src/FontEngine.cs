using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using Tao.Sdl;
using Tao.OpenGl;
using System.Collections;

//Just some random character descriptor.
public class CharDescriptor
{
	public UInt16 x;
	public UInt16 y;
	public UInt16 Width;
	public UInt16 Height;
	public Int16 XOffset;
	public Int16 YOffset;
	public UInt16 XAdvance;
	public UInt16 Page;
}

//Also some random charset definition class.
public class Charset
{
    public UInt16 LineHeight;
	public UInt16 Base;
	public UInt16 Width;
	public UInt16 Height;
	public UInt16 Pages;
	/// <summary>
	/// Indexed by character code. Slots with no "char" line in the .fnt file stay null, and codes
	/// of 256 or more fall outside the array.
	/// </summary>
	public CharDescriptor[] Chars = new CharDescriptor[256];
}

/// <summary>
/// Draws bitmap-font text from two texture and font-description pairs, one plain and one outlined.
/// It also records where clickable phrases are drawn.
/// </summary>
public class FontEngine
{
    /*
     * This will hold all the data for clickable words so that one can click on a phrase and a function will be called
     */
    public class ClickableWord
    {
        private string m_Word;
        private List<Rectangle> m_Rects;

        public ClickableWord()
        {
            m_Word = "";
            m_Rects = new List<Rectangle>();
        }

        public void AddCharToWord(char c)
        {
            m_Word += c;
        }

        public void AddRectToRects(Rectangle charRect)
        {
            m_Rects.Add(charRect);
        }
        public string GetWord()
        {
            return m_Word;
        }
        public List<Rectangle> GetCharRects()
        {
            return m_Rects;
        }

    }

	//Here are some variables we'll need.
	private Charset m_Charset;
	private Charset m_Charset_Outlined;
	protected MyTexture m_SurfaceBmpWhite = null;
    protected MyTexture m_SurfaceBmpWhite_outLined = null;

	//temp variables to be filled in on call to DrawText()
    private Point aPoint = new Point();
    private Point aPoint2 = new Point();
    private Rectangle aRect = new Rectangle(new Point(), new Size());
    private Size aSize = new Size();

    //static bool used to trigger only once on exception thrown for finding char in ReturnCharSet()
    static bool bExceptionThrown = false;

	public FontEngine()
	{
        string fileName = "Bitmaps\\fonts.png";
        string fileName_outlined = "Bitmaps\\fonts_outlined.png";
        //This loads the surface and parses the font definition file.
        m_SurfaceBmpWhite = MyTexture.CreateSurface(fileName, true);

        m_SurfaceBmpWhite_outLined = MyTexture.CreateSurface(fileName_outlined, true);
        m_Charset = ParseFont("Bitmaps\\fonts.fnt");
        m_Charset_Outlined = ParseFont("Bitmaps\\fonts_outlined.fnt");

	}

    //return true if this character is one of the ascii printable values
    public bool IsAsciiPrintable(int asciiValue)
    {
        // Checks only the plain charset, even when the caller draws outlined text.
        if (asciiValue < 0 || asciiValue > m_Charset.Chars.Length - 1)
        {
            return false;
        }
        else if (m_Charset.Chars[asciiValue] == null)
        {
            return false;   //those values are null
        }
        return true;
    }

	/// <summary>
	/// Reads the "common" and "char" lines of a .fnt file and ignores all other lines. A char
	/// line's id must come before its other keys, or the lookup indexes with -1 and throws.
	/// </summary>
	private Charset ParseFont(string filename)
	{
        /*  Example of .fnt file
	    info face="Arial" size=32 bold=0 italic=0 charset="" unicode=0 stretchH=100 smooth=1 aa=1 padding=3,3,3,3 spacing=0,0
	    common lineHeight=25 base=26 scaleW=1024 scaleH=512 pages=2 packed=0
	    char id=32   x=74   y=36   width=0    height=0    xoffset=-2   yoffset=24   xadvance=8    page=0  chnl=0
	    char id=33   x=83   y=93   width=11   height=24   xoffset=0    yoffset=2    xadvance=9    page=0  chnl=0
	    char id=34   x=168  y=0    width=15   height=10   xoffset=-1   yoffset=2    xadvance=12   page=0  chnl=0
	    */

		//Make a new Charset.
		Charset charset = new Charset();

		//Open the font definition.
        StreamReader reader = File.OpenText(Globals.LocalPath(filename));

		//Read all lines.
		string line = reader.ReadLine();
		while (line != null)
		{
			//Break the line down into 'words'.
			string[] words = line.Split(' ');
			if (words.Length > 0)
			{
                if (words[0].Equals("common"))
                {
				    //This is the "general" information line.
				    foreach (string s in words)
				    {
					    // A value of > 0 skips both words without '=' and words that start with
					    // it.
					    if (s.IndexOf("=") > 0)
					    {
						    string key = s.Substring(0, s.IndexOf("="));
						    string values = s.Substring(s.IndexOf("=") + 1);
						    if (key.Equals("lineHeight")) charset.LineHeight = UInt16.Parse(values);
						    else if (key.Equals("base")) charset.Base = UInt16.Parse(values);
						    else if (key.Equals("scaleW")) charset.Width = UInt16.Parse(values);
						    else if (key.Equals("scaleH")) charset.Height = UInt16.Parse(values);
						    else if (key.Equals("pages")) charset.Pages = UInt16.Parse(values);
					    }
                    }
                }
                else if (words[0].Equals("char"))
                {
                    //This is a char block.
                    int id = -1;
                    foreach (string s in words)
                    {
                        if (s.IndexOf("=") > 0)
                        {
                            string key = s.Substring(0, s.IndexOf("="));
                            string values = s.Substring(s.IndexOf("=") + 1);
                            if (key.Equals("id"))
                            {
                                id = int.Parse(values);
                                // Ids of 256 or more throw an IndexOutOfRangeException here, which
                                // aborts loading the font.
                                charset.Chars[id] = new CharDescriptor();
                            }
                            else if (key.Equals("x")) charset.Chars[id].x = UInt16.Parse(values);
                            else if (key.Equals("y")) charset.Chars[id].y = UInt16.Parse(values);
                            else if (key.Equals("width")) charset.Chars[id].Width = UInt16.Parse(values);
                            else if (key.Equals("height")) charset.Chars[id].Height = UInt16.Parse(values);
                            else if (key.Equals("xoffset")) charset.Chars[id].XOffset = Int16.Parse(values);
                            else if (key.Equals("yoffset")) charset.Chars[id].YOffset = Int16.Parse(values);
                            else if (key.Equals("xadvance")) charset.Chars[id].XAdvance = UInt16.Parse(values);
                            else if (key.Equals("page")) charset.Chars[id].Page = UInt16.Parse(values);
                        }
                    }
                }

			}
			line = reader.ReadLine();
		}

		reader.Close();

		//Hey we're done!
		return charset;
	}

    /// <summary>
    /// Characters outside the 0 to 255 range throw, and 'a' from the plain charset is used instead.
    /// A code inside the range with no entry returns null without any logging.
    /// </summary>
    public CharDescriptor ReturnCharSet(char c, bool isTextOutlined)
    {
        CharDescriptor cd;
        try
        {
            if (isTextOutlined)
            {
                cd = m_Charset_Outlined.Chars[(int)c];
            }
            else
            {
                cd = m_Charset.Chars[(int)c];
            }
        }
        catch
        {
            //render default character if character cannot be found
            cd = m_Charset.Chars[(int)'a'];
            // Logged once for the whole process, because the flag is static and shared by every
            // FontEngine.
            if (!bExceptionThrown)
            {
                Log.WriteToLog("***Error: Font Engine encountered illegal character in string: " + c);
            }
            bExceptionThrown = true;
        }
        return cd;
    }
    public CharDescriptor ReturnCharSet(char c)
    {
        return ReturnCharSet(c, false);
    }
    /// <summary>
    /// White glyphs are tinted to colour c by MODULATE. The previous colour and texture mode are
    /// restored afterwards.
    /// </summary>
    private void DrawSingleCharRect(Rectangle charRect, Point locationOnScreen, Color c, bool isTextOutlined)
    {
        float[] oldColor = new float[4];
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, oldColor);
        int[] oldColorType = new int[1];
        Gl.glGetTexEnviv(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, oldColorType);

        Gl.glColor3f((float)c.R / 255, (float)c.G / 255, (float)c.B / 255);
        Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);

        if (isTextOutlined)
        {
            m_SurfaceBmpWhite_outLined.DrawMyTexture(charRect, locationOnScreen);
        }
        else
        {
            m_SurfaceBmpWhite.DrawMyTexture(charRect, locationOnScreen);
        }

        Gl.glColor3f(oldColor[0], oldColor[1], oldColor[2]);
        Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, oldColorType[0]); //reset color changes 
    }


	    //This renders a string of text on a specific screen point.

    public List<ClickableWord> DrawText(bool bDrawText,
                                        string sText, 
                                        Point locOnScreen,
                                        Color fontEngineColor,
                                        Color fontEngineSecondColor,
                                        Color fontEngineHyperLinkColor,
                                        out int iSize,
                                        bool isTextOutlined)
    {
        List<ClickableWord> clickableWords = new List<ClickableWord>();
        ClickableWord currentWord = new ClickableWord();
        iSize = 0;
        bool bHyperLink = false;
        
        // aPoint and the other member temporaries are shared between calls, so DrawText must not
        // be called from two threads at once.
        aPoint = locOnScreen;

        //String Color, Normal Color, HyperLink Color
        Color stringColor = fontEngineColor;
        Color stringSecondColor = fontEngineSecondColor;
        Color hyperLinkColorTemp = fontEngineHyperLinkColor;
        Color curser = stringColor;

        for (int i = 0; i < sText.Length; i ++)
        {
		    char c = sText[i];

            if (c == ' ')
            {
                // The space glyph is never looked up, so a space is always 3 pixels wide whatever
                // the font says.
                aPoint.X += 3; //+3 is for the space between words in the fonts.png
                if (bHyperLink)
                {
                    currentWord.AddCharToWord(c);
                }

                continue;
            }
            else if (c.Equals('~'))  //swap colors on second occurance
            {
                if (!bHyperLink)
                {
                    bHyperLink = true;
                    curser = stringSecondColor;   //swap colors
                    // A run still open when the string ends is never added to the returned list.
                    currentWord = new ClickableWord();  //a second !=  is about to occur, restart currentWord
                }
                else
                {
                    bHyperLink = false;
                    curser = stringColor;   //swap colors back
                    // Plain ~ runs are returned as clickable words as well, not only ` runs.
                    clickableWords.Add(currentWord);    //commit this word to the clickable words list
                }
                continue;    //do not draw the ~ character;
            }
            else if (c.Equals('`'))  //swap colors on second occurance
            {
                if (!bHyperLink)
                {
                    bHyperLink = true;
                    curser = hyperLinkColorTemp;   //swap colors
                    currentWord = new ClickableWord();  //a second !=  is about to occur, restart currentWord
                }
                else
                {
                    bHyperLink = false;
                    curser = stringColor;   //swap colors back
                    clickableWords.Add(currentWord);    //commit this word to the clickable words list
                }
                continue;    //do not draw the ` character;
            } 
	
		    CharDescriptor cd = ReturnCharSet(c, isTextOutlined);
            if (cd == null)
            {
                continue;   //do not increment the location point, just try to render the next character
            }
		    int iHeight = cd.Height;
		    int charYPoint = cd.y;

		    int charYOffset = cd.YOffset;

            int charXPoint = cd.x;
            int charWidthOfRect = cd.Width;

            int charXOffset = cd.XOffset;
            int charXAdvance = cd.XAdvance;

            // iSize adds up glyph widths only, without XOffset, so it is smaller than the real
            // drawn width.
            iSize += charWidthOfRect;   //not counting padding in between characters right now

            aPoint2.X = charXPoint;
            aPoint2.Y = charYPoint;

            aRect.Location = aPoint2;

            aSize.Width = charWidthOfRect;
            aSize.Height = iHeight;

            aRect.Size = aSize;

            Point locationOnScreen = new Point(aPoint.X, aPoint.Y + charYOffset);

            //add this char to the current word for 'hyperlink' like words
            if (bHyperLink)
            {
                // Each clickable character keeps its own screen rectangle. Spaces inside a run add
                // to the word text but get no rectangle.
                currentWord.AddRectToRects(new Rectangle(locationOnScreen, aRect.Size));
                currentWord.AddCharToWord(c);   //add this rectangle to the current word
            }

		    //This draws the character on screen with the Y Offset and the x Offset.
		    //Then it increments the X.
            if (bDrawText)
            {
                DrawSingleCharRect(aRect, locationOnScreen, curser, isTextOutlined);
            }
		    // The pen moves by XOffset plus Width, not by XAdvance.
		    aPoint.X += charXOffset + charWidthOfRect;  //set the new starting point for the next character
        }


        return clickableWords;

    }
    public List<ClickableWord> DrawText(string sText,
                                       Point locOnScreen,
                                       Color fontEngineColor,
                                       Color fontEngineSecondColor,
                                       Color fontEngineHyperLinkColor,
                                       out int iSize)
    {
        return DrawText(true, //true if we are actually going to draw the chars
                        sText,
                        locOnScreen,
                        fontEngineColor,
                        fontEngineSecondColor,
                        fontEngineHyperLinkColor,
                        out iSize,
                        false); //default font engine for characters is not outlined
    }
    public void DrawText(string sText,
                         Point locOnScreen,
                         Color fontEngineColor,
                         Color fontEngineSecondColor,
                         Color fontEngineHyperLinkColor,
                         bool isTextOutlined)
    {
        int trash;
        DrawText(true, //true if we are actually going to draw the chars
                sText, 
                locOnScreen, 
                fontEngineColor, 
                fontEngineSecondColor, 
                fontEngineHyperLinkColor,
                out trash,
                 isTextOutlined);
    }
    public void DrawText(string sText,
                         Point locOnScreen,
                         Color fontEngineColor,
                         Color fontEngineSecondColor,
                         Color fontEngineHyperLinkColor)
    {
        int trash;
        DrawText(true, //true if we are actually going to draw the chars
                sText, 
                locOnScreen, 
                fontEngineColor, 
                fontEngineSecondColor, 
                fontEngineHyperLinkColor,
                out trash,
                false); //regular font without outline
    }
    public void DrawText(string sText,
                         Point locOnScreen,
                         Color fontEngineColor,
                         Color fontEngineSecondColor,
                         bool isTextOutlined)
    {
        int trash;
        DrawText(true, //true if we are actually going to draw the chars
                sText,
                locOnScreen,
                fontEngineColor,
                fontEngineSecondColor,
                fontEngineColor,
                out trash,
                isTextOutlined);
    }

    public void DrawText(string sText,
                         Point locOnScreen,
                         Color fontEngineColor,
                         Color fontEngineSecondColor)
    {
        int trash;
        DrawText(true, //true if we are actually going to draw the chars
                sText,
                locOnScreen,
                fontEngineColor,
                fontEngineSecondColor,
                fontEngineColor,
                out trash,
            false); //regular font without outline
    }

    public void DrawText(string sText,
                         Point locOnScreen,
                         Color fontEngineColor,
                         bool isTextOutlined)
    {
        int trash;
        DrawText(true, //true if we are actually going to draw the chars
                sText, 
                locOnScreen, 
                fontEngineColor, 
                fontEngineColor, 
                fontEngineColor,
                out trash,
                isTextOutlined);
    }

    public void DrawText(string sText,
                         Point locOnScreen,
                         Color fontEngineColor)
    {
        int trash;
        DrawText(true, //true if we are actually going to draw the chars
                sText, 
                locOnScreen, 
                fontEngineColor, 
                fontEngineColor, 
                fontEngineColor,
                out trash,
                false); //regular font without outline
    }

    /// <summary>
    /// Draws text in a box, wrapping lines at maxLenhth characters
    /// </summary>
    /// <param name="s"></param>
    /// <param name="maxLenhth"></param>
    /// <param name="location"></param>
    public void DrawTextInBox(string s, int maxLenhth, Point location, System.Drawing.Color fontEngineColor)
    {
        // Returns nothing, unlike the other overloads, so any clickable words are thrown away.
        DrawTextInBox(s, maxLenhth, location, fontEngineColor, fontEngineColor); //has ~ ~ characters tilting the other color
    }

    /// <summary>
    /// Draws text in a box; text between ~ characters is drawn in the second color
    /// </summary>
    /// <param name="s"></param>
    /// <param name="maxLenhth"></param>
    /// <param name="location"></param>
    public ArrayList DrawTextInBox(string s, int maxLenhth, Point location, 
                            System.Drawing.Color fontEngineColor, System.Drawing.Color fontEngineSecondColor)
    {
        return DrawTextInBox(s, maxLenhth, location, fontEngineColor, fontEngineSecondColor, fontEngineColor);
    }

    /// <summary>
    /// Draws text in a box; text between ~ characters is drawn in the second color
    ///
    /// Returns a list of clickable words if the hyper link color tags are included like this ` `
    /// </summary>
    /// <param name="s"></param>
    /// <param name="maxLenhth"></param>
    /// <param name="location"></param>
    public ArrayList DrawTextInBox(string s, int maxLenhth, Point location, 
                                   System.Drawing.Color fontEngineColor, System.Drawing.Color fontEngineSecondColor,
                                   System.Drawing.Color fontEngineHyperLinkColor)
    {
        // Holds one List<ClickableWord> per wrapped line, in line order.
        ArrayList listOfWordListsToReturn = new ArrayList(); //may be multiple clickable words (each LINE can have multiple hyper link words)

        List<string> textList = new List<string>(); 
        string sChunk = "";
        // i stays fixed at maxLenhth, so each break is looked for within the first maxLenhth
        // characters of the remaining text.
        int i = maxLenhth; //iterator so that one can go backwards //actual chunk of the string
        int iLast = 0;
        // Lines are drawn 18 pixels apart whatever the font's LineHeight is.
        int iMarginString = 18; //height of a single line of text
        
        List<string> tempTextList = new List<string>(); //this will eventuall equal the textList array
        // Splits on a real newline and also on the two-character text \n.
        string[] tempString = s.Split(new string[] { "\n", "\\n" }, StringSplitOptions.None);
        for (int p = 0; p < tempString.Length; p ++ )
        {
            tempTextList.Add(tempString[p]);
        }
        
        for (int j = 0; j < tempTextList.Count; j++)
        {
            string textChunk = tempTextList[j];

            // A text chunk that is empty or holds only spaces still ends up as an empty line, so
            // blank lines keep their vertical space.
            while (textChunk.Length != 0)//last character read too big to put on line
            {
                if (textChunk.Length <= maxLenhth)  //this is the verysimple last resort (no more spaces) wide enough to accomodate
                {//fewer characters left over than maxLength, so add it directly
                    textChunk = textChunk.TrimStart(' ');
                    textList.Add(textChunk);
                    break;
                }
                try
                {
                    if (textChunk[i] != ' ')    //back up if the character is not a space
                    {
                        //find the largest chunk of text possible (less than maxLength)
                        sChunk = textChunk.Substring(0, i);
                        // Breaks at the last space before position i. For example, with maxLenhth
                        // 10 and "the big cat sat", the line is "the big" and " cat sat" carries
                        // on.
                        iLast = sChunk.LastIndexOf(" ");

                        if (iLast <= 0) //means there are no more spaces to break this chunk up into more things
                        {
                            Log.WriteToLog("***Error: DrawTextInBox cannot find space in line: " + sChunk);
                            // A word longer than the limit is cut hard at maxLenhth characters.
                            iLast = i;
                        }

                        sChunk = textChunk.Substring(0, iLast);
                        sChunk = sChunk.TrimStart(' ');
                        textList.Add(sChunk);

                        //set up the textChunk of text to restart with the parsed out text and the string
                        //starting with a space  (which will get TRIMMED in the next iteration of the while loop)
                        textChunk = textChunk.Substring(iLast);
                    }
                    else
                    {
                        //now left is only spaces or a word left slightly larger than maxLenhth chars
                        sChunk = textChunk.Substring(0, i);
                        sChunk = sChunk.TrimStart(' ');
                        textList.Add(sChunk);

                        textChunk = textChunk.Substring(i);
                    }
                }
                catch
                {
                    Log.WriteToLog("***Error in FontEngine: Index out of range in maxLen");
                }
            }
        }

        //Now check how many instances of ~ and ` are in these lines
        for (int z = 0; z < textList.Count; z++)
        {
            foreach (char marker in new char[] { '~', '`' })
            {
                string line = String.Copy(textList[z]);
                int index;
                int numberOfPairs = 0;

                index = line.IndexOf(marker.ToString());
                while (index != -1)
                {
                    line = line.Substring(index + 1);
                    index = line.IndexOf(marker.ToString());
                    numberOfPairs++;
                }
                //now numberOfPairs of the marker are contained in this line of text
                if (numberOfPairs % 2 != 0)  //this line isn't able to back it up, so back it up at the expense of the next line
                {
                    if (z + 1 < textList.Count) //make sure there's an assignment after this assignment
                    {
                        textList[z + 1] = marker + textList[z + 1];
                    }
                    textList[z] = textList[z] + marker;
                }
            }
        }
        int iSizeOfLine;
        
        int k = 0;
        foreach (string singleLine in textList)
        {
            // Uses the shared TerraAegrus.m_FontEngine, not this instance, and always draws plain
            // text.
            listOfWordListsToReturn.Add(TerraAegrus.m_FontEngine.DrawText(singleLine,
                                new Point(location.X, location.Y + iMarginString * k),
                                fontEngineColor, fontEngineSecondColor, fontEngineHyperLinkColor, 
                                out iSizeOfLine));  
            
            k++;   //k is used to print each line of text after the other
        }


        return listOfWordListsToReturn;
    }
}
