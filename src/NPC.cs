using System.Collections.Generic;
using System.Drawing;
using System;
using System.Xml;
using System.Reflection;

/// <summary>
/// This is the non-playable character class
/// </summary>
public class NPC
{
    public static Dictionary<string, NPC> g_GlobalNPCs = new Dictionary<string,NPC>();
    
    public class QuestionAnswer
    {
        /// <summary>
        /// the keyword used for the answer hyperlink
        /// </summary>
        public string m_keyword;

        /// <summary>
        /// Quest to do as a result of flipping to response 1
        /// </summary>
        public string m_questToDo = "";

        /// <summary>
        /// Quest to complete as a result of flipping to response 2
        /// </summary>
        public string m_quest_completedFromResponse = "";

        /// <summary>
        /// for quests with multiple responses, this will be keyed to the response
        /// </summary>
        public string m_response1;

        /// <summary>
        /// for quests with multiple responses, this will be keyed to the response
        /// </summary>
        public string m_response2;

        /// <summary>
        /// If we cease the dialog after the player picks this answer
        /// </summary>
        public bool m_bCeaseDialog;

        public QuestionAnswer(string keyword, string response1, string response2, string questToDo, 
            string questCompleted, bool bCeaseDialog)
        {
            m_keyword = keyword;
            m_response1 = response1;
            m_response2 = response2;
            m_questToDo = questToDo;
            m_quest_completedFromResponse = questCompleted;
            m_bCeaseDialog = bCeaseDialog;
        }
    }
    
    public class MerchantItem
    {
        public string m_ItemName;
        public int m_ItemValue;
        public MerchantItem(string name, int ivalue)
        {
            m_ItemName = name;
            m_ItemValue = ivalue;
        }
    }
    
    /// <summary>
    /// The name of the NPC that the player will see
    /// </summary>
    public string m_Name;
    /// <summary>
    /// The ID of the NPC
    /// </summary>
    public string m_ID;
    /// <summary>
    /// The voice for the NPC
    /// </summary>
    public string m_Voice;

    /// <summary>
    /// The lines of text that the NPC says
    /// </summary>
    public string m_sText1;
    public string m_sText2;

    /// <summary>
    /// Location of portrait image's upper left corner
    /// </summary>
    public Point m_pPortraitLoc;

    /// <summary>
    /// location of the NPC image within the world
    /// </summary>
    public Point m_pBodyImageLoc;
    /// <summary>
    /// This is the anchor set at load time. Update only moves m_pBodyImageLoc relative to it.
    /// </summary>
    public Point m_pBodyImageBaseLoc;

    /// <summary>
    /// quests advanced/answered by player chatting with NPC
    /// </summary>
    public string[] m_iQuestInfluenced;

    /// <summary>
    /// Actions to take when each question has been answered by player
    /// </summary>
    public List<QuestionAnswer> m_QuestionAnswers;
    

    /// <summary>
    /// Will we do a commerce buy/sell screen?
    /// </summary>
    public bool m_bIsMerchant;
    public List<MerchantItem> m_MerchantItems;
    /// <summary>
    /// will the NPC heal the player for some coins?
    /// </summary>
    public bool m_bIsHealer;
    /// <summary>
    /// So NPC can "wander" the town for immersion
    /// </summary>
    public Point m_LocationInTown;

    /// <summary>
    /// This NPC will NOT be drawn in the city at all until the quest is accomplished.
    /// </summary>
    public string m_AppearOnlyIfQuestAccomplished;

    /// <summary>
    /// If should be drawn in the city at all
    /// </summary>
    public bool m_DrawNPC;


    public NPC()
    {
        m_Name = "No Name";
        m_ID = "0";
        m_Voice = "No Voice";
        m_sText1 = "Text 1";
        m_sText2 = "Text 2";
        m_pPortraitLoc = new Point();
        m_pBodyImageLoc = new Point();
        
        m_bIsMerchant = false;
        m_MerchantItems = new List<MerchantItem>();
        m_bIsHealer = false;
        m_iQuestInfluenced = new string[8];
        m_QuestionAnswers = new List<QuestionAnswer>();
        // Each NPC gets its own extra delay in [0,1) seconds, which Update uses.
        randomTimeExtension = (float)Utility.Rnd.NextDouble();
        m_AppearOnlyIfQuestAccomplished = null;
        m_DrawNPC = true;
    }

    /// <summary>
    /// So that we can grab one from the master list as a prototype for the player 
    /// to talk with (and so change the text).
    /// </summary>
    /// <returns></returns>
    private NPC Clone()
    {
        NPC t = new NPC();
        t.m_bIsHealer = this.m_bIsHealer;
        t.m_bIsMerchant = this.m_bIsMerchant;
        // Arrays and lists are assigned by reference, so the clone shares quest links, merchant
        // stock and question answers with the master entry. Only the strings, value types and
        // Points are independent.
        t.m_iQuestInfluenced = this.m_iQuestInfluenced;
        t.m_LocationInTown = this.m_LocationInTown;
        t.m_MerchantItems = this.m_MerchantItems;
        t.m_Name = this.m_Name;
        t.m_ID = this.m_ID;
        t.m_pBodyImageLoc = this.m_pBodyImageLoc;
        t.m_pBodyImageBaseLoc = this.m_pBodyImageBaseLoc;
        t.m_pPortraitLoc = this.m_pPortraitLoc;
        t.m_sText1 = this.m_sText1;
        t.m_sText2 = this.m_sText2;
        t.m_QuestionAnswers = this.m_QuestionAnswers;
        t.m_Voice = this.m_Voice;
        t.randomTimeExtension = this.randomTimeExtension;
        t.m_AppearOnlyIfQuestAccomplished = this.m_AppearOnlyIfQuestAccomplished;
        t.m_DrawNPC = m_DrawNPC;
        return t;
    }

    /// <summary>
    /// Loads all NPCs into memory
    /// </summary>
    /// <returns></returns>
    public static int LoadIntoMemoryAllNPCs(ref Dictionary<string,NPC> tempAllNPCs)
    {
        // The caller's dictionary is emptied first, so after a failed load it can be left partly
        // filled.
        tempAllNPCs.Clear();
        
        XmlDocument doc = new XmlDocument();
        Assembly _assembly = Assembly.GetAssembly(typeof(TerraAegrus));
        // Every NPC attribute read without a null check (name, portrait, bodyImage, id) is
        // required, and a missing one throws. Coordinates must be "x,y" integers.
        System.IO.Stream stream = _assembly.GetManifestResourceStream("Data.NPCs.xml");
        doc.Load(stream);

        //grab the nodes
        XmlNodeList Nodes = doc.GetElementsByTagName("NPC");

        string sDivider = ",";
        char[] aDivider = sDivider.ToCharArray();

        string[] aPortraitLocs, aBodyImageLocs;

        for (int i = 0; i < Nodes.Count; i++)
        {
            //
            //quests and NPC's need to be able to "straddle" each other.
            //Meaning that a quest must be able to be loaded by an NPC and an NPC by a quest
            //and the loops must be able to work around each other to find each others' values.
            //

            NPC c = new NPC();
            string sName = Nodes[i].Attributes["name"].Value;
            string sPortraitLoc = Nodes[i].Attributes["portrait"].Value;
            string sBodyImageLoc = Nodes[i].Attributes["bodyImage"].Value;
            string sID = Nodes[i].Attributes["id"].Value;
            string sVoice = "";
            if (Nodes[i].Attributes["voice"] != null)
                sVoice = Nodes[i].Attributes["voice"].Value.Trim();
            string sQuests = "";
            if (Nodes[i].Attributes["quests"] != null)
                sQuests = Nodes[i].Attributes["quests"].Value.Trim();
                     
            c.m_Voice = sVoice.Trim();
            c.m_Name = sName.Trim();
            c.m_ID = sID.Trim();
            
            aPortraitLocs = sPortraitLoc.Split(aDivider);
            c.m_pPortraitLoc = new Point(int.Parse(aPortraitLocs[0]), int.Parse(aPortraitLocs[1]));
            aBodyImageLocs = sBodyImageLoc.Split(aDivider);
            c.m_pBodyImageLoc = new Point(int.Parse(aBodyImageLocs[0]), int.Parse(aBodyImageLocs[1]));
            c.m_pBodyImageBaseLoc = c.m_pBodyImageLoc;
            // An empty "quests" value splits to a single "" entry, which gets skipped below.
            string[] quests = sQuests.Split(aDivider);
            if (Nodes[i].Attributes["AppearOnlyIfQuestAccomplished"] != null)
            {
                string sQuestAccomplished = Nodes[i].Attributes["AppearOnlyIfQuestAccomplished"].Value;
                c.m_AppearOnlyIfQuestAccomplished = sQuestAccomplished;
                // A hidden NPC starts with m_DrawNPC false. Clone copies the flag, so a caller
                // that reveals one clone does not reveal the master entry or other clones.
                c.m_DrawNPC = false;
            }

            if (Nodes[i].Attributes["IsMerchant"] != null)
            {
                string sIsMerchant = Nodes[i].Attributes["IsMerchant"].Value;
                c.m_bIsMerchant = bool.Parse(sIsMerchant);
            }
            if (Nodes[i].Attributes["IsHealer"] != null)
            {
                string sIsHealer = Nodes[i].Attributes["IsHealer"].Value;
                c.m_bIsHealer = bool.Parse(sIsHealer);
            }
            //the quest ID's that this NPC would influence
            if (quests.Length > c.m_iQuestInfluenced.Length)
                Array.Resize(ref c.m_iQuestInfluenced, quests.Length);
            for (int index = 0; index < quests.Length; index++)
            {
                if (quests[index] != "")
                {
                    c.m_iQuestInfluenced[index] = quests[index];
                }
            }


            XmlNodeList childNodes = Nodes[i].ChildNodes;
            //loop through the childnodes of this NPC
            for (int j = 0; j < childNodes.Count; j++)
            {
                // Price is reset for each child, so an item without a "c" attribute costs 0
                // instead of carrying over the previous item's price.
                int Price = 0;
                string sChildNodeName = childNodes[j].Name;
                string sChildNodeValue = childNodes[j].InnerText;

                switch (sChildNodeName)
                {
                    case "Text1":
                        {
                            c.m_sText1 = sChildNodeValue;
                            break;
                        }
                    case "Text2":
                        {
                            c.m_sText2 = sChildNodeValue;
                            break;
                        }
                    case "QuestionAnswer":
                        {
                            //get the names of the elements beneath this one
                            string keyword = childNodes[j].Attributes["keyword"].Value.Trim();
                            // A QuestionAnswer with an empty or whitespace keyword is skipped
                            // entirely. A missing keyword attribute throws here instead.
                            if (String.IsNullOrEmpty(keyword))
                                //must have a keyword.. return to loop
                                continue;

                            string questCompleted = "";//the completed quest
                            if (childNodes[j].Attributes["questCompletedFromResponse"] != null &&
                                childNodes[j].Attributes["questCompletedFromResponse"].Value != "")
                            {
                                questCompleted = childNodes[j].Attributes["questCompletedFromResponse"].Value.Trim();
                                // Quest.g_MasterQuestList must already be loaded for this check to
                                // mean anything. A missing quest is only logged, and the link is
                                // still kept.
                                if (!Quest.g_MasterQuestList.ContainsKey(questCompleted))
                                    Log.WriteToLog("***Error: NPC contains a questCompletedFromResponse that does not exit!");
                            }
                            string questToDo = "";
                            if (childNodes[j].Attributes["questToDo"] != null &&
                                childNodes[j].Attributes["questToDo"].Value != "")
                            {
                                questToDo = childNodes[j].Attributes["questToDo"].Value.Trim();
                                if (!Quest.g_MasterQuestList.ContainsKey(questToDo))
                                    Log.WriteToLog("***Error: NPC contains a questToDo that does not exit!");
                            }
                                
                            //does this one cease the dialog?
                            bool bCeaseDialog = false;
                            if (childNodes[j].Attributes["ceaseDialog"] != null)
                                bCeaseDialog = bool.Parse(childNodes[j].Attributes["ceaseDialog"].Value);

                            string sResponse1 = "", sResponse2 = "";
                            //loop through and grab the two responses, if any
                            foreach (XmlNode element in childNodes[j].ChildNodes)
                            {
                                if (element.LocalName.Equals("Response1"))
                                    sResponse1 = element.InnerText;
                                else if (element.LocalName.Equals("Response2"))
                                    sResponse2 = element.InnerText;
                            }
                         
                            QuestionAnswer q = new QuestionAnswer(keyword, sResponse1, sResponse2, questToDo,
                                questCompleted, bCeaseDialog);
                            c.m_QuestionAnswers.Add(q);
                            break;
                        }
                    // "I" and "S" are handled the same way. Both add to the same stock list, and
                    // each needs an "n" attribute.
                    case "I"://items in stock
                        {
                            if (childNodes[j].Attributes["c"] != null)
                                Price = int.Parse(childNodes[j].Attributes["c"].Value);
                            c.m_MerchantItems.Add(new MerchantItem(childNodes[j].Attributes["n"].Value,Price));
                            break;
                        }
                    case "S":
                        {
                            if (childNodes[j].Attributes["c"] != null)
                                Price = int.Parse(childNodes[j].Attributes["c"].Value);
                            c.m_MerchantItems.Add(new MerchantItem(childNodes[j].Attributes["n"].Value, Price));
                            break;
                        }
                    // Any other child element is logged and ignored, and that includes text and
                    // comment nodes.
                    default:
                        Log.WriteToLog("***Error: Unknown NPC Item: " + sChildNodeName);
                        break;
                }
            }
            //now bold up some keywords
            List<string> keywords = new List<string>();
            foreach (QuestionAnswer q in c.m_QuestionAnswers)
            {
                keywords.Add(q.m_keyword);
                // The keyword is used as a regex pattern and not escaped, and matching ignores
                // case. The markers insert the keyword as written in the data, so "ring" in the
                // data turns "Ring" in the text into "~ring~".
                c.m_sText1 = System.Text.RegularExpressions.Regex.Replace(c.m_sText1, q.m_keyword, 
                "~" + q.m_keyword + "~", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                c.m_sText2 = System.Text.RegularExpressions.Regex.Replace(c.m_sText2, q.m_keyword,
                "~" + q.m_keyword + "~", System.Text.RegularExpressions.RegexOptions.IgnoreCase); 
            }
            // Every response is marked with every keyword of this NPC, not just its own, so a
            // response can link on to other topics.
            foreach (QuestionAnswer q in c.m_QuestionAnswers)
            {
                foreach (string key in keywords)
                {
                    q.m_response1 = System.Text.RegularExpressions.Regex.Replace(q.m_response1, key,
                    "~" + key + "~", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    q.m_response2 = System.Text.RegularExpressions.Regex.Replace(q.m_response2, key,
                    "~" + key + "~", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }


            // A duplicate id throws ArgumentException and ends the load. Ids are trimmed before
            // being used as keys.
            tempAllNPCs.Add(c.m_ID, c);
        }
        // Always returns 0. Failures show up as exceptions or log entries.
        return 0;
    }

    /// <summary>
    /// Finds the NPC matching the passed in ID and returns a clone of it.
    /// Will return a blank NPC if the passed in ID is invalid.
    /// Clone is used in case different NPCs have the same ID, so they don't share vars.
    /// </summary>
    /// <returns></returns>
    public static NPC ReturnNPCFromID(string sID)
    {
        // Lookup is by exact, case-sensitive key. An unknown id is logged and gives a default NPC
        // with id "0", not null.
        if (g_GlobalNPCs.ContainsKey(sID))
            //return a CLONE of the NPC -- look at clone method
            return (g_GlobalNPCs[sID].Clone());
        else
        {
            Log.WriteToLog("***Error: NPC not found: " + sID);
            return new NPC();
        }
    }

    float elapsedTime = 0.0f;
    float randomTimeExtension = 0.0f;
    public void Update(float elapsedTime)
    {
        // The field and the parameter share a name, so this.elapsedTime is the running total and
        // elapsedTime is the frame delta.
        this.elapsedTime += elapsedTime;
        // The wait is one second plus this instance's randomTimeExtension, which is a value in
        // [0,1), so each NPC moves every 1 to 2 seconds and the town's NPCs don't all step on the
        // same frame.
        if (this.elapsedTime >= 1d + randomTimeExtension)
        {
            this.elapsedTime = 0.0f;

            //randomly shuffle about
            int randX = Utility.Rnd.Next(3) * 24;
            int randY = Utility.Rnd.Next(4) * 32;

            // The offset is added to the base location and not to the current one, so the NPC
            // never drifts more than one step away from its loaded spot.
            this.m_pBodyImageLoc.X = m_pBodyImageBaseLoc.X + randX;
            this.m_pBodyImageLoc.Y = m_pBodyImageBaseLoc.Y + randY;
        }
    }
}
