/*
 * Base for panels nested in an EpItemPanel, whose Closing reaches them; by default Closing does
 * nothing.
 */
using System.Windows.Controls;

namespace EmailParserUI.Tabs
{
    public abstract class EpItemSubPanel : UserControl
    {
        public virtual void Closing()
        {
        }
    }
}
