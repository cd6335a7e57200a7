/*
 * Keeps blink timers keyed by button name that only Update advances, and Update must be given the
 * frame's length in seconds; each call looks every button up by name in TerraAegrus.Buttons, and a
 * name missing there is logged and its timer dropped.
 */
using System.Collections.Generic;

/// <summary>
/// Makes buttons of TerraAegrus.Buttons blink, switching each between its roll-over and normal
/// look until its time is up.
/// </summary>
public class BlinkButtonManager
{
    public const float DEFAULT_BLINK_SECONDS = 4.0f;
    public const float BLINK_INTERVAL = 0.25f;

    private class BlinkingButton
    {
        public float m_SecondsLeft;
        public float m_SinceLastSwitch;
    }

    private Dictionary<string, BlinkingButton> m_BlinkingButtons = new Dictionary<string, BlinkingButton>();

    public void BlinkButton(string name)
    {
        BlinkButton(name, DEFAULT_BLINK_SECONDS);
    }

    public void BlinkButton(string name, float seconds)
    {
        // A fresh entry replaces any running one, so blinking a name again restarts both its
        // seconds and its switch clock.
        BlinkingButton blink = new BlinkingButton();
        blink.m_SecondsLeft = seconds;
        m_BlinkingButtons[name] = blink;
    }

    public void Update(float elapsedTime)
    {
        // Keys are copied first because entries are removed inside the loop, which enumerating the
        // dictionary itself would not allow.
        List<string> names = new List<string>(m_BlinkingButtons.Keys);
        foreach (string name in names)
        {
            BlinkingButton blink = m_BlinkingButtons[name];
            GenericButton button;
            if (!TerraAegrus.Buttons.TryGetValue(name, out button))
            {
                Log.WriteToLog("***Error: BlinkButtonManager cannot find button: " + name);
                m_BlinkingButtons.Remove(name);
                continue;
            }

            blink.m_SecondsLeft -= elapsedTime;
            blink.m_SinceLastSwitch += elapsedTime;
            if (blink.m_SecondsLeft <= 0)
            {
                button.ButtonState = GenericButton.STATE.IsUnpressed;
                m_BlinkingButtons.Remove(name);
            }
            else if (blink.m_SinceLastSwitch >= BLINK_INTERVAL)
            {
                // The switch clock goes back to zero rather than keeping the excess, so with
                // 0.1-second frames the look changes every third frame, 0.3 seconds apart.
                blink.m_SinceLastSwitch = 0;
                button.ButtonState = button.ButtonState == GenericButton.STATE.IsRollOver ? GenericButton.STATE.IsUnpressed : GenericButton.STATE.IsRollOver;
            }
        }
    }
}
