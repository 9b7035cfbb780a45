/*
 * Pairs an integer label id with display text for list controls: ID holds the number, and ToString
 * returns only the text, which is what a combo box shows.
 */
namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ComboLabelItem
    {
        private string m_text;
        private int m_Value;

        public string Text
        {
            get { return m_text; }
        }
        public int ID
        {
            get { return m_Value; }
        }

        public ComboLabelItem(int id, string text)
        {
            m_Value = id;
            m_text = text;
        }

        public override string ToString()
        {
            return m_text;
        }
    }
}
