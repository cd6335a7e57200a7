/*
 * Keeps a short on-screen list of combat messages: each added line is also written to the log, at
 * most three lines are kept, and a line drops out once its accumulated time exceeds eight units of
 * the elapsed time passed to Draw. Draw advances the timers before painting, so lines only expire
 * while Draw is being called.
 */
using System.Collections.Generic;
using System.Drawing;

public class CombatTextManager
{
    private List<CombatText> m_CombatTextQueue = new List<CombatText>();

    internal class CombatText
    {
        const float LIFE_TIME = 8f;
        private string m_LineOfText;
        private float m_TimeElapsed;
        private bool m_IsExpired;
        private Color m_Color;

        public CombatText(string lineOfText, Color c)
        {
            m_LineOfText = lineOfText;
            m_TimeElapsed = 0f;
            m_IsExpired = false;
            m_Color = c;
        }

        public bool p_IsExpired
        {
            get { return m_IsExpired; }
            set { m_IsExpired = value; }
        }

        public void Update(float elapsedTime)
        {
            m_TimeElapsed += elapsedTime;
            // Strictly greater, so a line whose total lands exactly on 8 is still shown that
            // frame.
            if (m_TimeElapsed > LIFE_TIME)
            {
                m_IsExpired = true;
            }
        }

        public string GetText()
        {
            return m_LineOfText;
        }

        public Color GetColor()
        {
            return m_Color;
        }


    };


    public void ClearAllText()
    {
        m_CombatTextQueue.Clear();
    }

    public void AddCombatText(string combatText)
    {
        AddCombatText(combatText, Color.White);
    }

    public void AddCombatText(string combatText, Color c)
    {
        Log.WriteToLog(combatText);

        // Evicts the oldest line before adding, so a fourth message pushes out the first.
        if (m_CombatTextQueue.Count >= 3)
        {
            m_CombatTextQueue.RemoveAt(0);
        }

        m_CombatTextQueue.Add(new CombatText(combatText, c));
    }

    private void Update(float elapsedTime)
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (int i = m_CombatTextQueue.Count - 1; i >= 0; --i)
        {
            m_CombatTextQueue[i].Update(elapsedTime);
            if (m_CombatTextQueue[i].p_IsExpired)
            {
                m_CombatTextQueue.RemoveAt(i);
            }
        }
    }

    public void Draw(float elapsedTime)
    {
        OnPaintHelper.Transparency(true);

        Update(elapsedTime);

        int yPos = 0; 
        // The newest line is drawn lowest and older ones step 20 higher: y 545, then 525, then
        // 505.
        for (int i = m_CombatTextQueue.Count - 1; i >= 0; --i)
        {
            TerraAegrus.m_FontEngine.DrawText(
                m_CombatTextQueue[i].GetText(),
                new Point(24, 545 - yPos),
                m_CombatTextQueue[i].GetColor(),
                true);
            yPos += 20;
        }

        OnPaintHelper.Transparency(false);
    }

}
