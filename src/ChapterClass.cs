/*
 * Loads chapter pages from an XML resource embedded in the assembly into
 * Globals.g_All_Chapters_Hash, which maps each chapter name to a list of ChapterClass objects, one
 * per page. Each object carries its chapter's title and page total together with its own page
 * number, text, bitmap path and screen position. Each call of the loader replaces the dictionary
 * with a new one, discarding what it held before.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Reflection;

public class ChapterClass
{
    //Entire Chapter
    private int m_TotalNumberOfPages;
    private string m_ChapterTitle;

    //Individual page info
    private int m_PageNumber;
    private string m_ChapterText;
    private Point m_ImageLocOnScreen;
    private string m_BitmapFileName;

    public int p_TotalNumberOfPages
    {
        get { return m_TotalNumberOfPages; }
        set { m_TotalNumberOfPages = value; }
    }

    public string p_ChapterTitle
    {
        get { return m_ChapterTitle; }
        set { m_ChapterTitle = value; }
    }

    public int p_PageNumber
    {
        get { return m_PageNumber; }
        set { m_PageNumber = value; }
    }

    public string p_ChapterText
    {
        get { return m_ChapterText; }
        set { m_ChapterText = value; }
    }

    public Point p_ImageLocOnScreen
    {
        get { return m_ImageLocOnScreen; }
        set { m_ImageLocOnScreen = value; }
    }

    public string p_BitmapFileName
    {
        get { return m_BitmapFileName; }
        set { m_BitmapFileName = value; }
    }

    /// <summary>
    /// Placeholder values mark a page that was never filled from XML.
    /// </summary>
    public ChapterClass()
    {
        m_TotalNumberOfPages = 0;
        m_PageNumber = 0;
        m_ImageLocOnScreen = new Point();
        m_ChapterText = "No Text";
        m_ChapterTitle = "No Title";
        m_BitmapFileName = "No Bitmap";
    }

    /// <summary>
    /// Walks every Chapter element, keyed by its name attribute, and appends one ChapterClass per
    /// Page child in document order; pages are not sorted by pageNum, so list order follows the
    /// file.
    /// </summary>
    static public void LoadIntoMemoryAllChapters()
    {
        //Create the dictionary
        Globals.g_All_Chapters_Hash = new Dictionary<string, List<ChapterClass>>();

        XmlDocument xmlDoc = new XmlDocument();
        Assembly assembly = Assembly.GetAssembly(typeof(TerraAegrus));
        Stream xmlStream = assembly.GetManifestResourceStream("Data.Chapters.xml");

        xmlDoc.Load(xmlStream);

        XmlNodeList allChapters = xmlDoc.GetElementsByTagName("Chapter");
        for (int i = 0; i < allChapters.Count; ++i)  //Chapters
        {
            // A Chapter without a name attribute, or a Page missing text, pageNum, bitmap or loc,
            // makes the attribute lookup return null and the .Value access throw, aborting the
            // load.
            string sChapterName = allChapters[i].Attributes["name"].Value;

            string strSpliter = ",";
            char[] delimiter = strSpliter.ToCharArray();

            XmlNodeList allChildrenInChapter = allChapters[i].ChildNodes;
            // Two Chapter elements with the same name merge into one list, yet each page keeps the
            // count taken from its own element.
            int pageCount = allChapters[i].SelectNodes("Page").Count;
            for (int j = 0; j < allChildrenInChapter.Count; ++j)  //Pages
            {
                string strNodeType = allChildrenInChapter[j].Name;
                // Non-Page children are skipped and are not counted in the page total.
                if (strNodeType.Equals("Page"))
                {
                    string chapterText = allChildrenInChapter[j].Attributes["text"].Value;
                    int pageNum = int.Parse(allChildrenInChapter[j].Attributes["pageNum"].Value);
                    string bitmap = allChildrenInChapter[j].Attributes["bitmap"].Value;
                    string location = allChildrenInChapter[j].Attributes["loc"].Value;
                    string[] theXYToken = location.Split(delimiter);
                    // loc is "X,Y", for example "100,50" gives Point(100, 50).
                    Point loc = new Point(int.Parse(theXYToken[0]), int.Parse(theXYToken[1]));

                    //Create & populate chapter
                    ChapterClass newChapterPage = new ChapterClass();
                    // The total counts only the Page elements of this chapter.
                    newChapterPage.m_TotalNumberOfPages = pageCount;
                    newChapterPage.m_PageNumber = pageNum;
                    newChapterPage.m_ChapterText = chapterText;
                    newChapterPage.m_ImageLocOnScreen = loc;
                    // The bitmap attribute is a file name relative to the Bitmaps\ChapterWindows
                    // folder.
                    newChapterPage.m_BitmapFileName = "Bitmaps\\ChapterWindows\\" + bitmap;
                    newChapterPage.m_ChapterTitle = sChapterName;

                    //Save chapter into the dictionary
                    if (Globals.g_All_Chapters_Hash.ContainsKey(sChapterName))
                    {
                        // A later page of an already seen chapter name joins that name's existing
                        // list.
                        List<ChapterClass> listTemp = Globals.g_All_Chapters_Hash[sChapterName];
                        listTemp.Add(newChapterPage);
                    }
                    else
                    {
                        // The first page of a name creates its list; checking ContainsKey
                        // beforehand avoids the exception Dictionary.Add throws on a duplicate
                        // key.
                        List<ChapterClass> listTempChapter = new List<ChapterClass>();
                        listTempChapter.Add(newChapterPage);
                        Globals.g_All_Chapters_Hash.Add(sChapterName, listTempChapter);
                    }
                }
            }
        }
    }
}
