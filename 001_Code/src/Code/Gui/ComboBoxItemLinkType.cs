using BrainloopClientLibrary.BrainloopServices;

namespace SendTo
{
    /// <summary>
    /// A link type as an item of a combo box.
    /// </summary>
    public class ComboBoxItemLinkType
    {
        private readonly string _text;

        public ComboBoxItemLinkType(string text, SendLinkType linkType)
        {
            _text = text;
            LinkType = linkType;
        }

        public SendLinkType LinkType { get; private set; }

        public override string ToString()
        {
            return _text;
        }
    }
}
