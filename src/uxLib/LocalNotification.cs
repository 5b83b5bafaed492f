namespace uxLib
{
    /// <summary>
    /// A notification the system shows at a given time while the game is not running.
    /// </summary>
    public class LocalNotification
    {
        public readonly string Id;
        public readonly string Title;
        public readonly string Text;

        public LocalNotification(string id, string title, string text)
        {
            Id = id;
            Title = title;
            Text = text;
        }
    }
}
