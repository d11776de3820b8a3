namespace SendTo
{
    /// <summary>
    /// A recent target folder as an item of a combo box.
    /// </summary>
    public class ComboBoxItemRecent
    {
        private readonly string _text;

        public ComboBoxItemRecent(string text, Recent recent)
        {
            _text = text;
            Recent = recent;
        }

        public Recent Recent { get; private set; }

        public override string ToString()
        {
            return _text;
        }
    }
}
