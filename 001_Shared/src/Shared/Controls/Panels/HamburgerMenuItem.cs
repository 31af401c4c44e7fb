namespace Shared.Controls.Panels
{
    /// <summary>
    /// An entry of the slideout menu; an empty one is a spacer. It stands for its Action, or for
    /// its Text when it has none.
    /// </summary>
    public class HamburgerMenuItem
    {
        public HamburgerMenuItem(string text, string action)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }
        public string Action { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Action) ? Text : Action;
        }
    }
}
