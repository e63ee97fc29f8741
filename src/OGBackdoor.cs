/*
 * The developer panel. It is not drawn here: tapping the knob (OnKnobTap) authorizes the panel
 * once, which raises onBackdoorAuthorizedDelegate so every plugin adds its entries, and writes the
 * entries to the log. An entry is tapped by its label (OnEntryTap), or by its section's title and
 * label (e.g. "[ OGAd ] Enable/Disable Logs") where labels repeat: a button runs, an input field
 * takes the focus, and the text typed next (OnTextInput) goes to that field's callback.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Here the knob position is only written into the panel's log header.
/// </summary>
public enum BackdoorKnobPosition
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}

public class OGBackdoor : BasePlugin
{
    public delegate void OnBackdoorAuthorizedDelegate();
    public delegate void OnButtonClickDelegate();
    public delegate void OnInputEndEditDelegate(string text);

    public OnBackdoorAuthorizedDelegate onBackdoorAuthorizedDelegate;

    /// <summary>
    /// The fields that are set tell an entry's kind: title means a heading, onClick a button,
    /// onEndEdit an input field, and nothing set means spacing. OnKnobTap tests them in that order.
    /// </summary>
    private class Entry
    {
        public string title;
        public string section;
        public string label;
        public string value;
        public OnButtonClickDelegate onClick;
        public OnInputEndEditDelegate onEndEdit;
    }

    /// <summary>
    /// Entries are kept in the order they were added and are never removed. OnKnobTap raises the
    /// authorization delegate only once, so the plugins add their entries only once.
    /// </summary>
    private List<Entry> entries = new List<Entry>();
    private BackdoorKnobPosition knobPosition = BackdoorKnobPosition.TopRight;
    private Color knobTextColor = Color.white;
    private bool isAuthorized;
    private Entry focusedInput;
    /// <summary>
    /// This holds the last title added. Buttons and inputs copy it so they can be found as "section
    /// label". Entries added before any title have a null section, so their combined form is "
    /// label" with a leading space.
    /// </summary>
    private string section;

    public string Status { get; private set; }

    public void SetKnobPosition(BackdoorKnobPosition position)
    {
        knobPosition = position;
    }

    public void SetKnobTextColor(Color color)
    {
        knobTextColor = color;
    }

    /// <summary>
    /// The title becomes the section of every button and input added after it, until the next
    /// AddTitle.
    /// </summary>
    public void AddTitle(string title)
    {
        section = title;
        entries.Add(new Entry { title = title });
    }

    public void AddButton(string label, OnButtonClickDelegate onClick)
    {
        entries.Add(new Entry { section = section, label = label, onClick = onClick });
    }

    public void AddSpacing()
    {
        entries.Add(new Entry());
    }

    public void AddInputField(string label, string value, OnInputEndEditDelegate onEndEdit)
    {
        entries.Add(new Entry { section = section, label = label, value = value, onEndEdit = onEndEdit });
    }

    public void SetStatus(string status)
    {
        Status = status;
        Debug.Log("[OGBackdoor] Status: " + status);
    }

    /// <summary>
    /// Only the first tap authorizes and raises the delegate. Every tap, including the first, logs
    /// the panel with the entries as they stand at that moment.
    /// </summary>
    public void OnKnobTap()
    {
        if (!isAuthorized)
        {
            isAuthorized = true;
            if (onBackdoorAuthorizedDelegate != null)
                onBackdoorAuthorizedDelegate();
        }

        StringBuilder panel = new StringBuilder();
        panel.AppendFormat("[OGBackdoor] Panel (knob {0}, text color {1}), status: {2}\n", knobPosition, knobTextColor, Status);
        foreach (Entry entry in entries)
        {
            if (entry.title != null)
                panel.AppendLine(entry.title);
            else if (entry.onClick != null)
                panel.AppendLine("  (" + entry.label + ")");
            else if (entry.onEndEdit != null)
                panel.AppendLine("  " + entry.label + ": [" + entry.value + "]");
            else
                panel.AppendLine();
        }
        Debug.Log(panel.ToString());
    }

    public void OnEntryTap(string label)
    {
        // Find returns the first entry in list order that matches either form. If a bare label is
        // repeated, the first section's entry wins; the "section label" form is needed to reach a
        // later one.
        Entry entry = entries.Find(e => e.label == label || e.section + " " + e.label == label);
        if (entry == null)
        {
            Debug.LogWarning("[OGBackdoor] No entry labelled " + label);
            return;
        }

        // Any matched entry without onClick takes the focus as an input. Only one input holds the
        // focus at a time, and a later tap replaces it.
        if (entry.onClick != null)
        {
            entry.onClick();
        }
        else
        {
            focusedInput = entry;
            Debug.Log("[OGBackdoor] Editing " + label + ": [" + entry.value + "]");
        }
    }

    public void OnTextInput(string text)
    {
        if (focusedInput == null)
        {
            Debug.LogWarning("[OGBackdoor] No input field has the focus");
            return;
        }

        Entry input = focusedInput;
        // The focus is cleared before the callback runs. A second OnTextInput then warns unless a
        // new tap gives an input the focus again, and the callback can focus an input itself.
        focusedInput = null;
        input.value = text;
        Debug.Log("[OGBackdoor] " + input.label + " = " + text);
        input.onEndEdit(text);
    }
}
