using System;
using System.Collections.Generic;

/// <summary>Popups that ask the player to choose; each option runs its action.</summary>
public static class InteractablePopup
{
    public class OptionEvent
    {
        public readonly string text;
        public readonly Action action;
        public OptionEvent(string text, Action action) { this.text = text; this.action = action; }
    }

    /// <summary>A line of a popup and the map place it points at.</summary>
    public class Line
    {
        public readonly string text, place;
        public Line(string text, string place) { this.text = text; this.place = place; }
    }

    public class Popup
    {
        public readonly Line question, answer;
        public readonly OptionEvent[] options;
        public Popup(Line question, Line answer, OptionEvent first, OptionEvent second)
        {
            this.question = question;
            this.answer = answer;
            options = new[] { first, second };
        }
    }

    public static readonly List<Popup> open = new List<Popup>();

    public static void AddPopup(string text, string place, OptionEvent option, float delay, float height)
        => AddPopup(new Popup(new Line(text, place), null, option, null));

    public static void AddPopup(Popup popup) => open.Add(popup);

    /// <summary>The player picks option <paramref name="index"/> of the oldest popup.</summary>
    public static void Choose(int index)
    {
        Popup popup = open[0];
        open.RemoveAt(0);
        popup.options[index]?.action();
    }
}
